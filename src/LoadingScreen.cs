/*
 * Sets up Google Play Games with email access and starts sign-in without waiting for its result,
 * then loads scene 1 asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LoadingScreen : MonoBehaviour {

	void Awake () {
    }

	void Start () {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().RequestEmail () .Build ();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate((bool success) => {
		});

		StartCoroutine (LoadAsynchronously (1));
	}

	public void LoadLevel(int sceneIndex){
		StartCoroutine (LoadAsynchronously (sceneIndex));
	}

	IEnumerator LoadAsynchronously(int sceneIndex){
		// The coroutine only waits for the load to finish; Unity switches scenes when it
		// completes.
		AsyncOperation op = SceneManager.LoadSceneAsync (sceneIndex);
		
		while (!op.isDone) {
			yield return null;
		}
	}
}
