// Unity's part of the game's start: the two scenes the scripts expect, with their objects,
// prefabs and inspector values, built on the stand-ins in stubs/.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	const int PlayerLayer = 8, PlayerBulletLayer = 9, EnemyLayer = 10, EnemyBulletLayer = 11;

	/// <summary>
	/// Collects matching components from every object in the scene list, including inactive objects
	/// and disabled scripts, in the order the objects were entered, so a caller taking the first
	/// match gets the earliest object's component.
	/// </summary>
	public static T[] All<T> () => Engine.objects.SelectMany (o => o.GetComponents<T> ()).ToArray ();

	// Loads scene 0, whose LoadingScreen loads the game scene, and runs frames until the game
	// scene has started.
	public static GameManager Start ()
	{
		// Registered before any frame runs, because Physics2D.Step checks these pairs on every
		// overlap.
		Physics2D.IgnoreLayerCollision (PlayerLayer, PlayerBulletLayer);
		Physics2D.IgnoreLayerCollision (EnemyLayer, EnemyBulletLayer);
		SceneManager.scenes[0] = () => new[] { Make ("LoadingScreen", typeof (LoadingScreen)) };
		SceneManager.scenes[1] = Game;
		AsyncOperation op = SceneManager.LoadSceneAsync (0);
		// The scene swap happens at the end of a frame, and only after it can the LoadingScreen
		// ask for scene 1, so this loop waits for both the finished operation and a GameManager.
		while (!op.isDone || All<GameManager> ().Length == 0)
			Engine.Frame ();
		// Entering a scene sends only Awake, so this frame is needed to give the game scene's
		// scripts their Start before the caller reads the manager.
		Engine.Frame ();
		return All<GameManager> ()[0];
	}

	/// <summary>
	/// The Transform is always the first component, added by the constructor; the rest follow in
	/// the given order, which decides what GetComponent returns first.
	/// </summary>
	static GameObject Make (string name, params Type[] components)
	{
		GameObject o = new GameObject (name);
		foreach (Type c in components)
			o.AddComponent (c);
		return o;
	}

	/// <summary>
	/// Bullets, planes, explosions and power-ups are prefabs: none is returned by Game, so they get
	/// no messages or physics until Instantiate copies them into the scene.
	/// </summary>
	static GameObject Bullet (int layer)
	{
		GameObject o = Make ("Bullet", typeof (Bullet), typeof (Rigidbody2D), typeof (TrailRenderer), typeof (AudioSource), typeof (LayerSetter));
		o.layer = layer;
		o.GetComponent<Bullet> ().Force = 12;
		o.GetComponent<Bullet> ().DestroyTime = 2;
		o.AddComponent<BoxCollider2D> ().size = new Vector2 (0.2f, 0.2f);
		return o;
	}

	static GameObject Plane<T> (string tag, int layer, float speed, float turn, float fireEvery, GameObject bullet) where T : PlaneController
	{
		GameObject o = Make (tag, typeof (T), typeof (Rigidbody2D), typeof (BoxCollider2D), typeof (SpriteRenderer));
		o.tag = tag;
		o.layer = layer;
		T plane = o.GetComponent<T> ();
		plane.SpeedPerSecond = speed;
		plane.RotationSpeedPerSecond = turn;
		plane.ShootSpeed = fireEvery;
		plane.Bullet = bullet;
		plane.ExplosionAnim = Make ("Explosion", typeof (SpriteRenderer));
		return o;
	}

	static GameObject PlayerPlane (float speed, float turn, float fireEvery)
	{
		GameObject o = Plane<PlaneController> ("Player", PlayerLayer, speed, turn, fireEvery, Bullet (PlayerBulletLayer));
		o.AddComponent<LineRenderer> ().positionCount = 10;
		// Two gun children at local x of -0.6 and 0.6; Instantiate copies children, so each
		// spawned player brings both.
		foreach (float x in new[] { -0.6f, 0.6f }) {
			GameObject gun = Make ("Gun");
			gun.transform.SetParent (o.transform);
			gun.transform.localPosition = new Vector3 (x, 0.3f, 0);
		}
		return o;
	}

	static GameObject PowerUp (string kind)
	{
		GameObject o = Make (kind, typeof (PowerUps), typeof (SpriteRenderer), typeof (BoxCollider2D), typeof (AudioSource));
		o.tag = "PowerUps";
		// The kind must be exactly the name of a public field of PowerUps, or GetField gives null
		// and SetValue throws.
		typeof (PowerUps).GetField (kind).SetValue (o.GetComponent<PowerUps> (), true);
		return o;
	}

	static GameObject[] Game ()
	{
		GameObject camera = Make ("Camera", typeof (Master), typeof (Follow));
		camera.transform.position = new Vector3 (0, 0, -10);
		Master master = camera.GetComponent<Master> ();
		master.PowerUps = new[] { "Shield", "SpeedUp", "Coin", "Heavy" }.Select (PowerUp).ToArray ();
		GameObject enemyBullet = Bullet (EnemyBulletLayer);
		// Both enemy prefabs share one bullet prefab on the enemy bullet layer.
		master.Enemy = new[] { Plane<EnemyPlaneAIv2> ("Enemy", EnemyLayer, 3, 1, 2, enemyBullet), Plane<EnemyPlaneAIv2> ("Enemy", EnemyLayer, 4, 1.5f, 1.5f, enemyBullet) };
		camera.GetComponent<Follow> ().Smoothness = 2;

		// Every panel, button, text and image the manager names is an object of that name.
		GameObject manager = Make ("GameManager", typeof (GameManager));
		GameManager gm = manager.GetComponent<GameManager> ();
		// Only public fields typed GameObject or a Component subclass are filled; other fields,
		// such as Player and UnlockGold, are set below. A component field gets a new component of
		// exactly that type on the child.
		foreach (FieldInfo f in typeof (GameManager).GetFields ().Where (f => f.FieldType == typeof (GameObject) || f.FieldType.IsSubclassOf (typeof (Component)))) {
			GameObject ui = Make (f.Name);
			ui.transform.SetParent (manager.transform);
			f.SetValue (gm, f.FieldType == typeof (GameObject) ? ui : ui.AddComponent (f.FieldType));
		}
		gm.PausePanel.SetActive (false);
		gm.Player = new[] { PlayerPlane (5, 1, 1), PlayerPlane (6, 1.5f, 0.8f), PlayerPlane (7, 2, 0.6f) };
		gm.UnlockGold = new[] { 0, 20, 50 };

		// The menu's decoy planes, where the camera slides for the chosen plane.
		GameObject[] decoys = Enumerable.Range (0, 3).Select (i => Make ("Decoy", typeof (PlaneController), typeof (SpriteRenderer))).ToArray ();
		for (int i = 0; i < 3; i++) {
			decoys[i].tag = "Decoy";
			// Decoys sit at x = 0, 10 and 20.
			decoys[i].transform.position = new Vector3 (10 * i, 0, 0);
		}
		GameObject[] clouds = Enumerable.Range (0, 4).Select (i => Make ("Cloud", typeof (AutoDecor), typeof (SpriteRenderer))).ToArray ();

		// A button's target for LoadLevel; disabled, so it loads nothing by itself.
		GameObject loader = Make ("Loader", typeof (LoadingScreen));
		// The frame loop only runs enabled scripts, so this one never gets Start or Update.
		loader.GetComponent<LoadingScreen> ().enabled = false;
		// Only these roots enter the scene; the manager's UI children come in with it.
		return new[] { camera, manager, loader }.Concat (decoys).Concat (clouds).ToArray ();
	}
}
