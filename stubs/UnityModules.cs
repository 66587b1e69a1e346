// Stand-in for the Unity engine's physics 2D, renderers, sound, GL, saved prefs, Social, UI,
// analytics and Unity Ads modules. Nothing is drawn or heard; what the game sets is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;

		public Vector2 position {
			get => transform.position;
			set => transform.position = value;
		}

		public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);
	}

	public static class Physics2D
	{
		static HashSet<(int, int)> ignored = new HashSet<(int, int)> ();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)> ();

		public static void IgnoreLayerCollision (int layer1, int layer2)
		{
			ignored.Add ((layer1, layer2));
			ignored.Add ((layer2, layer1));
		}

		// Moves each body by its velocity, then sends OnTriggerEnter2D to both objects of each pair
		// of boxes that starts to overlap.
		internal static void Step ()
		{
			List<GameObject> active = Engine.objects.Where (o => o.activeInHierarchy).ToList ();
			List<Rigidbody2D> bodies = active.SelectMany (o => o.GetComponents<Rigidbody2D> ()).ToList ();
			bodies.ForEach (body => body.position += body.velocity * Time.deltaTime);
			var moving = new HashSet<GameObject> (bodies.Select (body => body.gameObject));
			List<BoxCollider2D> boxes = active.SelectMany (o => o.GetComponents<BoxCollider2D> ()).Where (b => b.enabled).ToList ();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)> ();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider2D a = boxes[i], b = boxes[j];
					// Boxes stay axis-aligned and ignore the transform's rotation, unlike Unity,
					// whose BoxCollider2D turns with its object.
					Vector2 d = a.transform.position - b.transform.position, reach = (a.size + b.size) / 2;
					if ((moving.Contains (a.gameObject) || moving.Contains (b.gameObject)) && !ignored.Contains ((a.gameObject.layer, b.gameObject.layer))
						&& Math.Abs (d.x) < reach.x && Math.Abs (d.y) < reach.y)
						now.Add ((a, b));
				}
			// Every overlap sends OnTriggerEnter2D, whether or not either box is a trigger, where
			// Unity sends it only when one collider is a trigger.
			foreach (var (a, b) in now.Except (touching).SelectMany (p => new[] { p, (p.Item2, p.Item1) }))
				foreach (MonoBehaviour s in a.gameObject.GetComponents<MonoBehaviour> ())
					Engine.Send (s, "OnTriggerEnter2D", b);
			touching = now;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];

		public int positionCount {
			get => positions.Length;
			set => Array.Resize (ref positions, value);
		}

		public void SetPosition (int index, Vector3 position) => positions[index] = position;
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		public bool isPlaying;

		/// <summary>
		/// isPlaying never goes back to false here, unlike Unity, where it clears when the clip
		/// ends.
		/// </summary>
		public void Play () => isPlaying = true;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, where Unity gives null for a shader it can't find.
		/// </summary>
		public static Shader Find (string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Material (Shader shader)
		{
		}

		public void SetInt (string name, int value)
		{
		}

		public bool SetPass (int pass) => true;
	}

	// Immediate-mode drawing: keeps the vertices drawn in the last frame with their colours.
	public static class GL
	{
		public const int TRIANGLES = 4;
		public static readonly List<(Vector3 vertex, Color color)> vertices = new List<(Vector3, Color)> ();
		static Color color;

		public static void PushMatrix () { }
		public static void PopMatrix () { }
		public static void LoadOrtho () { }
		public static void Begin (int mode) { }
		public static void End () { }
		public static void Color (Color c) => color = c;
		public static void Vertex3 (float x, float y, float z) => vertices.Add ((new Vector3 (x, y, z), color));
	}

	// Kept in a plain file, a key=value line each, whose path the host sets.
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, int> values = new Dictionary<string, int> ();

		public static string path {
			get => file;
			set {
				file = value;
				values = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1])) : new Dictionary<string, int> ();
			}
		}

		public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out int v) ? v : defaultValue;

		/// <summary>
		/// Only ints are kept, and every SetInt rewrites the file at once, where Unity writes its
		/// prefs on Save or on quit.
		/// </summary>
		public static void SetInt (string key, int value)
		{
			values[key] = value;
			if (file != null)
				File.WriteAllLines (file, values.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		public static void OpenURL (string url) => Console.WriteLine ("Opened " + url);
	}

	public class Animator : Behaviour
	{
		public string trigger;
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetTrigger (string name) => trigger = name;
		public void SetBool (string name, bool value) => bools[name] = value;
		public bool GetBool (string name) => bools.TryGetValue (name, out bool v) && v;
	}

	// Hands each call on to the active platform.
	public static class Social
	{
		public static ISocialPlatform Active;
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore (long score, string board, Action<bool> callback) => Active.ReportScore (score, board, callback);
		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) => Active.ReportProgress (achievementID, progress, callback);
		public static void ShowAchievementsUI () => Active.ShowAchievementsUI ();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI ();
	}
}

namespace UnityEngine.Rendering
{
	public enum CompareFunction { Always = 8 }
	public enum CullMode { Off }
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Color color = Color.white;
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData) => Console.WriteLine ("Analytics " + customEventName + ": " + string.Join (", ", eventData.Select (p => p.Key + "=" + p.Value)));
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// Fills by default and the viewer watches to the end; a test may set either.
	public static class Advertisement
	{
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady () => ready;

		public static void Show (string placementId, ShowOptions showOptions)
		{
			Console.WriteLine ("Unity Ads " + placementId + ": " + result);
			// The result comes back at once inside Show, where Unity calls it after the ad has
			// finished.
			showOptions.resultCallback (result);
		}
	}
}
