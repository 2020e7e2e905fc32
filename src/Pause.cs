using UnityEngine;

public class Pause : MonoBehaviour {
	
	public static bool p;
	
	void Start () {
		p = false;
	}
	
	//escape, the back button on android, toggles the pause
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			p = !p;
			Time.timeScale = p ? 0f : 1f;
		}
	}
}
