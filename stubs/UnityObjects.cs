// Stand-in for the Unity engine's objects and the frame loop it runs (no renderer): Object,
// GameObject, components, MonoBehaviour's messages, timers and coroutines, prefabs and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		public HideFlags hideFlags;
		internal bool destroyed;

		// A destroyed object equals null and is false, as scripts rely on.
		static bool Dead (Object o) => o is null || o.destroyed;
		public static bool operator == (Object a, Object b) => ReferenceEquals (a, b) || Dead (a) && Dead (b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !Dead (o);
		public override bool Equals (object o) => ReferenceEquals (this, o);
		public override int GetHashCode () => base.GetHashCode ();

		public static GameObject Instantiate (GameObject original) => Instantiate (original, original.transform.position, original.transform.rotation);

		// Copies the object with its children, components and field values into the scene.
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = original.Copy (null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Enter (copy);
			return copy;
		}

		// Takes effect at the end of the frame, or t seconds of game time later.
		public static void Destroy (Object obj, float t = 0) => Engine.destroys.Add ((obj, Time.time + t));
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public Transform transform { get; private set; }
		List<Component> components = new List<Component> ();

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform> ();
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) => activeSelf = value;

		public Component AddComponent (Type componentType)
		{
			Component c = (Component)Activator.CreateInstance (componentType);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();
		// The object's own components first, then its children's.
		public T[] GetComponentsInChildren<T> () => GetComponents<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();
		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();

		internal GameObject Copy (Transform parent)
		{
			GameObject copy = (GameObject)MemberwiseClone ();
			copy.components = components.Select (c => c.Copy (copy)).ToList ();
			copy.transform = (Transform)copy.components[0];
			copy.transform.parent = parent;
			copy.transform.children = transform.children.Select (c => c.gameObject.Copy (copy.transform).transform).ToList ();
			return copy;
		}

		internal void Kill ()
		{
			foreach (Transform t in GetComponentsInChildren<Transform> ()) {
				t.gameObject.destroyed = true;
				t.gameObject.components.ForEach (c => c.destroyed = true);
				Engine.objects.Remove (t.gameObject);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T[] GetComponentsInChildren<T> () => gameObject.GetComponentsInChildren<T> ();

		internal Component Copy (GameObject owner)
		{
			Component c = (Component)MemberwiseClone ();
			c.gameObject = owner;
			foreach (FieldInfo f in GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue (c) is Array a)
					f.SetValue (c, a.Clone ());
			return c;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Transform parent { get; internal set; }
		internal List<Transform> children = new List<Transform> ();

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Euler (0, 0, -parent.rotation.angle) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Euler (0, 0, value.angle - parent.rotation.angle);
		}

		public Vector3 up => rotation * new Vector3 (0, 1, 0);
		public Vector3 right => rotation * Vector3.right;

		public void SetParent (Transform p)
		{
			parent = p;
			p.children.Add (this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke (string methodName, float time) => InvokeRepeating (methodName, time, 0);
		public void InvokeRepeating (string methodName, float time, float repeatRate) => Engine.timers.Add ((this, methodName, Time.time + time, repeatRate));

		// Runs to its first yield now, then a step each frame: after null at once, after an
		// AsyncOperation once it is done.
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				Engine.routines.Add ((this, routine));
		}
	}

	public class AsyncOperation
	{
		public bool isDone;
		internal int scene;
	}

	/// <summary>
	/// The host's side of the engine: runs the frame loop that Unity runs, 0.02 s of game time
	/// (times Time.timeScale) a frame, and holds the scene's objects.
	/// </summary>
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject> ();
		internal static List<(Object obj, float due)> destroys = new List<(Object, float)> ();
		internal static List<(MonoBehaviour owner, string method, float due, float rate)> timers = new List<(MonoBehaviour, string, float, float)> ();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)> ();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();

		// Puts the objects and their children into the scene, then wakes them.
		internal static void Enter (params GameObject[] roots)
		{
			GameObject[] all = roots.SelectMany (r => r.GetComponentsInChildren<Transform> ()).Select (t => t.gameObject).ToArray ();
			objects.AddRange (all);
			foreach (GameObject o in all)
				foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour> ())
					Send (b, "Awake");
		}

		// Calls the named method, public or not, declared on the script's class or inherited
		// (the most derived wins); an exception is logged and the game goes on, as in Unity.
		internal static void Send (Component c, string name, params object[] args)
		{
			if (!messages.TryGetValue ((c.GetType (), name), out MethodInfo m)) {
				for (Type t = c.GetType (); m == null && t != null; t = t.BaseType)
					m = t.GetMethod (name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(c.GetType (), name)] = m;
			}
			try {
				m?.Invoke (c, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (name + " on " + c.gameObject.name + ": " + e.InnerException);
			}
		}

		static List<MonoBehaviour> Scripts (bool started) => objects.Where (o => o.activeInHierarchy).SelectMany (o => o.GetComponents<MonoBehaviour> ()).Where (b => b.enabled && b.started == started).ToList ();

		public static void Frame ()
		{
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Scripts (false)) {
				b.started = true;
				Send (b, "Start");
			}
			if (Time.deltaTime > 0) {
				Scripts (true).ForEach (b => Send (b, "FixedUpdate"));
				Physics2D.Step ();
			}
			foreach (var t in timers.Where (t => t.due <= Time.time).ToList ()) {
				timers.Remove (t);
				if (t.owner.destroyed)
					continue;
				if (t.rate > 0)
					timers.Add ((t.owner, t.method, t.due + t.rate, t.rate));
				Send (t.owner, t.method);
			}
			Scripts (true).ForEach (b => Send (b, "Update"));
			foreach (var r in routines.ToList ())
				if (r.owner.destroyed || !(r.routine.Current is AsyncOperation op && !op.isDone) && !r.routine.MoveNext ())
					routines.Remove (r);
			GL.vertices.Clear ();
			Scripts (true).ForEach (b => Send (b, "OnPostRender"));
			foreach (var d in destroys.Where (d => d.due <= Time.time).ToList ()) {
				destroys.Remove (d);
				((GameObject)d.obj).Kill ();
			}
			AsyncOperation load = SceneManagement.SceneManager.loading;
			if (load != null) {
				SceneManagement.SceneManager.loading = null;
				objects.ToList ().ForEach (o => o.Kill ());
				Enter (SceneManagement.SceneManager.scenes[load.scene] ());
				load.isDone = true;
			}
		}

		// Runs frames for the given seconds at the normal time scale.
		public static void Run (float seconds)
		{
			for (int i = (int)Math.Round (seconds / 0.02f); i > 0; i--)
				Frame ();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The host registers a builder for each scene index; it returns the scene's root objects.
		public static readonly Dictionary<int, Func<GameObject[]>> scenes = new Dictionary<int, Func<GameObject[]>> ();
		internal static AsyncOperation loading;

		// At the end of the frame every object of the scene is replaced by the built ones.
		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex) => loading = new AsyncOperation { scene = sceneBuildIndex };
	}
}
