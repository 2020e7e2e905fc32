// Does the Unity engine's part for the helicopter game: builds the two levels that the scenes would hold,
// runs the frames, passes the player's touches, keys, tilt and collisions, and prints what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game {
	
	/// <summary>
	/// Still refers to the helicopter after Destroy has removed it from the level, so Status, hit
	/// and leave check level membership instead.
	/// </summary>
	public static GameObject heli;
	/// <summary>
	/// Touches held between frames, one per finger id.
	/// </summary>
	static List<Touch> fingers = new List<Touch>();
	/// <summary>
	/// Kept so that leave sends the last hit's collision; it is null before any hit.
	/// </summary>
	static Collision collision;
	static float time;
	
	const string Help = "commands: frames N | touch Began|Moved|Stationary|Ended|Canceled X Y [FINGER] | keys H V | android X Y Z | escape | hit TAG [LAYER [NORMAL_Y]] | leave";
	
	static void Main(){
		Console.WriteLine(Begin());
		string line;
		while((line = Console.ReadLine()) != null){
			Console.WriteLine(Command(line));
		}
	}
	
	// the game as it is launched: a desktop with no input, on the loading screen
	public static string Begin(){
		// Engine state is static, so Begin resets whatever an earlier game in the same process
		// left behind.
		time = 0f;
		fingers.Clear();
		Input.axes.Clear();
		Input.acceleration = new Vector3();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Load(0);
		return Status();
	}
	
	/// <summary>
	/// Clearing the level first stops old objects from getting messages, and resetting levelToLoad
	/// keeps Frame from loading the level again.
	/// </summary>
	static void Load(int index){
		GameObject.level.Clear();
		Application.loadedLevel = index;
		Application.levelToLoad = -1;
		if(index == 0){
			new GameObject("Loading").AddComponent<HeliLoadingScript>();
		}
		else{
			// Physics.Raycast treats this object as flat ground at y 0, one unit under the
			// helicopter.
			new GameObject("Ground") { layer = 12 }.AddComponent<Collider>();
			GameObject manager = new GameObject("Manager");
			manager.AddComponent<Pause>();
			manager.AddComponent<AccelerometerCalibrator>();
			
			heli = new GameObject("Helicopter");
			heli.transform.position = new Vector3(0f, 1f, 0f);
			heli.AddComponent<Rigidbody>();
			heli.AddComponent<Animation>().clip = new AnimationClip { name = "Rotor" };
			// This first AudioSource is the one GetComponent returns, and Status reports it as the
			// water sound; heliAudio is a second AudioSource.
			heli.AddComponent<AudioSource>();
			heli.AddComponent<FlightOnHit>();
			heli.AddComponent<DamageManager>();
			HeliController c = heli.AddComponent<HeliController>();
			c.halos = new GameObject("Halos");
			c.myBody = new GameObject("Body").transform;
			c.heliAudio = heli.AddComponent<AudioSource>();
			c.waterP = new GameObject("Water").AddComponent<ParticleEmitter>();
			c.lightMat = new Material();
			c.Blockage = new Texture2D { name = "Blockage" };
			c.speedText = new GUIStyle();
			c.UpperY = 30f;
			c.LowerY = 0.5f;
		}
		// Every Awake runs before any Start.
		Send("Awake");
		Send("Start");
	}
	
	static void Send(string message){
		// Loops over a copy because handlers destroy or create objects; Contains skips objects
		// destroyed earlier in the same pass.
		foreach(GameObject g in GameObject.level.ToArray()){
			if(GameObject.level.Contains(g)){
				g.SendMessage(message);
			}
		}
	}
	
	static void Frame(){
		// At timeScale 1, 90 frames are 3 seconds; while paused, time stands still.
		Time.deltaTime = Time.timeScale / 30f;
		time += Time.deltaTime;
		Input.touches = fingers.ToArray();
		Send("Update");
		// Cleared here so that Status lists only this frame's drawing.
		GUI.drawn.Clear();
		Send("OnGUI");
		// A key press lasts one frame.
		Input.keysDown.Clear();
		//fingers move on: Began and Moved become Stationary, Ended and Canceled are lifted
		fingers = fingers.Where(f => f.phase < TouchPhase.Ended).Select(f => { f.phase = TouchPhase.Stationary; return f; }).ToList();
		// The new level replaces the old one only after the whole frame has run.
		if(Application.levelToLoad >= 0){
			Load(Application.levelToLoad);
		}
	}
	
	// runs one command and tells what the player sees after it
	public static string Command(string line){
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A bad number or a missing word throws, and the catch below answers with Help.
		Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		try {
			switch(w.Length > 0 ? w[0] : ""){
				case "frames":
					// The bound is parsed again on each pass: 2.5 runs 3 frames, and 0 or less
					// runs none.
					for(int i = 0; i < num(1); i++){
						Frame();
					}
					break;
				case "touch":
					int id = w.Length > 4 ? (int)num(4) : 0;
					// A finger's new touch replaces its old one; the finger id defaults to 0.
					fingers.RemoveAll(f => f.fingerId == id);
					fingers.Add(new Touch { fingerId = id, position = new Vector2(num(2), num(3)), phase = Enum.Parse<TouchPhase>(w[1]) });
					break;
				case "keys":
					Input.axes["Horizontal"] = num(1);
					Input.axes["Vertical"] = num(2);
					break;
				case "android":
					Application.platform = RuntimePlatform.Android;
					Input.acceleration = new Vector3(num(1), num(2), num(3));
					break;
				case "escape":
					Input.keysDown.Add(KeyCode.Escape);
					break;
				case "hit":
					// The struck object stays in the level. 'hit Ground 12 1' gives layer 12 and
					// an upward normal; without those words the layer is 0 and the normal's y is
					// 0.
					GameObject other = new GameObject(w[1]) { tag = w[1], layer = w.Length > 2 ? (int)num(2) : 0 };
					ContactPoint contact = new ContactPoint { normal = new Vector3(0f, w.Length > 3 ? num(3) : 0f, 0f) };
					collision = new Collision { gameObject = other, collider = other.AddComponent<Collider>(), contacts = new[] { contact } };
					// Once the helicopter is destroyed, or while level 0 is loaded, hits reach
					// nothing.
					if(GameObject.level.Contains(heli)){
						heli.SendMessage("OnCollisionEnter", collision);
					}
					break;
				case "leave":
					if(GameObject.level.Contains(heli)){
						heli.SendMessage("OnCollisionExit", collision);
					}
					break;
				default:
					return Help;
			}
		}
		catch(Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException){
			return Help;
		}
		return Status();
	}
	
	static string Status(){
		string s = FormattableString.Invariant($"time {time:0.00} level {Application.loadedLevel} timeScale {Time.timeScale}");
		if(Application.loadedLevel == 0){
			return s;
		}
		if(!GameObject.level.Contains(heli)){
			return s + " | helicopter destroyed";
		}
		HeliController c = heli.GetComponent<HeliController>();
		AudioSource a = heli.GetComponent<AudioSource>();
		Vector3 p = heli.transform.position, r = heli.transform.localEulerAngles;
		// The indexer creates the Rotor state at speed 1 if no script has set it.
		return s + FormattableString.Invariant($" | position {p.x:0.00} {p.y:0.00} {p.z:0.00} | rotation {r.x:0.0} {r.y:0.0} {r.z:0.0} | rotor {heli.GetComponent<Animation>()["Rotor"].speed:0.00} pitch {c.heliAudio.pitch:0.00}")
			+ $" | halos {OnOff(c.halos.activeInHierarchy)} | water {OnOff(c.waterP.emit)} | water sound {OnOff(a.isPlaying)} | last sound {a.lastPlayed?.name ?? "none"}"
			+ $" | hit points {heli.GetComponent<DamageManager>().hitPoints} | drawn: {string.Join(", ", GUI.drawn.Select(d => "'" + d + "'"))}";
	}
	
	static string OnOff(bool on) => on ? "on" : "off";
}
