/*
 * Runs the game scripts under xUnit, one simulated process per test. The constructor sends console
 * output to a log and sets the ad and Play Games classes to fill, be ready and succeed. Start then
 * resets the statics, seeds the random numbers and loads scene 0 against a temp prefs file, so
 * calling it again mid-test acts as a restart that keeps saved progress. Tests press the
 * GameManager's buttons, advance time with Engine.Frame or Engine.Run, and check scene objects,
 * PlayerPrefs, reported achievements and the log text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The scripts keep the game's state in statics and the frame loop is one, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests : IDisposable
{
	/// <summary>
	/// Captures everything written to the console; the checks for analytics events, ads and Play
	/// Games reports search this text.
	/// </summary>
	readonly StringWriter log = new StringWriter ();
	/// <summary>
	/// One prefs file per test: saved values outlive Start within a test, and Dispose deletes the
	/// file so nothing leaks into the next test.
	/// </summary>
	readonly string prefs = Path.GetTempFileName ();
	GameManager gm;

	public GameTests ()
	{
		// Redirected before Start so the start-up messages, such as GameStart, are caught.
		Console.SetOut (log);
		// With these defaults every rewarded video fills and finishes, so ShowReward pays; tests
		// change them before Start or before a call.
		AdRequest.fill = Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		PlayGamesLocalUser.stats = new PlayerStats ();
		Start ();
	}

	public void Dispose () => File.Delete (prefs);

	// Starts the game as a new process would, at scene 0, keeping the saved prefs. The last scene
	// is stilled first, so the frame that unloads it draws no random numbers.
	void Start ()
	{
		Engine.objects.ForEach (o => o.SetActive (false));
		// These flags are statics, so a run ended or paused by an earlier Start would carry over
		// without this reset.
		Master.gGameOver = Master.gGamePaused = Master.gGameStart = false;
		// Pausing sets timeScale to 0, which would freeze every later frame.
		Time.timeScale = 1;
		Time.time = 0;
		CrossPlatformInputManager.axes.Clear ();
		RewardBasedVideoAd.Instance = new RewardBasedVideoAd ();
		PlayGamesPlatform.Instance = null;
		// A fixed seed on every Start makes spawn positions and kinds repeat from run to run.
		UnityEngine.Random.InitState (1);
		PlayerPrefs.path = prefs;
		// Each Start builds a new GameManager, so gm has to be taken from its result again.
		gm = Scenes.Start ();
	}

	static GameObject Player => PlaneController.player;
	static Master Master => Scenes.All<Master> ()[0];
	static GameObject[] Enemies => GameObject.FindGameObjectsWithTag ("Enemy");
	static GameObject[] PowerUps => GameObject.FindGameObjectsWithTag ("PowerUps");
	/// <summary>
	/// An achievement never reported reads as 0.
	/// </summary>
	double Achievement (string id) => PlayGamesPlatform.Instance.achievements.GetValueOrDefault (id);

	static void RunUntil (Func<bool> done)
	{
		// Stops at the first frame where done holds, or after 1000 frames; the assert below then
		// fails the test if it never held.
		for (int i = 0; i < 1000 && !done (); i++)
			Engine.Frame ();
		Assert.True (done ());
	}

	GameObject Play ()
	{
		gm.StartGame ();
		// One frame after StartGame lets the chosen plane enter the scene before
		// PlaneController.player is read.
		Engine.Frame ();
		return Player;
	}

	// A power-up of the scene's kind k, placed by its own Start, then flown into.
	GameObject Touch (int kind)
	{
		GameObject p = UnityEngine.Object.Instantiate (Master.PowerUps[kind]);
		// This frame runs the power-up's own Start, which places it; moving it onto the player
		// only afterwards keeps that placing from undoing the touch.
		Engine.Frame ();
		p.transform.position = Player.transform.position;
		Engine.Frame ();
		return p;
	}

	// An enemy bullet, from the scene's prefab, fired at the player.
	static void HitPlayer () => UnityEngine.Object.Instantiate (Master.Enemy[0].GetComponent<PlaneController> ().Bullet, Player.transform.position, Quaternion.identity);

	// Puts the first enemy in the way of the player's last bullet (player bullets are on layer 9).
	static GameObject ShootDownEnemy ()
	{
		RunUntil (() => Enemies.Length > 0);
		GameObject enemy = Enemies[0];
		Bullet bullet = Scenes.All<Bullet> ().Last (b => b.gameObject.layer == 9);
		// Half a unit ahead along the bullet's heading, so the next 0.1 s carries the bullet into
		// the enemy.
		enemy.transform.position = bullet.transform.position + bullet.transform.up * 0.5f;
		Engine.Run (0.1f);
		return enemy;
	}

	[Fact]
	public void StartUpSignsInWithEmailAndLoadsTheGameScene ()
	{
		PlayGamesLocalUser user = (PlayGamesLocalUser)Social.localUser;
		Assert.Same (PlayGamesPlatform.Instance, Social.Active);
		Assert.True (user.authenticated);
		Assert.Equal (PlayGamesLocalUser.account, user.Email);
		// Loading goes through a frame where only the LoadingScreen exists; after 0.1 s a new
		// GameManager stands in place of the old one.
		Scenes.All<LoadingScreen> ()[0].LoadLevel (0);
		Engine.Frame ();
		Assert.Empty (Scenes.All<GameManager> ());
		Assert.Single (Scenes.All<LoadingScreen> ());
		Engine.Run (0.1f);
		Assert.NotSame (gm, Scenes.All<GameManager> ().Single ());
	}

	[Fact]
	public void MenuReadsSavedStateAndSendsGameStartOnlyWithAllStats ()
	{
		// With the constructor's empty PlayerStats, the menu must not send GameStart.
		Assert.DoesNotContain ("GameStart", log.ToString ());
		PlayerPrefs.SetInt ("GOLD", 30);
		PlayerPrefs.SetInt ("PLAYER", 2);
		PlayerPrefs.SetInt ("AUDIO", 0);
		// Every stat is set, which the GameStart event checked at the end needs.
		PlayGamesLocalUser.stats = new PlayerStats { DaysSinceLastPlayed = 3, NumberOfSessions = 7, AvgSessonLength = 2.5f, ChurnProbability = 0.25f };
		Start ();
		Assert.Equal (30, Master.Gold);
		Assert.Equal ("Enter", gm.StartGamePanel.trigger);
		// A saved AUDIO of 0 means muted: red icon and volume 0.
		Assert.Equal (Color.red, gm.ToggleAudioImage.color);
		Assert.Equal (0, AudioListener.volume);
		// Plane 2 was saved as chosen but is not unlocked, so its stats show and Play is hidden.
		Assert.True (gm.Stats.activeSelf);
		Assert.False (gm.PlayButton.activeSelf);
		Assert.Equal (new[] { " + 7", " + 2", " x 50", " + 0.6" }, new[] { gm.StatsText1, gm.StatsText2, gm.StatsText3, gm.StatsText4 }.Select (t => t.text));
		Assert.True (RewardBasedVideoAd.Instance.IsLoaded ());
		Assert.True (gm.RewardingButton.GetBool ("Loaded"));
		Assert.Contains ("Analytics GameStart: DaysSinceLastPlayed=3, ChurnProbability=0.25, AvgSessonLength=2.5, NumberOfSessions=7", log.ToString ());
	}

	[Fact]
	public void PlaneChoiceIsClampedSavedAndSlidesTheCamera ()
	{
		gm.NextPlane ();
		Assert.Equal (" x 20", gm.StatsText3.text);
		gm.NextPlane ();
		// The third NextPlane is clamped at plane 2, the last.
		gm.NextPlane ();
		Assert.Equal (2, PlayerPrefs.GetInt ("PLAYER"));
		Engine.Run (4);
		// With plane 2 chosen the camera eases to x 20; four seconds bring it within 0.1.
		Assert.InRange (Master.transform.position.x, 19.9f, 20);
		for (int i = 0; i < 3; i++)
			gm.PrePlane ();
		Assert.Equal (0, Master.CurPlayer);
		Assert.Equal (0, PlayerPrefs.GetInt ("PLAYER"));
		Play ();
		Assert.All (GameObject.FindGameObjectsWithTag ("Decoy"), d => Assert.False (d.GetComponent<SpriteRenderer> ().enabled));
	}

	[Fact]
	public void LockCheckShowsPlayForUnlockedPlanesAndPlaneZero ()
	{
		Assert.True (gm.PlayButton.activeSelf);
		// A key named after the plane's number, set to 1, marks that plane as unlocked.
		PlayerPrefs.SetInt ("1", 1);
		gm.NextPlane ();
		Assert.True (gm.PlayButton.activeSelf);
		gm.NextPlane ();
		Assert.True (gm.Stats.activeSelf);
		Assert.False (gm.PlayButton.activeSelf);
		gm.PrePlane ();
		Assert.True (gm.PlayButton.activeSelf);
		// Plane 0 needs no key: Play shows and Stats hides.
		gm.PrePlane ();
		Assert.True (gm.PlayButton.activeSelf);
		Assert.False (gm.Stats.activeSelf);
	}

	[Fact]
	public void UnlockTakesThePriceOnlyWithEnoughGold ()
	{
		gm.NextPlane ();
		// With no gold the unlock is refused and key "1" stays unset.
		gm.Unlock ();
		Assert.Equal ("Not Enough Gold!", gm.WarningText.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("1"));
		// Four videos at 5 coins give 20 gold; gold ends at 0, so plane 1 costs exactly 20.
		for (int i = 0; i < 4; i++)
			gm.ShowReward ();
		gm.Unlock ();
		Assert.Equal (0, Master.Gold);
		Assert.Equal (1, PlayerPrefs.GetInt ("1"));
		// The default of -1 shows that GOLD was written as 0 rather than left unset.
		Assert.Equal (0, PlayerPrefs.GetInt ("GOLD", -1));
		Assert.Equal (1, Achievement ("ACHIEVEMENT_UNLOCK_ID"));
		Assert.True (gm.PlayButton.activeSelf);
	}

	[Fact]
	public void StartGameResetsTheRunAndSpawnsTheChosenPlane ()
	{
		// No fill at start means no video is loaded on the menu, so the loaded video checked after
		// Play must come from StartGame's own request.
		AdRequest.fill = false;
		Start ();
		AdRequest.fill = true;
		// Nonzero values, so the reset done by StartGame can be seen.
		Master.CurExpo = Master.CurTime = Master.Count = 3;
		Play ();
		Assert.Equal (0, Master.CurExpo);
		Assert.Equal (0, Master.Count);
		// Plane 0 flies at 5 units a second.
		Assert.Equal (5, Player.GetComponent<PlaneController> ().SpeedPerSecond);
		Assert.Equal ("Enter", gm.InGamePanel.trigger);
		Assert.Equal ("Exit", gm.StartGamePanel.trigger);
		Assert.True (RewardBasedVideoAd.Instance.IsLoaded ());
	}

	[Fact]
	public void PlaneFliesForwardTurnsToTheJoystickAndStopsWhenPaused ()
	{
		GameObject plane = Play ();
		Engine.Run (1);
		// At 5 units a second, one second of flight puts y between 3 and 5.
		Assert.InRange (plane.transform.position.y, 3, 5);
		// Full right on the joystick; after 5 s the nose points along +x.
		CrossPlatformInputManager.axes["Horizontal"] = 1;
		Engine.Run (5);
		Assert.InRange (plane.transform.up.x, 0.99f, 1);
		Assert.Equal (1, Achievement ("ACHIEVEMENT_ID_PLACEHOLDER"));
		gm.PauseGame ();
		Vector3 at = plane.transform.position;
		Engine.Run (1);
		// With timeScale at 0 the plane does not move at all.
		Assert.Equal (at, plane.transform.position);
	}

	[Fact]
	public void GunsShootForwardAndBulletsHitOnlyOtherPlanes ()
	{
		GameObject plane = Play ();
		// Right after the start exactly one bullet exists.
		Bullet first = Scenes.All<Bullet> ().Single ();
		Engine.Frame ();
		Assert.Equal (12, first.GetComponent<Rigidbody2D> ().velocity.y, 3);
		Assert.Equal (("Action", -1), (first.GetComponent<TrailRenderer> ().sortingLayerName, first.GetComponent<TrailRenderer> ().sortingOrder));
		Assert.InRange (first.GetComponent<AudioSource> ().pitch, 0, 2);
		// Kind 3 adds the side guns: after a second there are 3 bullets, the first plus two side
		// ones 0.6 to the left and right of the plane.
		Touch (3);
		Engine.Run (1);
		Assert.Equal (3, Scenes.All<Bullet> ().Length);
		Assert.Equal (new[] { -0.6f, 0.6f }, Scenes.All<Bullet> ().Skip (1).Select (b => (float)Math.Round (b.transform.position.x - plane.transform.position.x, 1)));
		Engine.Run (1.1f);
		// Unity's == on a destroyed object gives true; by 2.1 s the first bullet is gone.
		Assert.True (first == null);
		GameObject enemy = ShootDownEnemy ();
		Assert.True (enemy == null);
		Assert.True (plane != null);
		// One shot-down enemy counts one explosion.
		Assert.Equal (1, Master.CurExpo);
	}

	[Fact]
	public void EnemiesSpawnNearTheChaseAndSelfDestruct ()
	{
		Play ();
		RunUntil (() => Enemies.Length > 0);
		GameObject enemy = Enemies[0];
		Vector3 offset = enemy.transform.position - Player.transform.position;
		// Enemies appear 5 to 10 units from the player on each axis.
		Assert.InRange (Math.Abs (offset.x), 5, 10);
		Assert.InRange (Math.Abs (offset.y), 5, 10);
		Engine.Run (4);
		// After 4 s the enemy's nose is within 30 degrees of the player, and it has fired bullets
		// on layer 11.
		Assert.InRange (Vector2.Angle (enemy.transform.up, Player.transform.position - enemy.transform.position), 0, 30);
		Assert.Contains (Scenes.All<Bullet> (), b => b.gameObject.layer == 11);
		// At 60.1 s in all, the enemy has destroyed itself without ending the run, and that still
		// counts one explosion.
		Engine.Run (56.1f);
		Assert.False (Master.gGameOver);
		Assert.True (enemy == null);
		Assert.Equal (1, Master.CurExpo);
		Assert.Equal (Enemies.Length, Master.Count);
	}

	[Fact]
	public void EnemyCapAndKindsRiseWithScore ()
	{
		Play ();
		Engine.Run (20);
		// Early on at most 3 enemies, all of the slower kind at 3 units a second; a score of 200
		// allows 4 and 400 allows 5.
		Assert.Equal (3, Enemies.Length);
		Assert.All (Enemies, e => Assert.Equal (3, e.GetComponent<PlaneController> ().SpeedPerSecond));
		Master.Score = 200;
		Engine.Run (5);
		Assert.Equal (4, Enemies.Length);
		Master.Score = 400;
		Engine.Run (10);
		Assert.Equal (5, Enemies.Length);
		// Each spawn now picks either kind: shooting down the first kind frees slots until the
		// second comes.
		RunUntil (() => {
			foreach (PlaneController e in Enemies.Select (e => e.GetComponent<PlaneController> ()).Where (e => e.SpeedPerSecond == 3))
				e.TakeDamage ();
			return Enemies.Any (e => e.GetComponent<PlaneController> ().SpeedPerSecond == 4);
		});
	}

	[Fact]
	public void PowerUpsSpawnNearAndCoinPaysOnTouch ()
	{
		GameObject plane = Play ();
		Master.Count = 3;
		RunUntil (() => PowerUps.Length > 0);
		Engine.Frame ();
		Vector3 offset = PowerUps[0].transform.position - plane.transform.position;
		// Power-ups appear 5 to 9 units across and about 5 to 9 units up or down from the plane.
		Assert.InRange (Math.Abs (offset.x), 5, 9);
		Assert.InRange (Math.Abs (offset.y), 4.8f, 9.2f);
		Engine.Run (20);
		// 20 more seconds fill the cap of 3 power-ups.
		Assert.Equal (3, PowerUps.Length);
		GameObject coin = Touch (2);
		Assert.Equal (1, Master.Gold);
		Assert.Equal (1, PlayerPrefs.GetInt ("GOLD"));
		// A coin adds one gold, saves it, and adds 10 on top of the seconds flown to the score.
		Assert.Equal (Master.CurTime + 10, Master.Score, 0.01f);
		Assert.Equal (1, Achievement (GPGSIds.achievement_powerplay));
		// The coin hides at once but plays its sound, and is destroyed within a second.
		Assert.False (coin.GetComponent<SpriteRenderer> ().enabled);
		Assert.True (coin.GetComponent<AudioSource> ().isPlaying);
		Engine.Run (1);
		Assert.True (coin == null);
		// The player's death clears every power-up on the next frame.
		plane.GetComponent<PlaneController> ().TakeDamage ();
		Engine.Frame ();
		Assert.Empty (PowerUps);
	}

	[Fact]
	public void ShieldTakesOneHitSpeedStacksAndHeavyIsNotExtended ()
	{
		PlaneController plane = Play ().GetComponent<PlaneController> ();
		Touch (0);
		// The shield shows as the plane's LineRenderer; one hit uses it up and the run goes on.
		Assert.True (plane.GetComponent<LineRenderer> ().enabled);
		plane.TakeDamage ();
		Assert.False (plane.GetComponent<LineRenderer> ().enabled);
		Assert.False (Master.gGameOver);
		Touch (1);
		Engine.Run (2);
		Touch (1);
		// Two speed pickups 2 s apart stack: 5 + 1 + 1 = 7.
		Assert.Equal (7, plane.SpeedPerSecond);
		Engine.Run (3);
		// Each +1 is timed from its own pickup: 6 once the first lapses, 5 once the second does.
		Assert.Equal (6, plane.SpeedPerSecond);
		Engine.Run (2.5f);
		Assert.Equal (5, plane.SpeedPerSecond);
		Touch (3);
		Engine.Run (3);
		Touch (3);
		Engine.Run (4);
		// A second kind-3 pickup 3 s after the first does not extend it: 7 s after the first,
		// Heavy is off.
		Assert.False (plane.Heavy);
		HitPlayer ();
		Engine.Frame ();
		// With no shield left, one enemy bullet ends the run.
		Assert.True (Master.gGameOver);
	}

	[Fact]
	public void ScoreCountsSecondsAndGoldIsAlwaysShown ()
	{
		Play ();
		Engine.Run (3.1f);
		// The score shows whole seconds: 3.1 s reads as 3.
		Assert.Equal ("Score: 3", gm.ScoreText.text);
		gm.ShowReward ();
		Engine.Frame ();
		// Gold earned during a run shows after one frame.
		Assert.Equal ("5", gm.GoldText.text);
	}

	[Fact]
	public void GameOverReportsTheRunAndPaysTheExpo ()
	{
		Play ();
		Master.Count = 3;
		Engine.Run (31);
		Master.Count = 0;
		ShootDownEnemy ();
		HitPlayer ();
		// The player is gone in the same frame; the enemies are cleared, and the panels switch, on
		// the next one.
		Engine.Frame ();
		Assert.True (Player == null);
		Engine.Frame ();
		Assert.Empty (Enemies);
		Assert.Equal (("Exit", "Enter"), (gm.InGamePanel.trigger, gm.GameOverPanel.trigger));
		int time = (int)Master.CurTime;
		// One shot-down enemy: score is whole seconds + 10, and one explosion at x10, with no
		// coins.
		Assert.Equal (new[] { time + 10 + " ", " 0 x10", " " + time, " 1 x10" }, new[] { gm.ScoreTextGO, gm.GoldTextGO, gm.TimeTextGO, gm.ExpoTextGO }.Select (t => t.text));
		Assert.Equal (time + 10, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID"]);
		Assert.Equal (1, Achievement ("ACHIEVEMENT_EXPO_1_ID"));
		Assert.Equal (time, Achievement ("ACHIEVEMENT_TIME_ID"));
		// A run of over 30 s shows an interstitial.
		Assert.Contains ("Interstitial ad shown", log.ToString ());
		Assert.Contains ("Analytics GameOver: Score=" + (time + 10), log.ToString ());
		Assert.Contains ("PName=" + PlayGamesLocalUser.account, log.ToString ());
		// The one explosion is paid as one gold and saved.
		Assert.Equal (1, PlayerPrefs.GetInt ("GOLD"));
	}

	[Fact]
	public void SkyAchievementsOnlyAbove300And500AndNoInterstitialForShortRuns ()
	{
		// 300 is not above 300, so it earns nothing; 300.5 and 500.5 each report Sky King, hence
		// two reports, and only 500.5 earns Sky God.
		foreach (float score in new[] { 300, 300.5f, 500.5f }) {
			Play ();
			Master.Score = score;
			Player.GetComponent<PlaneController> ().TakeDamage ();
			Engine.Frame ();
			gm.GoHome ();
		}
		Assert.Equal (100, Achievement ("ACHIEVEMENT_SKY_KING_ID"));
		Assert.Equal (100, Achievement ("ACHIEVEMENT_SKY_GOD_ID"));
		Assert.Equal (2, log.ToString ().Split ("Play Games: ACHIEVEMENT_SKY_KING_ID").Length - 1);
		Assert.Equal ("Achievement Unlocked! Sky God ", gm.WarningText.text);
		// Runs this short show no interstitial.
		Assert.DoesNotContain ("Interstitial", log.ToString ());
	}

	[Fact]
	public void PauseToggles_EndGameEndsTheRun_GoHomeRestoresTime ()
	{
		Play ();
		gm.PauseGame ();
		Assert.Equal (0, Time.timeScale);
		Assert.True (gm.PausePanel.activeSelf);
		float score = Master.Score;
		Engine.Run (1);
		Assert.Equal (score, Master.Score);
		gm.PauseGame ();
		Assert.Equal (1, Time.timeScale);
		Assert.False (gm.PausePanel.activeSelf);
		gm.PauseGame ();
		// endGame while paused puts timeScale back to 1, so the game-over frame still runs.
		gm.endGame ();
		Assert.Equal (1, Time.timeScale);
		Engine.Frame ();
		Assert.Equal ("Enter", gm.GameOverPanel.trigger);
		gm.GoHome ();
		Assert.Equal (("Exit", "Enter"), (gm.GameOverPanel.trigger, gm.StartGamePanel.trigger));
		Play ();
		// endGame during play leaves timeScale at 0 until GoHome restores it.
		gm.endGame ();
		Assert.Equal (0, Time.timeScale);
		gm.GoHome ();
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void RewardedVideoCreditsFiveCoinsAndLoadsAnother ()
	{
		gm.ShowReward ();
		Assert.Equal (5, PlayerPrefs.GetInt ("GOLD"));
		Assert.Equal ("5 Coins Credited!", gm.WarningText.text);
		Assert.Contains ("Rewarded video shown", log.ToString ());
		Assert.True (RewardBasedVideoAd.Instance.IsLoaded ());
	}

	[Fact]
	public void ShowRewardFallsBackToUnityAdsThenWarns ()
	{
		// No fill means the video is not loaded, so ShowReward falls back to Unity Ads.
		AdRequest.fill = false;
		Start ();
		gm.ShowReward ();
		Assert.Equal (("5 Coins Credited!", 5), (gm.WarningText.text, PlayerPrefs.GetInt ("GOLD")));
		Advertisement.result = ShowResult.Skipped;
		gm.ShowReward ();
		Assert.Equal ("Ad Skipped/Closed!", gm.WarningText.text);
		Advertisement.result = ShowResult.Failed;
		gm.ShowReward ();
		// Skipped and failed ads pay nothing: gold stays at 5.
		Assert.Equal (("Ad Failed To Load!", 5f), (gm.WarningText.text, Master.Gold));
		Advertisement.ready = false;
		gm.ShowReward ();
		Assert.Equal ("Ads Not Loaded!", gm.WarningText.text);
		Engine.Frame ();
		// With Unity Ads not ready either, the next frame clears the button's Loaded flag.
		Assert.False (gm.RewardingButton.GetBool ("Loaded"));
	}

	[Fact]
	public void WarningPanelEntersAndExits ()
	{
		gm.ShowWarning ("Hello");
		Assert.Equal (("Hello", "Enter"), (gm.WarningText.text, gm.WarningPanel.trigger));
		gm.HideWarning ();
		Assert.Equal ("Exit", gm.WarningPanel.trigger);
	}

	[Fact]
	public void AudioToggleIsSavedAndReadBack ()
	{
		gm.ToggleAudio ();
		// Muting saves AUDIO as 0, which the restart below reads back.
		Assert.Equal ((0f, 0), (AudioListener.volume, PlayerPrefs.GetInt ("AUDIO")));
		Start ();
		Assert.Equal ((0f, false), (AudioListener.volume, Master.sAudioEnabled));
		Assert.Equal (Color.red, gm.ToggleAudioImage.color);
		gm.ToggleAudio ();
		Assert.Equal ((1f, Color.white), (AudioListener.volume, gm.ToggleAudioImage.color));
	}

	[Fact]
	public void ServiceScreensShowWhatTheServiceHolds ()
	{
		Play ();
		Master.Score = 42;
		Player.GetComponent<PlaneController> ().TakeDamage ();
		Engine.Frame ();
		gm.ShowLeaderBoard ();
		gm.ShowAchievements ();
		gm.OpenURL ();
		// The score of 42 from the ended run is the leaderboard best; the achievements list shows
		// each at 0.
		Assert.Contains ("Leaderboard LEADERBOARD_ID: best 42", log.ToString ());
		Assert.Contains ("Achievements: ACHIEVEMENT_EXPO_1_ID 0, ACHIEVEMENT_EXPO_2_ID 0, ACHIEVEMENT_TIME_ID 0", log.ToString ());
		Assert.Contains ("Opened https://play.google.com/store/apps/details?id=com.DraroRio.SkyStrike", log.ToString ());
	}

	[Fact]
	public void ArrowsPointAtFarPowerUpsAndEnemiesOnly ()
	{
		Play ();
		RunUntil (() => Enemies.Length > 0);
		Engine.Frame ();
		Vector3 camera = Master.transform.position;
		GameObject powerUp = PowerUps.Single ();
		// Adding 10 to z puts the objects at z 0, in front of the camera at z -10; the enemy is 30
		// units right, off screen.
		Enemies[0].transform.position = camera + new Vector3 (30, 0, 10);
		powerUp.transform.position = camera + new Vector3 (1, 1, 10);
		Engine.Frame ();
		// The enemy off screen gets a red three-vertex arrow at the right edge; the power-up on
		// screen gets none.
		Assert.Equal (3, GL.vertices.Count);
		Assert.All (GL.vertices, v => Assert.Equal (Color.red, v.color));
		Assert.True (GL.vertices[0].vertex.x > 0.9f);
		powerUp.transform.position = camera + new Vector3 (0, -30, 10);
		Engine.Frame ();
		// Moved 30 units below, the power-up adds a green arrow at the bottom edge.
		Assert.Equal (6, GL.vertices.Count);
		Assert.Contains (GL.vertices, v => v.color.Equals (Color.green) && v.vertex.y < 0.1f);
	}

	[Fact]
	public void CameraEasesBelowThePlaneAndKeepsItsDepth ()
	{
		GameObject plane = Play ();
		Engine.Run (5);
		Vector3 camera = Master.transform.position;
		Assert.Equal (-10, camera.z);
		Assert.InRange (camera.y, plane.transform.position.y - 6, plane.transform.position.y - 2);
		// The plane flies straight up, so the camera keeps x at 0, eases to 2 to 6 units below the
		// plane and holds z at -10.
		Assert.InRange (camera.x, -0.01f, 0.01f);
	}

	[Fact]
	public void CloudsDriftRightAndReappearNearThePlayer ()
	{
		AutoDecor[] clouds = Scenes.All<AutoDecor> ();
		Assert.All (clouds, c => Assert.InRange (c.GetComponent<SpriteRenderer> ().sortingOrder, 0, 99));
		Assert.All (clouds, c => Assert.InRange (Math.Abs (c.transform.position.y), 0, 10));
		float x = clouds[0].transform.position.x;
		Engine.Run (2);
		Assert.True (clouds[0].transform.position.x > x);
		GameObject plane = Play ();
		Engine.Run (8);
		// After 8 s of flight every cloud has reappeared within 14.2 units of the plane.
		Assert.All (clouds, c => Assert.InRange (Vector2.Distance (c.transform.position, plane.transform.position), 0, 14.2f));
	}

	[Fact]
	public void ProgressSurvivesARestart ()
	{
		for (int i = 0; i < 5; i++)
			gm.ShowReward ();
		gm.NextPlane ();
		gm.Unlock ();
		gm.ToggleAudio ();
		Start ();
		// Five videos give 25 gold, plane 1 costs 20, leaving 5; plane 1 stays chosen and
		// unlocked, and the sound stays muted.
		Assert.Equal ((5f, 1f, false), (Master.Gold, Master.CurPlayer, Master.sAudioEnabled));
		Assert.True (gm.PlayButton.activeSelf);
	}
}
