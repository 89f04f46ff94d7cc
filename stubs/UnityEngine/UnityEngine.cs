// A plain stand-in for the Unity engine (its 4.x API), not the engine itself: it draws nothing and
// plays no sound. It holds only the members that the game's scripts, its tests and its example call,
// and the part of the engine they rely on: a scene (Scene), a frame step (Scene.Step) that sends
// Start, Update, FixedUpdate and OnTriggerEnter, box colliders and ray casts, and Resources serving
// the assets that whoever plays the engine added to it.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0) return target;
			return current + d * (maxDistanceDelta / m);
		}
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4 {
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public static class Mathf {
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public class Object {
		public string name;

		public override string ToString() { return name; }

		// Given a component, clones its object and returns the clone's component.
		public static Object Instantiate(Object original) {
			Component c = original as Component;
			if (c == null) return Clone((GameObject)original);
			return Clone(c.gameObject).components[c.gameObject.components.IndexOf(c)];
		}

		static GameObject Clone(GameObject original) {
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.tag = original.tag;
			copy.components.Clear();
			foreach (Component c in original.components) {
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.children = new List<Transform>();
			copy.transform.parentTransform = null;
			foreach (Transform child in original.transform.children)
				Clone(child.gameObject).transform.parent = copy.transform;
			return copy;
		}

		/// <summary>
		/// Takes effect at once, unlike Unity, which destroys the object or component only at the
		/// end of the current frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Component c = obj as Component;
			if (c != null) c.gameObject.components.Remove(c);
			else Scene.Remove((GameObject)obj);
		}

		public static void DestroyImmediate(Object obj) { Destroy(obj); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;
		public List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// Goes by the type's name, the game's own types included.
		public Component AddComponent(string className) {
			return AddComponent(AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(className) ?? a.GetType("UnityEngine." + className))
				.First(t => t != null && t.IsSubclassOf(typeof(Component))));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name) { return Scene.objects.Find(g => g.active && g.name == name); }

		/// <summary>
		/// A tag that nothing carries gives an empty array here whether or not it is defined; Unity
		/// throws for a tag missing from its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene.objects.Where(g => g.active && g.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
	}

	public class MonoBehaviour : Component { }

	public class GUIText : Component { }

	// Keeps world positions: a child keeps its place when parented, then moves with its parent.
	public class Transform : Component {
		Vector3 worldPosition;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		/// <summary>
		/// Serves as the world size: a parent's scale does not multiply into its children here,
		/// unlike Unity.
		/// </summary>
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position {
			get { return worldPosition; }
			set {
				foreach (Transform child in children) child.position += value - worldPosition;
				worldPosition = value;
			}
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		/// <summary>
		/// Only adds to stored Euler angles, which can run past 360 here, while Unity's eulerAngles
		/// come back within 0 to 360.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) { eulerAngles += new Vector3(xAngle, yAngle, zAngle); }
	}

	public enum ForceMode { VelocityChange }

	/// <summary>
	/// No gravity, mass or drag: velocity changes only through AddForce or assignment, unlike a
	/// Unity Rigidbody, which falls under gravity by default.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
	}

	// The box of its object's position and localScale.
	public class Collider : Component {
		public bool isTrigger;
		/// <summary>
		/// Ignores rotation and has no size or center of its own, unlike Unity's BoxCollider, whose
		/// box follows both.
		/// </summary>
		internal bool Holds(Vector3 point) {
			for (int k = 0; k < 3; k++)
				if (Math.Abs(point[k] - transform.position[k]) > transform.localScale[k] / 2) return false;
			return true;
		}
	}

	public class BoxCollider : Collider { }

	public class Renderer : Component {
		public Material material;
		public Bounds bounds;
	}

	public class Material : Object {
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; }
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Takes the size from a PNG's header; false for anything else.
		public bool LoadImage(byte[] data) {
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	// Serves what whoever plays the engine added, as Unity serves what its project holds.
	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// An object added here is an asset and leaves the scene.
		public static void Add(string path, Object asset) {
			assets[path] = asset;
			if (asset is GameObject) Scene.Remove((GameObject)asset);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type) {
			Object asset;
			return assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset) ? asset : null;
		}

		public static Object LoadAssetAtPath(string assetPath, Type type) { return Load(assetPath, type); }
	}

	public static class Physics {
		// Skips a box that holds the origin, faces included, as Unity does.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			Vector3 d = direction * (1 / direction.magnitude);
			foreach (Collider c in Scene.Active<Collider>()) {
				if (c.Holds(origin)) continue;
				float near = 0, far = maxDistance;
				for (int k = 0; k < 3; k++) {
					float low = c.transform.position[k] - c.transform.localScale[k] / 2, high = low + c.transform.localScale[k];
					if (d[k] == 0) {
						if (origin[k] < low || origin[k] > high) far = -1;
						continue;
					}
					float t1 = (low - origin[k]) / d[k], t2 = (high - origin[k]) / d[k];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) return true;
			}
			return false;
		}
	}

	// The engine's scene and frame step, for whoever plays the engine.
	public static class Scene {
		public static List<GameObject> objects = new List<GameObject>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		public static void Clear() {
			objects.Clear();
			started.Clear();
			touching.Clear();
			Resources.assets.Clear();
		}

		internal static void Remove(GameObject g) {
			objects.Remove(g);
			foreach (Transform child in g.transform.children) Remove(child.gameObject);
		}

		internal static List<T> Active<T>() where T : Component {
			return objects.Where(g => g.active).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		static bool Live(Component c) {
			return c.gameObject.active && c.gameObject.components.Contains(c) && objects.Contains(c.gameObject);
		}

		static void Send(MonoBehaviour b, string message, params object[] args) {
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(b, args);
		}

		static void Trigger(Collider c, Collider other) {
			foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnTriggerEnter", other);
		}

		// Start once, then Update and FixedUpdate on each behaviour of the active objects; moves each
		// Rigidbody by its velocity; OnTriggerEnter to both objects when two colliders, one of them
		// a trigger, begin to overlap.
		public static void Step(float deltaTime) {
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
			// Update runs before FixedUpdate, each once per step, while Unity runs FixedUpdate
			// ahead of Update on its own fixed timestep, zero or more times per frame.
			foreach (string message in new[] { "Start", "Update", "FixedUpdate" })
				foreach (MonoBehaviour b in behaviours)
					if (Live(b) && (message != "Start" || started.Add(b))) Send(b, message);
			foreach (Rigidbody r in Active<Rigidbody>()) r.transform.position += r.velocity * deltaTime;
			List<Collider> colliders = Active<Collider>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					// Unlike Unity, neither object needs a Rigidbody for a trigger to fire.
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					if (!Overlap(a, b) || !Live(a) || !Live(b)) touching.Remove(pair);
					else if (touching.Add(pair)) {
						Trigger(a, b);
						Trigger(b, a);
					}
				}
			}
		}

		static bool Overlap(Collider a, Collider b) {
			for (int k = 0; k < 3; k++)
				if (Math.Abs(a.transform.position[k] - b.transform.position[k]) * 2 >= a.transform.localScale[k] + b.transform.localScale[k]) return false;
			return true;
		}
	}
}
