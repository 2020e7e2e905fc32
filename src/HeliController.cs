/*
 * Flies a helicopter using touch buttons plus accelerometer tilt or keyboard axes. Update does all
 * the per-frame work: it leans the body by speed and sets the FlightOnHit flag. It then either
 * spins the rotor up (started) or pins the craft to fixedPosition (not started), clamps height,
 * and matches touches against screen rectangles by finger id. Last, it eases vertical speed,
 * raycasts for ground, and applies forward speed and turning. OnCollisionEnter either makes a safe
 * landing, which clears start and records a new fixedPosition, or applies damage through
 * DamageManager. OnGUI draws the buttons from the same rectangles Update hit-tests.
 */
using UnityEngine;

public class HeliController : MonoBehaviour {
	
	/// <summary>
	/// Euler angles written to the transform at the end of every Update; only z (bank) and y
	/// (heading) change after Start copies them.
	/// </summary>
	Vector3 rot;
	Vector3 input;

	/// <summary>
	/// Where the craft is held while not started; replaced by the landing spot on a safe landing.
	/// </summary>
	Vector3 fixedPosition;
	
	/// <summary>
	/// Each button has an N (normal) and a larger, offset P (pressed) rectangle; the unsuffixed one
	/// is both drawn and hit-tested, and is swapped between them.
	/// </summary>
	Rect RectUp, RectUpN, RectUpP, RectDown, RectDownN, RectDownP, RectStart, RectWater, RectWaterP, RectWaterN, RectSpeed, RectSpeedN, RectSpeedP;
	
	public float heightSpeedMax = 20f;
	public float reverseSpeedMax = -5f;
	public float heightReverseSpdMax = -10f;

	/// <summary>
	/// Forward speed along local forward, and vertical speed along local up, both in units per
	/// second applied with Translate.
	/// </summary>
	float currentSpeed, currentHeightSpd;
	
	public float blastSpeed = 20f;
	
	/// <summary>
	/// Finger ids holding each button, -1 when free; grabbing up releases down and vice versa.
	/// </summary>
	int upFID = -1, downFID = -1, waterFID = -1;
	
	float bodyRotationX;
	
	public GameObject halos;
	float haloTime;
	
	public Transform myBody;
	
	public AudioSource heliAudio;
	AudioClip collisionFX;
	AudioClip waterFX;
	
	Texture Up, Down, startT, waterT, speedT;
	
	public Material lightMat;
	
	public Texture Blockage;
	
	/// <summary>
	/// True from a Barrier hit until any collision exit; OnGUI shows Blockage while set.
	/// </summary>
	bool bound;
	
	public float UpperY, LowerY;
	
	[HideInInspector]
	public bool start;
	/// <summary>
	/// fly turns on once the rotor animation reaches speed 1 and off on a safe landing; move is
	/// false while resting near the ground almost stopped.
	/// </summary>
	bool fly, move;
	
	Vector2 hitPoint;
	
	FlightOnHit terrainDestroy;

	public ParticleEmitter waterP;

	public float minSpeed = 20f;
	public float medSpeed = 35f;
	public float maxSpeed = 50f;

	string speedTextString;
	/// <summary>
	/// Cycles MIN, MED, MAX; it also divides currentSpeed for the body lean.
	/// </summary>
	float speedmax;
	
	public GUIStyle speedText;

	// Use this for initialization
	void Start () {
		halos.SetActive(false);
		// Grey means lights off; the red colour in Update means on.
		lightMat.color = new Color(0.530f, 0.530f, 0.530f, 0.530f);
		
		fixedPosition = transform.position;
		
		// The clip's playback speed doubles as rotor state: 0 stopped, 1 full power, and engine
		// pitch is derived from it.
		animation[animation.clip.name].speed = 0f;
		
		start = false;
		fly = false;
		move = false;
		
		currentSpeed = 0f;
		currentHeightSpd = 0f;
		bodyRotationX = 0f;
		haloTime = 0f;
		
		rot = transform.localEulerAngles;
		
		// Integer math, e.g. 1280 wide gives 44800 / 1000 = 44.
		speedText.fontSize = Screen.width * 35 / 1000;

		// GUI coordinates (origin top-left); sizes use screen height so each button stays square.
		RectUpN = new Rect( Screen.width*0.025f, Screen.height*0.73f, Screen.height*0.225f, Screen.height*0.225f);
		RectUpP = new Rect( Screen.width*0.013f, Screen.height*0.718f, Screen.height*0.25f, Screen.height*0.25f);
		RectUp = RectUpN;
		
		RectDownN = new Rect(Screen.width * 0.19f, Screen.height * 0.75f, Screen.height * 0.2f, Screen.height * 0.2f);
		RectDownP = new Rect(Screen.width * 0.178f, Screen.height * 0.738f, Screen.height * 0.225f, Screen.height * 0.225f);
		RectDown = RectDownN;
		
		RectStart = new Rect(Screen.width * 0.8f, Screen.height * 0.75f, Screen.height * 0.2f, Screen.height * 0.2f);
		
		RectWaterP = new Rect(Screen.width * 0.8f, Screen.height * 0.738f, Screen.height * 0.225f, Screen.height * 0.225f);
		RectWaterN = new Rect(Screen.width * 0.812f, Screen.height * 0.75f, Screen.height * 0.2f, Screen.height * 0.2f);
		RectWater = RectWaterN;
		
		RectSpeedP = new Rect(Screen.width * 0.8375f, Screen.height * 0.5375f, Screen.height * 0.2f, Screen.height * 0.2f);
		RectSpeedN = new Rect(Screen.width * 0.85f, Screen.height * 0.55f, Screen.height * 0.175f, Screen.height * 0.175f);
		RectSpeed = RectSpeedN;

		// This second source carries the pump sound; Awake has already loaded waterFX.
		audio.clip = waterFX;

		speedmax = minSpeed;
		speedTextString = "MIN";

		waterP.emit = false;
	}
	
	/// <summary>
	/// Freezes the rotor and engine sound without touching start or fly.
	/// </summary>
	public void StopAnimation(){
		animation[animation.clip.name].speed = 0f;
		animation.Stop();
		
		heliAudio.Stop();
	}
	
	void Awake(){
		// Update reads this component every frame, so it must be on the same object.
		terrainDestroy = gameObject.GetComponent<FlightOnHit>();
		
		Up = Resources.Load("UP@", typeof(Texture2D)) as Texture;
		Down = Resources.Load("DOWN@", typeof(Texture2D)) as Texture;
		waterT = Resources.Load("WATER PUMP@", typeof(Texture2D)) as Texture;
		startT = Resources.Load("power,,@", typeof(Texture2D)) as Texture;
		speedT = Resources.Load("speedT", typeof(Texture2D)) as Texture;
		
		collisionFX = Resources.Load("CarCrash", typeof(AudioClip)) as AudioClip;
		waterFX = Resources.Load("water sound pipe", typeof(AudioClip)) as AudioClip;
	}
	
	// Update is called once per frame
	void Update () {
		// Reset each frame, so the pressed look set on release lasts only the OnGUI pass of that
		// frame.
		RectSpeed = RectSpeedN;

		// Lean target is -currentSpeed / speedmax * 15 degrees, e.g. 35 at MED (35) gives -15.
		bodyRotationX = Mathf.Lerp(bodyRotationX, -currentSpeed / speedmax * 15f, Time.deltaTime * 2f);
		myBody.localEulerAngles = new Vector3(bodyRotationX, myBody.localEulerAngles.y, myBody.localEulerAngles.z);
		
		// Forward speed 20 and above turns the flag on, below 20 off.
		if(currentSpeed >= 20){
			if(!terrainDestroy.terrainHitDestroy){
				terrainDestroy.terrainHitDestroy = true;
			}
		}
		else{
			if(terrainDestroy.terrainHitDestroy){
				terrainDestroy.terrainHitDestroy = false;
			}
		}
		
		// Velocity is zeroed every frame so physics never moves the craft; only Translate does.
		if(start){
			//making sure its not flying
			rigidbody.velocity = new Vector3(0,0,0);
			if(rigidbody.constraints != RigidbodyConstraints.None){
				rigidbody.useGravity = false;
				rigidbody.constraints = RigidbodyConstraints.None;
			}
			
			//play audio if not playing
			if(!heliAudio.isPlaying){
				heliAudio.pitch = 0.2f;
				heliAudio.Play();
			}
			
			//slow increase in animation speed
			if(animation[animation.clip.name].speed != 1){
				// Easing toward 1.2 rather than 1 lets the speed actually cross 1 and be clamped
				// below; easing toward 1 would only approach it.
				animation[animation.clip.name].speed = Mathf.Lerp(animation[animation.clip.name].speed, 1.2f, Time.deltaTime * 0.3f);
			}
			
			//increase heli audio pitch full pitch
			heliAudio.pitch = 0.2f + (animation[animation.clip.name].speed) * 0.8f;
			
			//if fully up - enable fly mode
			if(animation[animation.clip.name].speed >= 1f){
				animation[animation.clip.name].speed = 1f;
				fly = true;
			}
			
			//flashing lights at differing toggle levels
			haloTime += Time.deltaTime;
			
			if(haloTime >= 3f && haloTime < 3.25f && !halos.activeInHierarchy){
				halos.SetActive(true);
				lightMat.color = new Color(0.706f, 0f, 0f, 0.53f);
			}
			
			if(haloTime >= 3.25f && haloTime < 3.5f && halos.activeInHierarchy){
				halos.SetActive(false);
				lightMat.color = new Color(0.530f, 0.530f, 0.530f, 0.530f);
			}
			
			if(haloTime >= 3.5f && haloTime < 3.75f && !halos.activeInHierarchy){
				halos.SetActive(true);
				lightMat.color = new Color(0.706f, 0f, 0f, 0.53f);
			}
			
			if(haloTime >= 3.75f && halos.activeInHierarchy){
				halos.SetActive(false);
				lightMat.color = new Color(0.530f, 0.530f, 0.530f, 0.530f);
				haloTime = 0f;
			}
		}
		else{
			//disabled flashing red lights
			if(halos.activeInHierarchy){
				halos.SetActive(false);
				lightMat.color = new Color(0.530f, 0.530f, 0.530f, 0.530f);
			}
			
			//make reset fixed position so doesnt fly off or anything
			transform.position = fixedPosition;
			rigidbody.velocity = new Vector3(0,0,0);
			if(rigidbody.constraints == RigidbodyConstraints.None){
				rigidbody.constraints =  RigidbodyConstraints.FreezePosition;
			}
			
			//slowing animation speed when off
			if(animation[animation.clip.name].speed != 0){
				// Target -0.2 makes the speed cross 0 so the clamp below can stop it exactly.
				animation[animation.clip.name].speed = Mathf.Lerp(animation[animation.clip.name].speed, -0.2f, Time.deltaTime * 0.5f);
			}
			
			//heli audio pitch decreases to 'sleep' pitch
			heliAudio.pitch = 0.2f + (animation[animation.clip.name].speed) * 0.8f;
			
			if(animation[animation.clip.name].speed <= 0f){
				animation[animation.clip.name].speed = 0f;
			}
			
			// The engine keeps sounding while winding down and stops only at speed 0.
			if(animation[animation.clip.name].speed == 0){
				if(heliAudio.isPlaying){
					
					heliAudio.Stop();}
			}
			else if(!heliAudio.isPlaying){
				heliAudio.Play();
			}
		}
		
		//making sure heli doesnt go too high or too low
		if(transform.position.y <= LowerY){
			transform.position = new Vector3(transform.position.x, LowerY + 0.1f, transform.position.z);
		}
		else if(transform.position.y >= UpperY){
			transform.position = new Vector3(transform.position.x, UpperY - 0.1f, transform.position.z);
		}
		
		//detect all touches to screen
		foreach( Touch touch in Input.touches) {
			// Touch y runs from the bottom; flipped to match the GUI rectangles.
			Vector2 latestPos = new Vector2(touch.position.x, Screen.height - touch.position.y );
			
			//when begin touch action
			if(touch.phase == TouchPhase.Began){
     			if(RectUp.Contains(latestPos) && upFID == -1 && !Pause.paused && start){
					upFID = touch.fingerId;
						
					RectUp = RectUpP;
					
					downFID = -1;
					RectDown = RectDownN;
				}
				else if(RectDown.Contains(latestPos) && downFID == -1 && !Pause.paused && start){
					downFID = touch.fingerId;
						
					RectDown = RectDownP;
					
					upFID = -1;
					RectUp = RectUpN;
				}
				
				// Only begins spin-up; fly is set later by Update once the rotor reaches speed 1.
				if(RectStart.Contains(latestPos) && !start && !Pause.paused){
					start = true;
					animation.Play();
				}
				// Pumping needs move, so not while resting on the ground.
				if(RectWater.Contains(latestPos) && waterFID == -1 && !Pause.paused && move){
					waterFID = touch.fingerId;
					
					RectWater = RectWaterP;

					if(!audio.isPlaying){
						audio.Play();}
					
					if(waterP.emit == false){
						waterP.emit = true;
					}
				}
			}
		
			//while still touching action
			if(touch.phase == TouchPhase.Stationary && !Pause.paused){
     			// While the finger stays inside, climb speed eases toward heightSpeedMax at rate 3
     			// and is applied; sliding out releases the button. Descent eases more slowly, at
     			// rate 1.
     			if(RectUp.Contains(latestPos) && upFID == touch.fingerId){
					currentHeightSpd = Mathf.Lerp(currentHeightSpd, heightSpeedMax, Time.deltaTime * 3f);
					transform.Translate(Vector3.up * Time.deltaTime * currentHeightSpd);
				}
				else if(upFID == touch.fingerId){
					upFID = -1;
					RectUp = RectUpN;
				}	
				
				if(RectDown.Contains(latestPos) && downFID == touch.fingerId){
					currentHeightSpd = Mathf.Lerp(currentHeightSpd, heightReverseSpdMax, Time.deltaTime);
					transform.Translate(Vector3.up * Time.deltaTime * currentHeightSpd);
				}
				else if(downFID == touch.fingerId){
					downFID = -1;
					RectDown = RectDownN;
				}
				
				if(RectWater.Contains(latestPos) && waterFID == touch.fingerId){		
					if(waterP.emit == false){
						waterP.emit = true;
					}
					
					if(!audio.isPlaying){
						audio.Play();}
				}
				else if(waterFID == touch.fingerId){
					waterFID = -1;
					RectWater = RectWaterN;
					if(audio.isPlaying){
						audio.Stop();
					}
					
					if(waterP.emit == true){
						waterP.emit = false;
					}
				}
			}
			
			//when move touch action
     		if(touch.phase == TouchPhase.Moved && !Pause.paused){
				
				
    			// Same handling as the Stationary case, for fingers that moved this frame.
    			if(RectUp.Contains(latestPos) && upFID == touch.fingerId){
					currentHeightSpd = Mathf.Lerp(currentHeightSpd, heightSpeedMax, Time.deltaTime * 3f);
					transform.Translate(Vector3.up * Time.deltaTime * currentHeightSpd);
				}
				else if(upFID == touch.fingerId){
					upFID = -1;
					RectUp = RectUpN;
				}	
				
				if(RectDown.Contains(latestPos) && downFID == touch.fingerId){
					currentHeightSpd = Mathf.Lerp(currentHeightSpd, heightReverseSpdMax, Time.deltaTime);
					transform.Translate(Vector3.up * Time.deltaTime * currentHeightSpd);
				}
				else if(downFID == touch.fingerId){
					downFID = -1;
					RectDown = RectDownN;
				}
				
				if(RectWater.Contains(latestPos) && waterFID == touch.fingerId){
					
					if(waterP.emit == false){
						waterP.emit = true;
					}
					
					if(!audio.isPlaying){
						audio.Play();}
				}
				else if(waterFID == touch.fingerId){
					waterFID = -1;
					RectWater = RectWaterN;
					
					if(waterP.emit == true){
						waterP.emit = false;
					}
					
					if(audio.isPlaying){
						audio.Stop();}
				}
			}
			
			//when end touch action
			if(touch.phase == TouchPhase.Ended && !Pause.paused){
				
				// A lift releases a button only if it ends inside the rectangle.
				if(RectUp.Contains(latestPos) && upFID == touch.fingerId){
					upFID = -1;
					RectUp = RectUpN;
				}	
				
				if(RectDown.Contains(latestPos) && downFID == touch.fingerId){
					downFID = -1;
					RectDown = RectDownN;
				}
				
				if(RectWater.Contains(latestPos) && waterFID == touch.fingerId){
					waterFID = -1;
					RectWater = RectWaterN;
					
					if(waterP.emit == true){
						waterP.emit = false;
					}
					
					if(audio.isPlaying){
						audio.Stop();}
				}
				
				// Acts on release, by any finger: MIN to MED to MAX to MIN. The exact comparisons
				// use the same fields, so a speedmax matching none stays put.
				if(RectSpeed.Contains(latestPos)){
					RectSpeed = RectSpeedP;
					if(speedmax == minSpeed){
						speedmax = medSpeed;
						speedTextString = "MED";	
					}
					else if(speedmax == medSpeed){
						speedmax = maxSpeed;
						speedTextString = "MAX";
					}
					else if(speedmax == maxSpeed){
						speedmax = minSpeed;
						speedTextString = "MIN";
					}
				}
			}
			
			//when canceled touch action
			if(touch.phase == TouchPhase.Canceled && !Pause.paused){
				if(RectUp.Contains(latestPos) && upFID == touch.fingerId){
					upFID = -1;
					RectUp = RectUpN;
				}	
				
				if(RectDown.Contains(latestPos) && downFID == touch.fingerId){
					downFID = -1;
					RectDown = RectDownN;
				}
				
				if(RectWater.Contains(latestPos) && waterFID == touch.fingerId){
					waterFID = -1;
					RectWater = RectWaterN;
					
					if(waterP.emit == true){
						waterP.emit = false;
					}
					
					if(audio.isPlaying){
						audio.Stop();}
				}
				
				// A cancel shows the pressed look but does not change speed.
				if(RectSpeed.Contains(latestPos)){
					RectSpeed = RectSpeedP;
				}
			}
		}
		
		// With neither height button held, vertical speed eases to 0 and snaps to 0 within ±0.1,
		// e.g. 0.08 becomes 0.
		if(upFID == -1 && downFID == -1){
			//decrease upwards or downwards height speed

			bool notIdle = true;
			if(currentHeightSpd >= -0.1f && currentHeightSpd <= 0.1f){
				currentHeightSpd = 0;
				notIdle = false;
			}
			
			if(notIdle){
				currentHeightSpd = Mathf.Lerp(currentHeightSpd, 0f, Time.deltaTime);
			}
			
			transform.Translate(Vector3.up * Time.deltaTime * currentHeightSpd);
		}
		
		//check for ground collision for move and fly enabling
		int layerMask = 1 << 12;
		move = true;
		if(Physics.Raycast(transform.position, Vector3.down, 2.5f, layerMask)){
			if(currentSpeed < 1.0f && currentSpeed > -1.0f){
				move = false;
				currentSpeed = 0;
			}
		}
		
		//Moving Speed and speed movements
		input = Application.isMobilePlatform ? AccelerometerCalibrator.CalliberatedInput : new Vector3( Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0f );			

		if(fly && move){
			//rotate z rotation
			rot.z = Mathf.LerpAngle(rot.z, input.x * -35f, Time.deltaTime * 2f);
			
			//change translate speed
			if(Application.isMobilePlatform){
				// Tilt |y| below 0.875 maps linearly to forward speed, 0 giving full speedmax.
				// Above that it maps to reverse up to reverseSpeedMax at 1, e.g. 0.4375 at MIN
				// gives 10 and 0.9375 gives -2.5.
				float val = Mathf.Abs(input.y);
				
				if(val >= 0.875f){
					currentSpeed = Mathf.Lerp(currentSpeed, reverseSpeedMax * ((val - 0.875f)/0.125f), Time.deltaTime);
					transform.Translate(Vector3.forward * Time.deltaTime * currentSpeed);
				}
				else if(val < 0.875f && val >= 0f){
					currentSpeed = Mathf.Lerp(currentSpeed, speedmax * ((0.875f - val)/0.875f), Time.deltaTime);
					transform.Translate(Vector3.forward * Time.deltaTime * currentSpeed);
				}
			}
			else{
				currentSpeed = Mathf.Lerp(currentSpeed, speedmax * input.y, Time.deltaTime);
				transform.Translate(Vector3.forward * Time.deltaTime * currentSpeed);
			}

			//rotate y rotation
			if(input.x != 0){
				// The target is always 40 * input.x ahead, so the turn rate is proportional to
				// input, e.g. 0.5 at dt 0.02 turns 0.8 degrees that frame.
				rot.y = Mathf.LerpAngle(rot.y, input.x*40f + rot.y, Time.deltaTime * 2f);
			}
		}
		
		// Overwrites the whole rotation every frame, including x as read in Start.
		transform.localEulerAngles = rot;
	}
	
	void OnCollisionEnter(Collision col) {
		// Tracks whether the crash sound plays; landings and barriers stay silent.
		bool play = true;
		
		if(col.gameObject.tag == "Barrier"){
			bound = true;
			play = false;
		}
		
		// Any surface that is neither Fire nor Barrier; a contact normal with y 0.9 or more counts
		// as level ground.
		if(col.collider.tag != "Fire" && col.collider.tag != "Barrier"){
			foreach( ContactPoint contact in col.contacts){
				if(contact.normal.y >= 0.9f){
					play = false;
				}
			}
			
			//safe landing
			if(currentHeightSpd >= -3f && currentSpeed < 3f && currentSpeed > -3f && !play){
				start = false;
				
				currentSpeed = 0;
				currentHeightSpd = 0;
				fly = false;
				
				fixedPosition = transform.position;
			}
			//crash
			else if(currentSpeed > 3f || currentSpeed < -3f || currentHeightSpd < -3f){
				gameObject.GetComponent<DamageManager>().ApplyDamage(300, col.gameObject);
				play = true;
			}
		}
		else if(col.gameObject.tag != "Barrier"){
			//destroy procedures
			if(currentSpeed < blastSpeed){
				gameObject.GetComponent<DamageManager>().ApplyDamage(200, col.gameObject);
			}
			else if(currentSpeed >= blastSpeed){
				gameObject.GetComponent<DamageManager>().ApplyDamage(1000, col.gameObject);
			}
		}
		
		//playing collision fx
		if(play){
			if(audio.enabled){
				audio.PlayOneShot(collisionFX);
			}
		}
	}
	
	/// <summary>
	/// Any contact ending clears the blockage warning, not only a barrier.
	/// </summary>
	void OnCollisionExit(Collision other) {
		bound = false;
	}
	
	void OnGUI(){
		// The power button shows until started, then the pump button takes its place.
		if(!start){
			GUI.DrawTexture(RectStart, startT);
		}
		else{
			GUI.DrawTexture(RectWater, waterT);
		}
		
		if(!Pause.paused){
			//gui stuffs
			GUI.DrawTexture(RectUp, Up);
			GUI.DrawTexture(RectDown, Down);

			GUI.DrawTexture(RectSpeed, speedT);
			// The MIN/MED/MAX text is laid over the speed button.
			GUI.Label(new Rect(Screen.width*0.8485f, Screen.height*0.55f, Screen.height*0.175f, Screen.height*0.175f), speedTextString, speedText);
			
			//screen border
			if(bound){
				GUI.DrawTexture(new Rect(Screen.width * 0.35f, Screen.height * 0.375f, Screen.width*0.3f, Screen.width*0.3f), Blockage);
			}
		}
	}
}
