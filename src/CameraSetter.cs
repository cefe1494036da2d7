/*
 * Camera component whose Start and Update do nothing.
 */
using UnityEngine;

public class CameraSetter : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
