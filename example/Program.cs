// The game's start: does Unity's part on the stand-ins in stubs/ (the scenes are in Scenes),
// turns typed lines into waits, joystick moves and button presses, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
	public static void Main ()
	{
		PlayerPrefs.path = "PlayerPrefs.txt";
		Scenes.Start ();
		Print ();
		for (string line; (line = Console.ReadLine ()) != null;) {
			try {
				Command (line.Split (' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (TargetInvocationException e) {
				Console.WriteLine (line + ": " + e.InnerException.Message);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException) {
				Console.WriteLine ("Bad argument: " + line);
			}
			Print ();
		}
	}

	// wait S: S seconds of game time; axis H V: the joystick; any other word: a public method of
	// a script in the scene, pressed as a button, with one argument where it takes one.
	static void Command (string[] words)
	{
		if (words.Length == 0)
			return;
		if (words[0] == "wait") {
			Engine.Run (float.Parse (words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (words[0] == "axis") {
			CrossPlatformInputManager.axes["Horizontal"] = float.Parse (words[1], CultureInfo.InvariantCulture);
			CrossPlatformInputManager.axes["Vertical"] = float.Parse (words[2], CultureInfo.InvariantCulture);
			return;
		}
		var button = Scenes.All<MonoBehaviour> ().Select (s => (script: s, method: s.GetType ().GetMethod (words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
			.FirstOrDefault (b => b.method != null && b.method.GetParameters ().Length <= 1);
		if (button.method == null) {
			Console.WriteLine ("Unknown command: " + words[0]);
			return;
		}
		ParameterInfo[] parameters = button.method.GetParameters ();
		object[] args = parameters.Select (p => Convert.ChangeType (string.Join (" ", words.Skip (1)), p.ParameterType, CultureInfo.InvariantCulture)).ToArray ();
		button.method.Invoke (button.script, args);
		Engine.Frame ();
	}

	static void Print ()
	{
		GameManager gm = Scenes.All<GameManager> ().FirstOrDefault ();
		if (gm == null) {
			Console.WriteLine ("Loading...");
			return;
		}
		Console.WriteLine (string.Join (" | ", Scenes.All<Text> ().Where (t => t.text != "").Select (t => t.gameObject.name + ": " + t.text.Trim ())));
		Console.WriteLine (string.Join (" | ", Scenes.All<Animator> ().Select (a => a.gameObject.name + ": " + (a.trigger ?? "-"))) + " | Loaded: " + gm.RewardingButton.GetBool ("Loaded"));
		Console.WriteLine (string.Join (" | ", new[] { gm.PlayButton, gm.Stats, gm.PausePanel }.Select (o => o.name + (o.activeSelf ? ": shown" : ": hidden")))
			+ " | Audio: " + (gm.ToggleAudioImage.color.Equals (Color.white) ? "on" : "off"));
		GameObject player = PlaneController.player;
		Console.WriteLine ((player ? "Player at " + (Vector2)player.transform.position + " heading " + ((player.transform.rotation.angle % 360 + 360) % 360).ToString ("0") : "No player")
			+ " | Enemies: " + GameObject.FindGameObjectsWithTag ("Enemy").Length + " | Power-ups: " + GameObject.FindGameObjectsWithTag ("PowerUps").Length + " | Arrows: " + GL.vertices.Count / 3);
	}
}
