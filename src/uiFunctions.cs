using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Advertisement = UnityEngine.Advertisements.Advertisement;

public class uiFunctions : MonoBehaviour
{
	public Canvas hud;
	public Canvas settings;
	public Canvas game_settings;
	public RectTransform rect1;
	public RectTransform rect2;
	public static int play_count;
	public GameObject my_object;
	public GameObject restore_button;
	public static bool recordingExist;
	public static bool adsDisabled;
	public static bool newGameRequested;
	public UserAuth auth;

	/* Post texture paths */
	public Texture2D textureForPost;

	// Use this for initialization
	void Start()
	{
		newGameRequested = false;
	}

	void Update()
	{
		if (my_object != null) {
			if (my_object.name == "Music") {
				if (PlayerPrefs.GetInt ("Music state") == 0) {
					my_object.transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 255);
					my_object.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
				} else {
					my_object.transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 50);
					my_object.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (255, 255, 255, 50);
				}
			}
			if (my_object.name == "Sound fx") {
				if (PlayerPrefs.GetInt ("Sound fx state") == 0) {
					my_object.transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 255);
					my_object.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
				} else {
					my_object.transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 50);
					my_object.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (255, 255, 255, 50);
				}
			}
		}
		if (restore_button != null) {
			restore_button.SetActive (false);
		}
		if (AsynchronousClient.replay_exist && my_object != null) {
			if (my_object.name == "Everyplay") {
				my_object.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
				my_object.transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 255);
			}
		}
	}

	public void MusicState()
	{
		int musicState = Convert.ToInt32 (PlayerPrefs.GetInt ("Music state") == 0);
		PlayerPrefs.SetInt ("Music state", musicState);
	}

    public void SoundFxState()
    {
		if (PlayerPrefs.GetInt("Sound fx state") == 0) PlayerPrefs.SetInt("Sound fx state", 1);
		else PlayerPrefs.SetInt("Sound fx state", 0);
    }

	public void ShowGameSettings() {
		if (hud != null) hud.gameObject.SetActive (false);
		if (game_settings != null) game_settings.gameObject.SetActive (true);
		return;
	}

	public void ShowHud()
	{
		if (hud != null) hud.gameObject.SetActive (true);
		if (settings != null) settings.gameObject.SetActive (false);
		return;
	}

	public void ShowGameHud() {
		if (gameObject.name == "Spectate") {
			AnalyticsReporter.Report ("Events", "Spectate", 1);
		}


		if (GameNav.instance.selectedNavItem.id == "coin_shop") { // Specific to game scene
			if (hud != null) hud.gameObject.SetActive (true);
			if (settings != null) settings.gameObject.SetActive (false);
		} else if (GameNav.instance.selectedNavItem.id == "shop") { // Specific to game scene
			if (rect2 != null) rect2.gameObject.SetActive (true);
			if (rect1 != null) rect1.gameObject.SetActive (false);
		} else {
			if (hud != null) hud.gameObject.SetActive (true);
			if (rect2 != null) rect2.gameObject.SetActive (true);
			if (rect1 != null) rect1.gameObject.SetActive (false);
			if (game_settings != null) game_settings.gameObject.SetActive (false);
		}

	}

	public void OpenTutorial() {
		PlayerPrefs.SetInt ("Tutorial", 0);
		SceneManager.LoadScene ("Offline");
	}

    public void OpenOffline()
    {
		AnalyticsReporter.Report ("Game mode", "Offline", 1);
        SceneManager.LoadScene("Offline");

    }

	public void CloseOffline()
	{
		SceneManager.LoadScene("Main");
	}

	public void CheckForAds() {
		if (DayCounter.time_since_first_load >= 604800 && DayCounter.times_played == 1 && adsDisabled == false) {
			Debug.Log ("ShowAd");
			ShowAd ();
		}
	}

    public void OpenNavigation()
	{
		if (SceneManager.GetActiveScene().name == "Offline" || SceneManager.GetActiveScene().name == "Online") {
			if (SceneManager.GetActiveScene ().name == "Online") {
				AsynchronousClient.Instance.RemoveFromGame ();
				Debug.Log ("Client gave up");
				AnalyticsReporter.Report ("Events", "Give up", 1);
			}
			
			if (DayCounter.time_since_first_load >= 604800 && DayCounter.times_played == 1 && adsDisabled == false) {
				Debug.Log ("ShowAd");
				ShowAd ();
				SceneManager.LoadScene ("Main");
			} else if (DayCounter.time_since_first_load >= 301400 * PlayerPrefs.GetInt ("WeekMultiplyer") && PlayerPrefs.GetInt ("DidRate") == 0) {
				SceneManager.LoadScene ("Main");
			} else {
				SceneManager.LoadScene ("Main");
			}
		} else {
			SceneManager.LoadScene ("Main");
		}
	}

	public void RemoveUserFromOnlineGame()
	{
		newGameRequested = true;

		GameObject clone = GameObject.Find ("NetworkObject(Clone)");

		clone.GetComponent<AsynchronousClient> ().SendData ("{\"type\": \"request\", \"name\": \"removeUserFromGame\"}");
	}

    public void UnpauseGame() {
        TutorialLogic.tutorial_step++;
        Time.timeScale = 1f;
    }

    #region Everyplay Handling

    public void StopRecordingGameplay() {
        if (Everyplay.IsSupported ()) {
            if (Everyplay.IsRecording ()) Everyplay.StopRecording ();
            Everyplay.ShowSharingModal ();
        }
    }

    #endregion

	#region Control Center

	public void ClearUserCache() {
		PlayerPrefs.DeleteAll ();
		UserDataOnDevice.Clear ();
	}

	#endregion

	#region Post custom

	public void DoAppRating() {
		Debug.Log ("Showing app rating!");
		string title = "Like this game?";
		string message = "Please rate to support future updates!";

		MobileNativeRateUs rate =  new MobileNativeRateUs (title, message);
		rate.SetAppleId ("YOUR_APPLE_APP_ID");
		rate.OnComplete += OnRatePopUpClose;
		rate.Start ();
	}

	void OnRatePopUpClose(MNDialogResult result) {
		//parsing result 
		switch(result) {
		case MNDialogResult.RATED:  
			Debug.Log ("Thank you!");
			PlayerPrefs.SetInt ("DidRate", 1);
			new MobileNativeMessage("Result", result.ToString() + " button pressed");
			break;
		case MNDialogResult.REMIND:
			Debug.Log ("Remind Option picked");
			PlayerPrefs.SetInt ("WeekMultiplyer", PlayerPrefs.GetInt ("WeekMultiplyer") + 1);
			break;
		case MNDialogResult.DECLINED:

			PlayerPrefs.SetInt ("DidRate", 1);
			Debug.Log ("Declined Option picked");
			break;
		} 
	}

	public void DoTwitterPost() {
		Application.OpenURL ("https://twitter.com/intent/retweet?tweet_id=748889258740617217");
	}

	public void DoFacebookPost() {
		Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fwww.facebook.com%2Felementalsgame%2Fposts%2F142854672803036%3A0");
	}


	void HandleSocialShareResult(ISN_Result res) {
		if(res.IsSucceeded) {
			AnalyticsReporter.Report ("Social", "Success", 1);
			IOSNativePopUpManager.showMessage("Thank you!", "Your support means a lot.");
		}
	}

	public void ShowAd()
	{

		if (Advertisement.IsReady () && PlayerPrefs.GetInt ("AdsState") == 0) {
			PlayerPrefs.SetInt ("ForcedAdCount", PlayerPrefs.GetInt ("ForcedAdCount") + 1);
			Advertisement.Show ("video");
		}

	}
		

	public void ShowRewardedAd()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}
		else
		{
            Alert.instance.Warning ("Can't get free coins.", "You are out of rewarded ads, try a bit later.", 2);
		}
	}

	void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
	{
		string platformName = string.Empty;
		#if UNITY_EDITOR
		platformName = "android";
		#elif UNITY_IOS
		platformName = "ios";
		#elif UNITY_ANDROID
		platformName = "android";
		#endif

		switch (result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			PlayerPrefs.SetInt ("RewardedAdCount", PlayerPrefs.GetInt ("RewardedAdCount") + 1);
			WebApi.Request.Create()
                .AddHash (Shop.Md5Sum (User.instance.id + "YOUR_HASH_SALT"))
				.IncreaseBalance("1", "null", platformName)
				.PurchaseConfirm();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	public void SendEmail() {
		string email = "feedback@studio.example";
		string subject = MyEscapeURL("Community feedback");
		Application.OpenURL("mailto:" + email + "?subject=" + subject);
	}

	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	#endregion

	#region Authentication and user profiles

	public void OpenMain() {
		GameNav.instance.OpenMain();
	}

	public void OpenLogin() {
		GameNav.instance.OpenLogin();
	}

	public void GoBack() {
		GameNav.instance.OpenPreviousItem();
	}

	#endregion
}
