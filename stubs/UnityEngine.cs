// Stand-in for the Unity engine (not rebuilt): the members that the game calls, a scene of
// GameObjects in memory, and a small player loop that runs frames the way Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// The game destroys components only.
		public static void Destroy(Object obj){
			Component component = (Component)obj;
			component.gameObject.components.Remove(component);
		}

		// There is one scene and no scene loads, so every object survives.
		public static void DontDestroyOnLoad(Object target){}
	}

	public class GameObject : Object {
		// The scene: every GameObject made, in the order made.
		public static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; }

		public GameObject(string name){
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public void SetActive(bool value){
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			PlayerLoop.Call(component, "Awake");
			PlayerLoop.Call(component, "OnEnable");
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach(Component component in components){
				if(component is T){
					return (T)component;
				}
			}
			return null;
		}

		// Calls the method of that name on every component that has one, as the engine's messages do.
		public void SendMessage(string methodName){
			foreach(Component component in components.ToArray()){
				PlayerLoop.Call(component, methodName);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Runs the coroutine to its first yield now, and the rest one step a frame.
		public void StartCoroutine(IEnumerator routine){
			if(routine.MoveNext()){
				PlayerLoop.routines.Add(routine);
			}
		}
	}

	public class Transform : Component, IEnumerable {
		// World positions; the children move with their parent.
		private Vector3 _position;
		private Transform _parent;
		private List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return _parent; }
			set { _parent = value; value.children.Add(this); }
		}

		public Vector3 position {
			get { return _position; }
			set {
				foreach(Transform child in children){
					child.position = child.position - (_position - value);
				}
				_position = value;
			}
		}

		public Transform GetChild(int index){
			return children[index];
		}

		public IEnumerator GetEnumerator(){
			return children.GetEnumerator();
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Sprite : Object {}
	public class Texture2D : Object {}
	public class GUISkin : Object {}

	/// <summary>
	/// A frame: Start once for each behaviour not yet started, then Update, the coroutines and
	/// OnGUI, on the behaviours of active objects. Methods are found by name, private ones too.
	/// </summary>
	public static class PlayerLoop {
		internal static List<IEnumerator> routines = new List<IEnumerator>();

		public static void Frame(float deltaTime){
			Time.deltaTime = deltaTime;
			GUI.BeginFrame();
			foreach(string phase in new string[] { "Start", "Update", "OnGUI" }){
				foreach(GameObject go in GameObject.all.ToArray()){
					foreach(Component component in go.components.ToArray()){
						MonoBehaviour behaviour = component as MonoBehaviour;
						if(behaviour == null || !go.activeSelf || behaviour.started != (phase != "Start")){
							continue;
						}
						// Start once; Update and OnGUI only once started.
						behaviour.started = true;
						Call(behaviour, phase);
					}
				}
				if(phase == "Update"){
					foreach(IEnumerator routine in routines.ToArray()){
						if(!routine.MoveNext()){
							routines.Remove(routine);
						}
					}
				}
			}
			Input.EndFrame();
		}

		internal static void Call(Component component, string methodName){
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if(method != null){
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero = new Vector2(0, 0);

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v){
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0) {}

		public static Vector3 operator -(Vector3 a, Vector3 b){
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString(){
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height){
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point){
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString(){
			return "(" + x + ", " + y + ", " + width + ", " + height + ")";
		}
	}

	// Only scaling: m00 and m11.
	public struct Matrix4x4 {
		public float m00, m11;
		public static Matrix4x4 identity = Scale(new Vector3(1, 1, 1));

		public static Matrix4x4 Scale(Vector3 v){
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x;
			m.m11 = v.y;
			return m;
		}
	}

	public static class Mathf {
		public static float Abs(float f){
			return Math.Abs(f);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		// The int max is exclusive, the float max inclusive, as in Unity.
		public static int Range(int min, int max){
			return random.Next(min, max);
		}

		public static float Range(float min, float max){
			return min + (float)random.NextDouble() * (max - min);
		}

		public static float value { get { return (float)random.NextDouble(); } }
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Debug {
		public static void Log(object message){
			Console.WriteLine(message);
		}

		public static void LogError(object message){
			Console.WriteLine("Error: " + message);
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		private static Dictionary<string, string> prefs = new Dictionary<string, string>();

		public static void SetString(string key, string value){
			prefs[key] = value;
		}

		public static string GetString(string key){
			string value;
			return prefs.TryGetValue(key, out value) ? value : "";
		}

		public static bool HasKey(string key){
			return prefs.ContainsKey(key);
		}
	}

	// Loads by path, without extension, under the Resources folder of the build output.
	public static class Resources {
		public static Object Load(string path){
			return Load<Texture2D>(path);
		}

		public static T Load<T>(string path) where T : Object, new() {
			if(!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"))){
				return null;
			}
			T asset = new T();
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}

	public enum RuntimePlatform { WindowsEditor, Android }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None, Escape }

	// The device, as the host sets it.
	public static class Application {
		public static RuntimePlatform platform;
		public static NetworkReachability internetReachability;
		public static int loadedLevel;
		public static bool hasQuit;

		public static void Quit(){
			hasQuit = true;
		}
	}

	public static class Screen {
		public static int width, height;
	}
}
