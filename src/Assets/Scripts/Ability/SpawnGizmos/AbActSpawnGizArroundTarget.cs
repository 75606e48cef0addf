/*
 * An empty component whose Start and Update have no body.
 */
using UnityEngine;

public class AbActSpawnGizArroundTarget : MonoBehaviour {
	void Start(){

	}

	void Update(){

	}
}
