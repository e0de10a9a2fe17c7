/*
 * An empty singleton component declaring no payment members of its own.
 */
using UnityEngine;

public class DGPayment : DGSingleton<DGPayment>
{
}
