/*
 * Sends GET and POST requests and hands each finished WWW to the caller's callback from a
 * coroutine on the shared instance; with no network, the callback gets null at once.
 */
using System.Collections;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton class to manage loading WWW from URL
/// </summary>
public class DGWWW : DGSingleton<DGWWW>
{
	public void GET(string url, Action<WWW> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(null);
			return;
		}

		WWW www = new WWW(url);
		StartCoroutine(Instance.WaitForRequest(www, callback));
	}

	public void POST(string url, WWWForm form, Action<WWW> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(null);
			return;
		}

		WWW www = new WWW(url, form);
		StartCoroutine(Instance.WaitForRequest(www, callback));
	}

	/// <summary>
	/// wait for load
	/// </summary>
	IEnumerator WaitForRequest(WWW www, Action<WWW> callback)
	{
		yield return www;
		
		callback(www);
	}
}
