using UnityEngine;

public class HeliLoadingScript : MonoBehaviour {
	
	float timer;
	bool loaded;
	
	// Use this for initialization
	void Start () {
		// Time.deltaTime scales with timeScale, so at 0 the 3 second wait would never end.
		Time.timeScale = 1.0f;
		timer = 0.0f;
		loaded = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!loaded){
			timer += Time.deltaTime;
		}
		
		if(timer >= 3.0f && !loaded){
			loaded = true;
			LoadNext();
		}
	}
	
	void LoadNext(){
		// Loads the next scene in build order.
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
