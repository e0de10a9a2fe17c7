using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Restarts ShurikenSystem after 1 Frame so it doesn't mess up when started from a thread
/// </summary>
public class CFX_ShurikenThreadFix : MonoBehaviour {
	private ParticleSystem[] systems;

	private void OnEnable(){
		systems = GetComponentsInChildren<ParticleSystem>();
		
		// Emission is held off for one frame; WaitFrame restores it and replays each child system.
		foreach(var ps in systems)
			ps.enableEmission = false;
		
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame(){
		yield return null;

		foreach(var ps in systems){
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
