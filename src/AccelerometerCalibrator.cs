/*
 * Saves the tilt at Start, and each Update publishes the current tilt minus that rest pose.
 */
using UnityEngine;

public class AccelerometerCalibrator : MonoBehaviour {
	
	public static Vector3 CalliberatedInput;
	
	Vector3 restPose;
	
	void Start () {
		restPose = Input.acceleration;
	}
	
	void Update () {
		CalliberatedInput = Input.acceleration - restPose;
	}
}
