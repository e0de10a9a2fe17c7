// Plain stand-in for the touch library's Gesture event, which MainScript's touch handlers take: the
// host fills in its position in screen pixels. It is not the library's code; see README.md.
using UnityEngine;

public class Gesture
{
    public Vector2 position;
}
