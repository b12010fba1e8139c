// Stand-in for the Unity engine, not Unity: the members that the scripts in src/ call, over a plain
// scene list, a frame loop, sphere colliders and an IMGUI that records what it draws, so that the
// example can run the scripts. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		// An active copy of a prefab; fields that point at the original's own components point at the copy's.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			// Unlike Unity, whose clone keeps the original's active state, the copy always starts
			// active, even from an inactive prefab; only the name and tag are carried over from
			// the object itself.
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			var own = new Dictionary<object, object> { [source] = copy, [source.transform] = copy.transform };
			foreach(Component c in source.components.Skip(1)) {
				Component k = c.copy();
				own[c] = k;
				copy.components.Add(k);
			}
			foreach(Component c in copy.components) {
				foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
					object v = f.GetValue(c);
					if(v is Object[] list) {
						var l = (Object[])list.Clone();
						for(int i = 0; i < l.Length; i++) {
							if(l[i] != null && own.TryGetValue(l[i], out object o)) l[i] = (Object)o;
						}
						f.SetValue(c, l);
					} else if(v != null && own.TryGetValue(v, out object o)) {
						f.SetValue(c, o);
					}
				}
			}
			copy.awake();
			return copy;
		}

		public static void Destroy(Object obj, float t = 0) {
			Engine.destroys.Add((obj, Engine.time + t));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		bool awoken;

		// Joins the loaded scene; its components' Awake runs when the scene is built or it is activated.
		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];

		public T AddComponent<T>() where T : Component, new() {
			// Unlike Unity, which runs Awake at once when a script is added to an active object,
			// nothing is called here; a component added after its object has awoken never gets
			// Awake.
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeSelf && g.name == name);

		public void SetActive(bool value) {
			activeSelf = value;
			awake();
		}

		public void SendMessage(string methodName, object value = null) {
			if(!message(methodName, value)) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		internal bool message(string methodName, object value = null) {
			bool received = false;
			if(activeSelf) {
				foreach(Component c in components.ToArray()) received |= Engine.call(c, methodName, value);
			}
			return received;
		}

		internal void awake() {
			if(activeSelf && !awoken) {
				awoken = true;
				message("Awake");
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
		internal Component copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour { }

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		// Turning toward a direction sets yaw and pitch; roll does not move the forward axis.
		public Vector3 forward {
			get {
				float x = rotation.euler.x * MathF.PI / 180, y = rotation.euler.y * MathF.PI / 180;
				return new Vector3(MathF.Sin(y) * MathF.Cos(x), -MathF.Sin(x), MathF.Cos(y) * MathF.Cos(x));
			}
			set {
				Vector3 d = value.normalized;
				rotation = new Quaternion { euler = new Vector3(-MathF.Asin(d.y) * 180 / MathF.PI, MathF.Atan2(d.x, d.z) * 180 / MathF.PI, 0) };
			}
		}

		/// <summary>
		/// Adds to the stored angles, where Unity composes the turn with the current rotation; the
		/// two agree in simple cases such as any turn from the identity rotation.
		/// </summary>
		public void Rotate(Vector3 eulers) => rotation = new Quaternion { euler = rotation.euler + eulers };
	}

	// Held as Euler angles in degrees, which is all that the scripts turn.
	public struct Quaternion {
		public Vector3 euler;
		public static Quaternion identity => new Quaternion();
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// Unity gives Vector3.zero for a vector too short to normalize; here a zero vector divides
		/// by zero and gives NaN components.
		/// </summary>
		public Vector3 normalized => this * (1 / magnitude);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
	}

	public struct Vector2 {
		public static Vector2 zero => new Vector2();
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
	}

	public enum KeyCode { Space, F1, F2 }
	public enum ScaleMode { StretchToFill }

	public class Texture : Object { }
	public class GUISkin : Object { }
	public class AudioClip : Object { }
	public class AnimationClip : Object { }

	public class Material : Object {
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public void SetColor(string name, Color value) => colors[name] = value;
		public void SetTexture(string name, Texture value) => textures[name] = value;
	}

	public class MeshRenderer : Component {
		Material own;
		// Each renderer gets its own material on first use, as .material does.
		public Material material => own ??= new Material();
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) => Debug.Log("sound " + clip.name);
	}

	// A clip played or cross-faded plays for a fixed quarter second of game time, in place of the last one.
	public class Animation : Behaviour {
		string clip;
		double end;
		public bool IsPlaying(string name) => clip == name && Engine.time < end;
		public void Play(string animation) { clip = animation; end = Engine.time + 0.25; }
		public void CrossFade(string animation) => Play(animation);
	}

	// A sphere around its object's position.
	public class Collider : Component {
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision {
		public Transform transform;
	}

	public struct RaycastHit {
		public Transform transform;
		public Vector3 point;
	}

	public static class Physics {
		// The nearest collider that the ray enters within maxDistance; one that it starts inside is passed by.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			double nearest = maxDistance;
			foreach(Collider c in Engine.all<Collider>()) {
				Vector3 p = c.transform.position - origin;
				double px = p.x, py = p.y, pz = p.z;
				double along = px * d.x + py * d.y + pz * d.z;
				double inside = c.radius * (double)c.radius - (px * px + py * py + pz * pz);
				double half = along * along + inside;
				if(inside > 0 || half < 0) continue;
				double t = along - Math.Sqrt(half);
				if(t >= 0 && t <= nearest) {
					nearest = t;
					hitInfo = new RaycastHit { transform = c.transform, point = origin + d * (float)t };
				}
			}
			return hitInfo.transform != null;
		}
	}

	// Moves straight toward its destination in each physics step.
	public class NavMeshAgent : Behaviour {
		const float speed = 3.5f;
		Vector3? destination;

		public bool SetDestination(Vector3 target) {
			destination = target;
			// Always true, with no path search, where Unity can refuse a destination.
			return true;
		}

		internal void step() {
			if(destination == null) return;
			Vector3 way = destination.Value - transform.position;
			float length = speed * Engine.fixedDeltaTime;
			transform.position = way.magnitude <= length ? destination.Value : transform.position + way.normalized * length;
		}
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
		public static bool GetKey(KeyCode key) => Engine.held.TryGetValue(key, out int frames) && frames > 0;
	}

	public static class Time {
		public static float timeScale = 1;
	}

	public static class Screen {
		public static int width = 1920, height = 1080;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application {
		public static string loadedLevelName;
		public static void LoadLevel(int index) => Engine.pending = index >= 0 && index < Engine.levels.Count ? Engine.levels[index].name : "#" + index;
		public static void LoadLevel(string name) => Engine.pending = name;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// The maximum is never returned, while Unity's float Range can return it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	// Kept in a plain text file that the host names (none: kept in memory only).
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string file;

		public static void Open(string path) {
			file = path;
			prefs.Clear();
			if(path == null || !File.Exists(path)) return;
			foreach(string line in File.ReadAllLines(path)) {
				string[] p = line.Split('\t');
				prefs[p[0]] = p[1] == "int" ? int.Parse(p[2]) : p[2];
			}
		}

		public static int GetInt(string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void SetInt(string key, int value) => set(key, value);
		public static void SetString(string key, string value) => set(key, value);

		static void set(string key, object value) {
			prefs[key] = value;
			// Each set rewrites the whole file at once, where Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			if(file != null) File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));
		}
	}

	public class GUILayoutOption { }

	public static class GUI {
		public static GUISkin skin;
		public static void Box(Rect position, string text) => Engine.draw(text);
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill) => Engine.draw(image?.name);
	}

	// Layout draws nothing; boxes, labels and buttons are recorded in the order drawn.
	public static class GUILayout {
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(string style = null) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(string style = null) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, string style = null) => scrollPosition;
		public static void EndScrollView() { }
		public static void Box(string text, params GUILayoutOption[] options) => Engine.draw(text);
		public static void Box(Texture image, params GUILayoutOption[] options) => Engine.draw(image?.name);
		public static void Label(string text) => Engine.draw(text);
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static GUILayoutOption Width(float width) => new GUILayoutOption();

		public static bool Button(string text, params GUILayoutOption[] options) {
			int number = ++Engine.buttons;
			Engine.draw("[" + number + "] " + text);
			return number == Engine.clicked;
		}
	}

	// The engine's loop, which the host runs a frame at a time.
	public static class Engine {
		internal const float fixedDeltaTime = 0.02f;
		public static List<(string name, Action build)> levels = new List<(string, Action)>();
		public static List<GameObject> scene = new List<GameObject>();
		// What the last frame's OnGUI drew.
		public static List<string> screen = new List<string>();
		internal static double time, fixedTime;
		internal static List<(Object obj, double at)> destroys = new List<(Object, double)>();
		internal static List<Action> atEnd = new List<Action>();
		internal static string pending;
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
		internal static int buttons, clicked;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Presses a key: down in the next frame, held for that many frames.
		public static void Press(KeyCode key, int frames = 1) {
			down.Add(key);
			held[key] = frames;
		}

		// The numbered button returns true once, in the next frame.
		public static void Click(int button) => clicked = button;

		public static void Frame() {
			time += fixedDeltaTime * Time.timeScale;
			while(fixedTime + fixedDeltaTime <= time + 1e-9) {
				fixedTime += fixedDeltaTime;
				broadcast("FixedUpdate");
				physics();
			}
			// Only FixedUpdate, Update and OnGUI are broadcast; unlike Unity, no Start,
			// LateUpdate, OnEnable or OnDestroy is ever sent.
			broadcast("Update");
			screen = new List<string>();
			buttons = 0;
			// OnGUI runs once a frame, where Unity calls it for each GUI event, layout and repaint
			// among them.
			broadcast("OnGUI");
			clicked = 0;
			down.Clear();
			foreach(KeyCode key in held.Keys.ToList()) held[key]--;
			end();
		}

		static void end() {
			foreach(var d in destroys.Where(d => d.at <= time + 1e-9).ToList()) {
				destroys.Remove(d);
				if(d.obj is GameObject g) scene.Remove(g);
				else if(d.obj is Component c) c.gameObject.components.Remove(c);
			}
			foreach(Action a in atEnd.ToList()) {
				atEnd.Remove(a);
				a();
			}
			if(pending == null) return;
			string name = pending;
			pending = null;
			Action build = levels.FirstOrDefault(l => l.name == name).build;
			if(build == null) {
				Debug.Log("Level '" + name + "' is not in the list of levels.");
				return;
			}
			scene.Clear();
			destroys.Clear();
			touching.Clear();
			Application.loadedLevelName = name;
			build();
			foreach(GameObject g in scene.ToList()) g.awake();
		}

		static void physics() {
			foreach(NavMeshAgent agent in all<NavMeshAgent>()) agent.step();
			List<Collider> colliders = all<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; i++) {
				for(int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius) continue;
					// Only OnTriggerEnter and OnCollisionStay are sent; Unity also sends the
					// matching Exit messages, OnTriggerStay and OnCollisionEnter.
					if(a.isTrigger || b.isTrigger) {
						now.Add((a, b));
						if(touching.Contains((a, b))) continue;
						a.gameObject.message("OnTriggerEnter", b);
						b.gameObject.message("OnTriggerEnter", a);
					} else {
						a.gameObject.message("OnCollisionStay", new Collision { transform = b.transform });
						b.gameObject.message("OnCollisionStay", new Collision { transform = a.transform });
					}
				}
			}
			touching = now;
		}

		internal static List<T> all<T>() => scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToList();

		static void broadcast(string methodName) {
			foreach(GameObject g in scene.ToList()) g.message(methodName);
		}

		internal static void draw(string text) => screen.Add(text);

		// Calls a script's method by name, private ones too; an exception is logged and the frame goes on.
		internal static bool call(Component c, string methodName, object value) {
			if(!methods.TryGetValue((c.GetType(), methodName), out MethodInfo m)) {
				methods[(c.GetType(), methodName)] = m = c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			}
			if(m == null) return false;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch(TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
			return true;
		}
	}
}
