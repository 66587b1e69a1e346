/*
 * Runs the menu, in-game and game-over screens by reading and writing static game state on Master,
 * and also handles plane selection, unlocking, ads, leaderboards and achievements. StartGame
 * resets the per-run counters, spawns the selected plane and sets gGameStart. Update then shows
 * the score each frame until gGameOver becomes true, when it swaps panels, reports results, banks
 * CurExpo into Gold and clears gGameStart. Rewarded videos try Google Mobile Ads first and fall
 * back to Unity Ads, and both paths credit Master.AddReward and set Rewarded. PlayerPrefs holds
 * "GOLD", "AUDIO", "PLAYER" and one unlock flag per plane, keyed by its index as text.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour {

	public Animator StartGamePanel;
	public Animator InGamePanel;
	public Animator GameOverPanel;
	public Animator WarningPanel;

	public GameObject PlayButton;
	public GameObject Stats;

	public Text ScoreText;
	public Text ScoreTextGO;
	public Text GoldTextGO;
	public Text TimeTextGO;
	public Text ExpoTextGO;
	public Text StatsText1;
	public Text StatsText2;
	public Text StatsText3;
	public Text StatsText4;
	public Text GoldText;
   
	public GameObject PausePanel;   

	public GameObject[] Player;
	public int[] UnlockGold;

	public Text WarningText;   

	public Image ToggleAudioImage;
    
	/// <summary>
	/// Guards SetupHandlers so the three video handlers attach once; RewardBasedVideoAd.Instance is
	/// shared, so subscribing again would make each event run its handler twice.
	/// </summary>
	private bool rewardBasedEventHandlersSet = false;

	// Use this for initialization
	void Start () {

		((PlayGamesLocalUser)Social.localUser).GetStats ((rc, stats) => {
			// GetStats answers asynchronously; the GameStart analytics event is sent only when the
			// call succeeds and all four stats are present, otherwise nothing is logged.
			if (rc <= CommonStatusCodes.Success) {
				if (stats.HasDaysSinceLastPlayed () && stats.HasAvgSessonLength () && stats.HasChurnProbability () && stats.HasNumberOfSessions ()) {

					var eventName = "GameStart";
					var eventParams = new Dictionary<string, object> { 
						{ "DaysSinceLastPlayed", stats.DaysSinceLastPlayed }, 
						{ "ChurnProbability", stats.ChurnProbability }, 
						{ "AvgSessonLength", stats.AvgSessonLength }, 
						{ "NumberOfSessions", stats.NumberOfSessions }	
					};	
					Analytics.CustomEvent (eventName, eventParams);
				}
			}
		});

		// Mirrors the stored audio flag on the toggle icon: white means on, red means off.
		if (Master.sAudioEnabled) {
			ToggleAudioImage.color = Color.white;
		} else {
			ToggleAudioImage.color = Color.red;
		}
		
		StartGamePanel.SetTrigger ("Enter");

		// Shows the unlock stats instead of Play when the selected plane has no unlock flag; plane
		// 0 counts as unlocked here. Example: CurPlayer 2 with no key "2" shows plane 2's speed,
		// rotation speed, cost and shoot speed.
		if (PlayerPrefs.GetInt ("" + Master.CurPlayer, 0) == 0 && Master.CurPlayer!=0) {
			Stats.SetActive(true);
			PlayButton.SetActive(false);
			StatsText1.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().SpeedPerSecond;
			StatsText2.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().RotationSpeedPerSecond;
			// UnlockGold is indexed in parallel with Player, so the same index gives the plane's
			// price.
			StatsText3.text = " x " + UnlockGold[(int)Master.CurPlayer];
			StatsText4.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().ShootSpeed;
		} else {			
			Stats.SetActive (false);
			PlayButton.SetActive (true);
		}

		// SetupHandlers must follow RequestRewardBasedVideo, because rewardBasedVideo is null
		// until that call assigns it.
		RequestInterstitial ();
		RequestRewardBasedVideo ();
		SetupHandlers ();
	}

	/// <summary>
	/// Unity Ads fallback for rewarded video; the outcome arrives in HandleShowResult.
	/// </summary>
	void ShowRewardedVideo () {
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show ("rewardedVideo", options);
	}
		
	void HandleShowResult (ShowResult result) {
		// Only a Finished view credits coins; skipped and failed views just show a message.
		if (result == ShowResult.Finished) {
			Master.AddReward();	
			ShowWarning("5 Coins Credited!");
			Rewarded = true;
		} else if (result == ShowResult.Skipped) {
			ShowWarning("Ad Skipped/Closed!");
		} else if (result == ShowResult.Failed) {
			ShowWarning("Ad Failed To Load!");
		}
	}

	void SetupHandlers () {
		if (!rewardBasedEventHandlersSet) 
		{ 
			this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

			rewardBasedEventHandlersSet = true;
		}
	}

	/// <summary>
	/// Setting Rewarded stops HandleRewardBasedVideoClosed from reporting a skip for this viewing;
	/// the next video is then requested.
	/// </summary>
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{	
		Master.AddReward();	
		ShowWarning("5 Coins Credited!");
		Rewarded = true;
		RequestRewardBasedVideo ();
	}

	public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
	}

	public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
		// ShowReward clears Rewarded before Show, so false here means no reward event arrived for
		// this viewing.
		if (!Rewarded) {
			ShowWarning ("Ad Skipped/Closed!");
		}
		RequestRewardBasedVideo ();
	}



	// Update is called once per frame
	void Update () {
		// Keeps the button's "Loaded" bool true while either ad network has a video ready, writing
		// it only when it changes.
		if (RewardingButton.GetBool ("Loaded") != (rewardBasedVideo.IsLoaded () || Advertisement.IsReady ())) {
			RewardingButton.SetBool ("Loaded", (rewardBasedVideo.IsLoaded () || Advertisement.IsReady ()));
		}
		
		if (Master.gGameStart && !Master.gGameOver) { 
			ScoreText.text = "Score: " + (int)Master.Score;
		}

		// Runs once per finished run: gGameStart is cleared at the end, so later frames skip this
		// block until StartGame sets it again.
		if (Master.gGameOver && Master.gGameStart) {
			InGamePanel.SetTrigger ("Exit");
			GameOverPanel.SetTrigger ("Enter");
			SetScore ();

			Social.ReportScore((long)Master.Score, "LEADERBOARD_ID", (bool success) => {
			});

			// A score of 301 reports only Sky King; 501 reports both achievements.
			if(Master.Score > 300){
				Social.ReportProgress(GPGSIds.achievement_sky_king, 100.0f, (bool success) => {
					if(success){
						ShowWarning("Achievement Unlocked! Sky King ");
					}
				});
			}
			if(Master.Score > 500){
				Social.ReportProgress(GPGSIds.achievement_sky_god, 100.0f, (bool success) => {
					if(success){
						ShowWarning("Achievement Unlocked! Sky God ");
					}
				});
			}

			// The casts truncate, so a CurTime of 45.7 adds 45 steps to the time achievement.
			PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_EXPO_1_ID", (int)Master.CurExpo, (bool success) => {
			});
			PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_EXPO_2_ID", (int)Master.CurExpo, (bool success) => {
			});
			PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_TIME_ID", (int)Master.CurTime, (bool success) => {
			});

			// The interstitial shows only after runs with CurTime above 30, and a fresh one is
			// then requested for the next run.
			if(interstitial.IsLoaded() && Master.CurTime>30){ 
				interstitial.Show();
				RequestInterstitial();
			}
			// Banks the run's CurExpo as persistent gold; for example Gold 40 plus CurExpo 7
			// stores 47 under "GOLD".
			Master.Gold += Master.CurExpo;
			PlayerPrefs.SetInt ("GOLD", (int)Master.Gold);

			Master.gGameStart = false;
		}

		// Refreshed every frame, so purchases and rewards appear at once.
		GoldText.text = Master.Gold+"";
	}

	public void ShowLeaderBoard(){
		PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID");
	}
	
	public void ShowAchievements(){ 
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Exits every panel, then re-enters the in-game panel during a run, plus the game-over or
	/// start panel depending on gGameOver.
	/// </summary>
	void DisableAllAnim () {
		InGamePanel.SetTrigger ("Exit");
		GameOverPanel.SetTrigger ("Exit");
		StartGamePanel.SetTrigger ("Exit");

		if (Master.gGameStart) {
			InGamePanel.SetTrigger ("Enter");
		}

		if (Master.gGameOver) {
			GameOverPanel.SetTrigger ("Enter");
		} else {
			StartGamePanel.SetTrigger ("Enter");
		}
	}

	/// <summary>
	/// A timeScale of 0 freezes time-scaled movement and physics while the pause panel is up; 1
	/// resumes.
	/// </summary>
	public void PauseGame () {
		Master.gGamePaused = !Master.gGamePaused;

		if (Master.gGamePaused) {
			Time.timeScale = 0f;
			PausePanel.SetActive(true);
		} else {
			PausePanel.SetActive(false);
			Time.timeScale = 1f;
		}
	}

	public void GoHome () {
		// endGame ends a run through PauseGame, which can leave timeScale at 0, so normal time is
		// restored here.
		Time.timeScale = 1f;
		Master.gGameOver = false;
		GameOverPanel.SetTrigger ("Exit");
		StartGamePanel.SetTrigger ("Enter");
	}

	/// <summary>
	/// Update still runs at timeScale 0, so it sees gGameOver with gGameStart and performs the
	/// end-of-run reporting.
	/// </summary>
	public void endGame () {
		Master.gGameOver = true;
		PauseGame ();
	}

	public void StartGame () {
		// Requests an ad only when none is loaded, so a cached ad is kept.
		if (!interstitial.IsLoaded ()) {
			RequestInterstitial();
		}
		if (!rewardBasedVideo.IsLoaded ()) {
			RequestRewardBasedVideo();
		}	
		
		// Per-run counters are reset before the prefab at index CurPlayer is spawned.
		Master.Count = 0;
		
		Master.PCount = 0;
		Instantiate (Player[(int)Master.CurPlayer]);
		
		Master.CurExpo = 0;
		Master.CurTime = 0;
		Master.CurGold = 0;
		// Lets Update show the score and later detect game over.
		Master.gGameStart = true;
				
		InGamePanel.SetTrigger ("Enter");
		StartGamePanel.SetTrigger ("Exit");
	}

	void SetScore () {
		ScoreTextGO.text = (int)Master.Score+" ";
		// Gold and Expo labels show the raw counts followed by "x10".
		GoldTextGO.text = " "+Master.CurGold+" x10";
		TimeTextGO.text = " "+(int)Master.CurTime+"";
		ExpoTextGO.text = " "+Master.CurExpo+" x10";

		var eventName = "GameOver";
		// Logs the run's stats together with the signed-in user's email, which LoadingScreen
		// requested at sign-in.
		var eventParams = new Dictionary<string, object> { 
			{ "Score", Master.Score }, 
			{ "Gold", Master.CurGold }, 
			{ "Time", Master.CurTime }, 
			{ "Expo", Master.CurExpo }, 
			{ "PName", ((PlayGamesLocalUser)Social.localUser).Email} 
		};	
		Analytics.CustomEvent (eventName, eventParams);
	}

	private void AudioToggle () {
		Master.ToggleAudio ();
		
	}

	public void NextPlane() {
		// Clamps to planes 0 to 2, so pressing at plane 2 stays there; the choice is saved under
		// "PLAYER".
		Master.CurPlayer = Mathf.Clamp (Master.CurPlayer + 1, 0, 2);
				
		
		if (PlayerPrefs.GetInt ("" + Master.CurPlayer, 0) == 0) {
			Stats.SetActive(true);
			PlayButton.SetActive(false);
			StatsText1.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().SpeedPerSecond;
			StatsText2.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().RotationSpeedPerSecond;
			StatsText3.text = " x " + UnlockGold[(int)Master.CurPlayer];
			StatsText4.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().ShootSpeed;
		} else {			
			Stats.SetActive (false);
			PlayButton.SetActive (true);
		}

		
		PlayerPrefs.SetInt ("PLAYER", (int)Master.CurPlayer);
	}
	
	public void PrePlane() {
		// Clamped at 0, and plane 0 always shows Play.
		Master.CurPlayer = Mathf.Clamp (Master.CurPlayer - 1, 0, 2);
		
		
		if (PlayerPrefs.GetInt ("" + Master.CurPlayer, 0) == 0 && Master.CurPlayer!=0) {
			Stats.SetActive(true);
			PlayButton.SetActive(false);
			StatsText1.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().SpeedPerSecond;
			StatsText2.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().RotationSpeedPerSecond;
			StatsText3.text = " x " + UnlockGold[(int)Master.CurPlayer];
			StatsText4.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().ShootSpeed;
		} else {			
			Stats.SetActive (false);
			PlayButton.SetActive (true);
		}
		
		
		PlayerPrefs.SetInt ("PLAYER", (int)Master.CurPlayer);
	}
	
	public void Unlock() {
		// Buys the current plane when its price is at most Gold; for example cost 100 with Gold
		// 150 leaves 50, sets the plane's flag to 1 and saves the gold.
		if (UnlockGold [(int)Master.CurPlayer] <= Master.Gold) {
			Master.Gold -= UnlockGold [(int)Master.CurPlayer];
			PlayerPrefs.SetInt ("" + Master.CurPlayer, 1);
			PlayerPrefs.SetInt ("GOLD", (int)Master.Gold);

			PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_UNLOCK_ID", 1, (bool success) => {
			});
		} else {
			ShowWarning("Not Enough Gold!");
		}
		
		// Re-evaluates the panel, so a successful purchase hides Stats and shows Play.
		if (PlayerPrefs.GetInt ("" + Master.CurPlayer, 0) == 0 && Master.CurPlayer!=0) {
			Stats.SetActive(true);
			PlayButton.SetActive(false);
			StatsText1.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().SpeedPerSecond;
			StatsText2.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().RotationSpeedPerSecond;
			StatsText3.text = " x " + UnlockGold[(int)Master.CurPlayer];
			StatsText4.text = " + " + Player [(int)Master.CurPlayer].GetComponent<PlaneController> ().ShootSpeed;
		} else {			
			Stats.SetActive (false);
			PlayButton.SetActive (true);
		}
	}
	
	public void ShowReward () {
		// Rewarded is cleared before Show so only this viewing's reward event can set it.
		if (rewardBasedVideo.IsLoaded ()) {
			Rewarded = false;
			rewardBasedVideo.Show ();
		} else if (Advertisement.IsReady ()) {
			ShowRewardedVideo();
		} else {
			ShowWarning("Ads Not Loaded!");
		}
	}

	/// <summary>
	/// Sets the text before triggering "Enter"; HideWarning plays "Exit".
	/// </summary>
	public void ShowWarning (string S) {
		WarningText.text = S;
		WarningPanel.SetTrigger ("Enter");
	}
	
	public void HideWarning () {
		WarningPanel.SetTrigger ("Exit");
	}
	
	public void ToggleAudio() {
		Master.sAudioEnabled = !Master.sAudioEnabled;
		
		// AudioListener.volume is global, so 0 mutes every source; the flag persists as "AUDIO" 1
		// or 0.
		AudioListener.volume = Master.sAudioEnabled ? 1 : 0;
		PlayerPrefs.SetInt ("AUDIO", Master.sAudioEnabled ? 1 : 0);

		if (Master.sAudioEnabled) {
			ToggleAudioImage.color = Color.white;
		} else {
			ToggleAudioImage.color = Color.red;
		}
	}
	private string adUnitIdI = "INTERSTITIAL_AD_UNIT_ID";
	private string adUnitIdR = "REWARDED_AD_UNIT_ID";
	
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;
	
	private void RequestInterstitial()
	{
		// Each call builds and loads a new InterstitialAd, replacing the previous reference.
		interstitial = new InterstitialAd(adUnitIdI);
		AdRequest request = new AdRequest.Builder ().Build ();
		interstitial.LoadAd(request);
	}

	private void RequestRewardBasedVideo ()
	{
		// The shared instance keeps the SetupHandlers subscriptions across reloads.
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		AdRequest request = new AdRequest.Builder ().Build ();
		rewardBasedVideo.LoadAd (request, adUnitIdR);
	}

	public void OpenURL () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.DraroRio.SkyStrike");
	}

	/// <summary>
	/// Update keeps this Animator's "Loaded" bool in step with ad availability.
	/// </summary>
	public Animator RewardingButton;

	/// <summary>
	/// Set by both reward paths and read by HandleRewardBasedVideoClosed.
	/// </summary>
	private bool Rewarded = false;
}
