using UnityEngine;

public class Pause : MonoBehaviour {
	
	public static bool paused;
	
	void Start () {
		paused = false;
	}
	
	//escape, the back button on android, toggles the pause
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			paused = !paused;
			// A time scale of 0 gives a deltaTime of 0, which freezes movement until resumed.
			Time.timeScale = paused ? 0f : 1f;
		}
	}
}
