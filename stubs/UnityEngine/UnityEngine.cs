// A stand-in for the Unity engine, not the engine: it holds only what the game's scripts and the example call.
// It draws nothing and has no physics engine; the example program does the engine's part (levels, frames, input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y){ this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a){ this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height){ this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public static float LerpAngle(float a, float b, float t) => Lerp(a, a + ((b - a) % 360f + 540f) % 360f - 180f, t);
	}

	public static class Time {
		public static float deltaTime, timeScale = 1f;
	}

	public static class Screen {
		public static int width = 800, height = 480;
	}

	public class HideInInspector : Attribute {}

	public class Object {
		public string name;
		/// <summary>
		/// Removes the object at once, unlike Unity, which destroys it at the end of the current
		/// frame.
		/// </summary>
		public static void Destroy(Object obj){ GameObject.level.Remove(obj as GameObject); }
	}

	public class GameObject : Object {
		// the objects of the loaded level
		public static List<GameObject> level = new List<GameObject>();
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		bool active = true;
		List<Component> components = new List<Component>();

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			level.Add(this);
		}
		public bool activeInHierarchy => active;
		public void SetActive(bool value){ active = value; }
		public T AddComponent<T>() where T : Component, new(){
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		// calls the method of that name on each component, non-public ones too
		public void SendMessage(string methodName, object value = null){
			foreach(Component c in components.ToArray()){
				// A name that no component has is silently ignored, unlike Unity, which by default
				// logs an error when no receiver exists.
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {}

	public class Transform : Component {
		public Vector3 position, localEulerAngles;
		// moves along the object's own axes, turned as Unity turns: z, then x, then y
		public void Translate(Vector3 v){
			float z = localEulerAngles.z * MathF.PI / 180f, x = localEulerAngles.x * MathF.PI / 180f, y = localEulerAngles.y * MathF.PI / 180f;
			v = new Vector3(v.x * MathF.Cos(z) - v.y * MathF.Sin(z), v.x * MathF.Sin(z) + v.y * MathF.Cos(z), v.z);
			v = new Vector3(v.x, v.y * MathF.Cos(x) - v.z * MathF.Sin(x), v.y * MathF.Sin(x) + v.z * MathF.Cos(x));
			v = new Vector3(v.x * MathF.Cos(y) + v.z * MathF.Sin(y), v.y, v.z * MathF.Cos(y) - v.x * MathF.Sin(y));
			position = position + v;
		}
	}

	public enum RigidbodyConstraints { None, FreezePosition }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	public class Collider : Component {}

	public class Collision {
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public struct ContactPoint {
		public Vector3 normal;
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip, lastPlayed;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play(){ isPlaying = true; }
		public void Stop(){ isPlaying = false; }
		public void PlayOneShot(AudioClip c){ lastPlayed = c; }
	}

	public class AnimationClip : Object {}

	public class AnimationState {
		public float speed = 1f;
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>
		/// A missing state is created at speed 1, unlike Unity, which returns null for a name with
		/// no clip.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
		/// <summary>
		/// Play and Stop do nothing here, unlike Unity, which starts and stops the clip.
		/// </summary>
		public void Play(){}
		public void Stop(){}
	}

	public class Texture : Object {}

	public class Texture2D : Texture {}

	public class Material : Object {
		public Color color;
	}

	public class GUIStyle {
		public int fontSize;
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 acceleration;
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform;
		public static bool isMobilePlatform => platform != RuntimePlatform.LinuxPlayer;
		// levelToLoad: asked for by LoadLevel, loaded by the example after the frame
		public static int loadedLevel, levelToLoad = -1;
		public static void LoadLevel(int index){ levelToLoad = index; }
	}

	public static class Resources {
		// Resources/<path>.<any extension> beside the running program
		public static Object Load(string path, Type systemTypeInstance){
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			if(!Directory.Exists(dir) || Directory.GetFiles(dir, path + ".*").Length == 0) return null;
			Object o = (Object)Activator.CreateInstance(systemTypeInstance);
			o.name = path;
			return o;
		}
	}

	public static class Physics {
		// every object with a Collider on a layer in the mask is flat ground at its height
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => GameObject.level.Any(g => {
			float t = (g.transform.position.y - origin.y) / direction.y;
			return g.GetComponent<Collider>() != null && (layerMask & (1 << g.layer)) != 0 && t >= 0f && t <= maxDistance;
		});
	}

	public static class GUI {
		// what this frame drew: the textures' names and the labels' texts, in order
		public static List<string> drawn = new List<string>();
		public static void DrawTexture(Rect position, Texture image){
			if(image == null) throw new ArgumentNullException(nameof(image));
			drawn.Add(image.name);
		}
		public static void Label(Rect position, string text, GUIStyle style){ drawn.Add(text); }
	}
}
