// Stand-in for the Unity engine (namespace UnityEngine), which these machines don't have: a headless,
// deterministic scene graph, frame loop, coroutines, game time, player prefs and the value types
// and state holders that the game's scripts use. Nothing is drawn. Written from what the scripts
// call, plus the Engine class through which a host builds scenes and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: prefabs, frames, messages to every script.</summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		internal static bool inFrame, building;
		internal static long frame;

		/// <summary>An object outside every scene: never updated, found or awoken; Instantiate copies it.</summary>
		public static GameObject CreatePrefab(string name)
		{
			var prefab = new GameObject(name);
			prefab.prefab = true;
			return prefab;
		}

		/// <summary>The live root objects, in creation order.</summary>
		public static IEnumerable<GameObject> Roots
		{
			get { return objects.Where(o => o.transform.parent == null && !o.prefab).ToList(); }
		}

		/// <summary>Sends a message to every script of every live object (OnApplicationPause, OnApplicationQuit).</summary>
		public static void Broadcast(string method, object value = null)
		{
			foreach (var obj in objects.Where(o => !o.IsPrefab).ToList())
				obj.SendMessage(method, value);
		}

		/// <summary>Destroys every object, kept ones too, and resets time and input (a fresh start for tests).</summary>
		public static void Reset()
		{
			foreach (var obj in objects.ToList()) Forget(obj);
			routines.Clear();
			doomed.Clear();
			inFrame = building = false;
			Time.timeScale = 1f;
			Time.clock = 0;
			Input.mousePosition = Vector3.zero;
			Input.held = Input.wasHeld = false;
			SceneManager.active = string.Empty;
			SceneManager.pending = null;
		}

		/// <summary>One frame of 1/30 s of game time: Start, FixedUpdate, Update, coroutines, then destroys and a scene load.</summary>
		public static void Step()
		{
			inFrame = true;
			frame++;
			// Game time advances by a fixed 1/30 s times timeScale on each step, whereas Unity
			// measures the real time each frame took.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.clock += Time.deltaTime;
			var scripts = objects.Where(o => !o.IsPrefab && o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var script in scripts)
				if (Runs(script) && !script.started)
				{
					script.started = true;
					Invoke(script, "Start");
				}
			foreach (var script in scripts)
				if (Runs(script) && script.started) Invoke(script, "FixedUpdate");
			foreach (var script in scripts)
				if (Runs(script) && script.started) Invoke(script, "Update");
			foreach (var routine in routines.ToList())
			{
				// Only a destroyed owner ends a coroutine here, while Unity also stops an object's
				// coroutines when the object is deactivated.
				if (routine.owner.gameObject == null || routine.owner.gameObject.destroyed) routine.done = true;
				else if (routine.Ready) routine.Advance();
			}
			routines.RemoveAll(r => r.done);
			foreach (var obj in doomed.ToList()) DestroyNow(obj);
			doomed.Clear();
			Input.wasHeld = Input.held;
			inFrame = false;
			if (SceneManager.pending != null)
			{
				string scene = SceneManager.pending;
				SceneManager.pending = null;
				SceneManager.Load(scene);
			}
		}

		static bool Runs(MonoBehaviour script)
		{
			return script.enabled && script.gameObject != null && !script.gameObject.destroyed && script.gameObject.activeInHierarchy;
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static object Invoke(Component target, string method, object value = null)
		{
			var key = (target.GetType(), method, value != null);
			if (!methods.TryGetValue(key, out MethodInfo info))
				for (Type type = target.GetType(); type != null && info == null; type = type.BaseType)
					methods[key] = info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == method && m.GetParameters().Length <= 1)
						.OrderByDescending(m => m.GetParameters().Length == (value == null ? 0 : 1)).FirstOrDefault();
			if (info == null) return null;
			try
			{
				object result = info.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine && target is MonoBehaviour script) script.StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(target.GetType().Name + "." + method + ": " + e.InnerException);
				return null;
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner, routine = routine };
			coroutine.Advance();
			if (!coroutine.done) routines.Add(coroutine);
			return coroutine;
		}

		internal static void Awaken(GameObject obj)
		{
			if (building || obj.IsPrefab || !obj.activeInHierarchy) return;
			foreach (var script in obj.components.OfType<MonoBehaviour>().ToList())
				if (!script.awoken)
				{
					script.awoken = true;
					// No OnEnable follows Awake here, and OnDisable and OnDestroy are never sent,
					// while Unity sends all three.
					Invoke(script, "Awake");
				}
			foreach (Transform child in obj.transform) Awaken(child.gameObject);
		}

		internal static void AwakenAll()
		{
			foreach (var obj in Roots) Awaken(obj);
		}

		internal static void Destroy(Object target)
		{
			if (target == null) return;
			if (inFrame) doomed.Add(target);
			else DestroyNow(target);
		}

		static void DestroyNow(Object target)
		{
			if (target is Component component)
			{
				component.gameObject?.components.Remove(component);
				return;
			}
			var obj = target as GameObject;
			if (obj == null || obj.destroyed) return;
			obj.transform.parent = null;
			Forget(obj);
		}

		internal static void Forget(GameObject obj)
		{
			foreach (Transform child in obj.transform) Forget(child.gameObject);
			obj.destroyed = true;
			objects.Remove(obj);
		}

		/// <summary>Copies an object with its children and components; references into the original point to the copy.</summary>
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			var copy = CopyTree(original, null, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Awaken(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(original.name);
			copy.active = original.active;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (var component in original.components)
				if (!(component is Transform))
				{
					var twin = (Component)Activator.CreateInstance(component.GetType(), true);
					twin.gameObject = copy;
					copy.components.Add(twin);
					map[component] = twin;
				}
			foreach (Transform child in original.transform) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType || field.IsPublic)
						field.SetValue(to, Repoint(field.GetValue(from), map));
			if (from is Behaviour behaviour) ((Behaviour)to).enabled = behaviour.enabled;
		}

		static object Repoint(object value, Dictionary<object, object> map)
		{
			if (value != null && map.TryGetValue(value, out object twin)) return twin;
			if (value is Array array && !array.GetType().GetElementType().IsValueType)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Repoint(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Repoint(item, map));
				return copy;
			}
			return value;
		}
	}

	public class Object
	{
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var obj = original as GameObject ?? ((Component)original).gameObject;
			// Returns the copied GameObject even when a component is passed, while Unity returns
			// the copy's matching component.
			return Engine.Clone(obj, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var obj = target as GameObject ?? ((Component)target).gameObject;
			obj.kept = true;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, prefab, kept, destroyed;

		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			// Every object gets a RectTransform, where Unity gives a plain Transform to objects
			// that are not UI.
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		internal bool IsPrefab { get { return transform.parent == null ? prefab : transform.parent.gameObject.IsPrefab; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			if (value) Engine.Awaken(this);
		}

		/// <summary>An engine component the object lacks is added, as a scene would have had it; a script's is not.</summary>
		public T GetComponent<T>() where T : Component
		{
			var found = components.OfType<T>().FirstOrDefault();
			// Unity returns null for a missing component instead of adding one.
			if (found == null && typeof(T).Assembly == typeof(Engine).Assembly && !typeof(T).IsAbstract) found = AddComponent<T>();
			return found;
		}

		/// <summary>The components the object has; none is added.</summary>
		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			Engine.Awaken(this);
			return component;
		}

		/// <summary>Calls the named method, private ones too, on every script of the object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A message that no script handles is silently dropped, while Unity's default
			// SendMessage logs an error when nothing receives it.
			foreach (var script in components.OfType<MonoBehaviour>().ToList()) Engine.Invoke(script, methodName, value);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && !o.IsPrefab && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.Start(this, routine);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		long resumeFrame;
		double resumeTime;
		Coroutine awaited;

		internal bool Ready
		{
			get { return Engine.frame > resumeFrame && Time.clock + 1e-6 >= resumeTime && (awaited == null || awaited.done); }
		}

		internal void Advance()
		{
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(owner.GetType().Name + " coroutine: " + e);
				done = true;
				return;
			}
			resumeFrame = Engine.frame;
			resumeTime = 0;
			awaited = null;
			// Any other yielded value, null and WaitForEndOfFrame included, resumes on the next
			// Step; Unity resumes WaitForEndOfFrame at the end of the same frame.
			object wait = routine.Current;
			if (wait is WaitForSeconds seconds) resumeTime = Time.clock + seconds.seconds;
			else if (wait is Coroutine coroutine) awaited = coroutine;
			else if (wait is IEnumerator nested) awaited = owner.StartCoroutine(nested);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame { }

	public static class Time
	{
		internal static double clock;

		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		public static float time { get { return (float)clock; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>Kept in a file under Application.persistentDataPath, so a second run remembers them.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Each SetInt rewrites the file at once; Unity keeps prefs in memory until
			// PlayerPrefs.Save or quit, and does not keep them under persistentDataPath.
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>Set by the host (each test gets its own folder).</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");

		/// <summary>
		/// Always reports a local-network connection, where Unity reports the device's actual
		/// state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void OpenURL(string url)
		{
			// Only prints the address, where Unity opens it.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static bool operator ==(Vector3 a, Vector3 b)
		{
			var d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && this == v; }

		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return a + (b - a) * t;
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Rotation about z, then x, then y, in degrees.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			double r = Math.PI / 360;
			double cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			double flat = Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
			return Euler((float)(-Math.Atan2(forward.y, flat) * 180 / Math.PI), (float)(Math.Atan2(forward.x, forward.z) * 180 / Math.PI), 0);
		}
	}

	public static class Mathf
	{
		public static float Round(float f) { return (float)Math.Round(f); }

		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		static System.Random source = new System.Random();

		/// <summary>
		/// System.Random draws the numbers, so a seed gives a different sequence than the same seed
		/// gives in Unity.
		/// </summary>
		public static void InitState(int seed) { source = new System.Random(seed); }

		/// <summary>Upper bound excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color32(Color c)
		{
			// Unity clamps each channel to 0..1 before scaling, while this cast has no clamp.
			return new Color32((byte)Math.Round(c.r * 255), (byte)Math.Round(c.g * 255), (byte)Math.Round(c.b * 255), (byte)Math.Round(c.a * 255));
		}

		/// <summary>
		/// Unity prints the four float channels, while this prints the 0 to 255 bytes of the
		/// Color32 form.
		/// </summary>
		public override string ToString() { return ((Color32)this).ToString(); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	/// <summary>A node of the scene graph. A child asked for by an index it lacks is grown empty, as the scene would have had it.</summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }

		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Vector3 position
		{
			// World position is only the sum of local positions, and rotation is stored as is;
			// Unity applies the parent's rotation and scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var keep = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = keep;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// Unity throws for an index past the last child.
			while (children.Count <= index)
			{
				var grown = new GameObject(children.Count.ToString());
				grown.transform.parent = this;
				grown.transform.localPosition = Vector3.zero;
			}
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class RectTransform : Transform { }

	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored, so AddComponent does not add it as Unity does.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public class Sprite : Object { }

	public class Texture2D : Object { }

	public class Font : Object { }

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader { get; set; }
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = new Color(1, 1, 1);

		public Sprite sprite { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;

		public Color color { get; set; } = new Color(1, 1, 1);

		public int fontSize { get; set; }
	}

	public class Canvas : Behaviour { }

	/// <summary>Remembers the clip last played and whether it plays.</summary>
	public class Animation : Behaviour
	{
		public string clip { get; private set; }

		public bool isPlaying { get; private set; }

		public void Play(string name = null)
		{
			clip = name ?? clip ?? "default";
			isPlaying = true;
		}

		public void Stop(string name = null)
		{
			if (name == null || name == clip) isPlaying = false;
		}
	}

	public class Animator : Behaviour
	{
		public string state { get; private set; }

		public float speed { get; set; } = 1f;

		public bool playback { get; private set; }

		public void Play(string stateName) { state = stateName; }

		public void StartPlayback() { playback = true; }

		public void StopPlayback() { playback = false; }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public static class WWW
	{
		/// <summary>Spaces become "+", as the engine's escaping does.</summary>
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	/// <summary>The pointer, set by the host.</summary>
	public static class Input
	{
		internal static bool wasHeld;

		public static bool held { get; set; }

		public static Vector3 mousePosition { get; set; }

		/// <summary>
		/// The button number is ignored: every button reads as the one held pointer.
		/// </summary>
		public static bool GetMouseButton(int button) { return held; }

		public static bool GetMouseButtonUp(int button) { return !held && wasHeld; }
	}

	/// <summary>A top-down camera: screen point (x, y) looks straight down at world (x, z).</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			// Unity's main camera is the first enabled one tagged MainCamera, while here it is the
			// first camera on any active object, enabled or not, with no tag check.
			get { return Engine.objects.Where(o => !o.IsPrefab && o.activeInHierarchy).SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault(); }
		}

		public Ray ScreenPointToRay(Vector3 point) { return new Ray(new Vector3(point.x, 100, point.y), new Vector3(0, -1, 0)); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider { }

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform { get { return collider?.transform; } }
	}

	public static class Physics
	{
		/// <summary>Hits the highest live collider whose 1 x 1 square around its position holds the ray's point.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit
			{
				collider = Engine.objects.Where(o => !o.IsPrefab && o.activeInHierarchy)
					.SelectMany(o => o.components.OfType<BoxCollider>())
					.Where(c => Math.Abs(c.transform.position.x - ray.origin.x) <= 0.5f && Math.Abs(c.transform.position.z - ray.origin.z) <= 0.5f)
					.OrderByDescending(c => c.transform.position.y).FirstOrDefault()
			};
			return hit.collider != null;
		}
	}
}
