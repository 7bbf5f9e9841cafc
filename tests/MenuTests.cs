/*
 * Exercises the menu in the Main and Offline scenes: sound switches, screen and scene navigation,
 * rewarded and forced ads, rating, and the sharing buttons. Buttons are pressed through Press,
 * which sends the method to the named object. Results are read from PlayerPrefs, which objects are
 * active, which audio sources play, and the alpha of button labels. Printed captures console
 * output for actions whose only visible effect is a printed line.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Fresh
{
	static void LoadMain()
	{
		SceneManager.LoadScene("Main");
		Engine.Step();
	}

	/// <summary>
	/// Index 0 is the music that plays in the menu, and index 1 is the music that plays in the
	/// offline game, as the assertions below show.
	/// </summary>
	static AudioSource[] Music => GameObject.Find("NetworkObject(Clone)").GetComponent<AsynchronousClient>().music;

	/// <summary>
	/// The label's alpha as a byte: 255 while the setting is on and 50 while it is off.
	/// </summary>
	static byte Alpha(string button) => ((Color32)GameObject.Find(button).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color).a;

	/// <summary>
	/// GameObject.Find returns only active objects, so this reports whether the screen is shown.
	/// </summary>
	static bool Active(string name) => GameObject.Find(name) != null;

	/// <summary>
	/// Swaps Console.Out for a StringWriter and restores it in finally, even if the action throws,
	/// then returns everything written meanwhile.
	/// </summary>
	static string Printed(Action action)
	{
		var original = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(original); }
		return printed.ToString();
	}

	[Fact]
	public void MusicAndSoundSwitchOffAndOnAndMusicFollowsTheScene()
	{
		LoadMain();
		Press("Open", "Navigation", "settings");
		Engine.Step();
		Assert.Equal((true, false), (Music[0].isPlaying, Music[1].isPlaying));
		Press("MusicState", "Music");
		Press("SoundFxState", "Sound fx");
		Engine.Step();
		// With both switched off, neither track plays and both labels are dimmed, and a button
		// press then plays no click sound.
		Assert.Equal((false, false, 50, 50), (Music[0].isPlaying, Music[1].isPlaying, Alpha("Music"), Alpha("Sound fx")));
		Press("RegularButtonDown", "Menu");
		Assert.False(GameObject.Find("Button sounds").transform.GetChild(0).GetComponent<AudioSource>().isPlaying);

		Press("MusicState", "Music");
		Press("SoundFxState", "Sound fx");
		// Switching both back on makes the button-up press play the second child of Button sounds.
		Press("RegularButtonUp", "Menu");
		Engine.Step();
		Assert.Equal((true, 255, 255), (Music[0].isPlaying, Alpha("Music"), Alpha("Sound fx")));
		Assert.True(GameObject.Find("Button sounds").transform.GetChild(1).GetComponent<AudioSource>().isPlaying);

		// Tutorial set to 1 marks the tutorial done, so the offline game starts without its paused
		// hints.
		PlayerPrefs.SetInt("Tutorial", 1);
		Press("OpenOffline", "Menu");
		Engine.Step();
		Assert.Equal((false, true), (Music[0].isPlaying, Music[1].isPlaying));
		var field = GameObject.Find("Battle field");
		var players = field.GetComponent<PowerUpManager>().players;
		// A stored 0 lets the pin's sound_fx[12] play, and a stored 1 keeps it silent.
		foreach (int state in new[] { 1, 0 })
		{
			PlayerPrefs.SetInt("Sound fx state", state);
			field.GetComponent<Pin>().Execute(Engine.CreatePrefab("Pin"), players, PowerUpManager.sequence, 0, 7, 2);
			Run(0.6f);
			Assert.Equal(state == 0, field.GetComponent<PowerUpManager>().sound_fx[12].isPlaying);
		}
	}

	[Fact]
	public void TheButtonsNavigateBetweenScreensAndScenes()
	{
		LoadMain();
		Press("OpenLogin", "Menu");
		Assert.True(Active("Login"));
		Press("Open", "Navigation", "statistics");
		// GoBack after opening statistics returns to the Login screen that was shown before.
		Press("GoBack", "Menu");
		Assert.True(Active("Login"));
		Press("OpenMain", "Menu");
		Assert.True(Active("Main menu"));
		Press("OpenNavigation", "Menu");
		Assert.Equal("Main", SceneManager.GetActiveScene().name);

		PlayerPrefs.SetInt("Tutorial", 1);
		Press("OpenOffline", "Menu");
		Engine.Step();
		var ui = GameObject.Find("Buttons").GetComponent<uiFunctions>();
		(bool, bool, bool, bool, bool) Shown() => (ui.hud.gameObject.activeSelf, ui.settings.gameObject.activeSelf, ui.game_settings.gameObject.activeSelf, ui.rect1.gameObject.activeSelf, ui.rect2.gameObject.activeSelf);
		Press("ShowGameSettings", "Buttons");
		Assert.Equal((false, false, true, true, false), Shown());
		Press("ShowGameHud", "Buttons");
		Assert.Equal((true, false, false, false, true), Shown());
		Press("Open", "Navigation", "shop");
		Press("ShowGameSettings", "Buttons");
		Press("ShowGameHud", "Buttons");
		// After the shop has been opened, ShowGameHud leaves game settings and rect2 shown and the
		// hud hidden.
		Assert.Equal((false, false, true, false, true), Shown());
		ui.settings.gameObject.SetActive(true);
		Press("Open", "Navigation", "coin_shop");
		Press("ShowGameHud", "Buttons");
		// After the coin shop has been opened, ShowGameHud shows the hud, hides the settings, and
		// keeps game settings shown.
		Assert.Equal((true, false, true, false, true), Shown());
		ui.settings.gameObject.SetActive(true);
		Press("ShowHud", "Buttons");
		Assert.Equal((true, false), (ui.hud.gameObject.activeSelf, ui.settings.gameObject.activeSelf));

		Press("OpenNavigation", "Buttons");
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Press("OpenOffline", "Menu");
		// Closing the offline game returns to the Main scene.
		Press("CloseOffline", "Buttons");
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ARewardedAdPaysACoinThroughTheWebApiAndNoAdMeansAWarning()
	{
		var store = Store;
		LoadMain();
		Press("ClickLoginAPI", "User(Clone)");
		var account = store.Find(User.instance.id.ToString(), User.instance.identity_hash);
		Press("ShowRewardedAd", "Menu");
		// With no ad ready, the press ends in a warning dialog and nothing is paid.
		Assert.Equal("Can't get free coins.", Text("Title"));

		(Advertisement.Ready, Advertisement.Result) = (true, ShowResult.Finished);
		// A finished ad adds one coin to the server's record and counts one rewarded ad on the
		// device.
		Press("ShowRewardedAd", "Menu");
		Assert.Equal((1, 1), (account.balance, PlayerPrefs.GetInt("RewardedAdCount")));
		string salt = Servers.WebApiServer.HashSalt;
		// With a different salt the server refuses the next reward, so the balance stays 1. The
		// static salt is restored in finally so other tests see the original.
		Servers.WebApiServer.HashSalt = "another salt";
		try { Press("ShowRewardedAd", "Menu"); }
		finally { Servers.WebApiServer.HashSalt = salt; }
		Assert.Equal(1, account.balance);
	}

	[Fact]
	public void TheForcedAdShowsOnlyForAWeekOldAccountOnEverySecondGameWithAdsOnAndReady()
	{
		var store = Store;
		// The first case shows the ad. Each other case changes one condition: an account only 6
		// days old, times_played 0, ads disabled, or no ad ready.
		foreach (var (days, played, adsOff, ready, shown) in new[] { (8, 1, false, true, true), (6, 1, false, true, false), (8, 0, false, true, false), (8, 1, true, true, false), (8, 1, false, false, false) })
		{
			Engine.Reset();
			MyNetworkManager.ClientEstablished = false;
			// Prefs and device data are wiped for each case, so counters start at zero and a new
			// account is created.
			PlayerPrefs.DeleteAll();
			UserDataOnDevice.Clear();
			LoadMain();
			Press("ClickLoginAPI", "User(Clone)");
			var account = store.Find(User.instance.id.ToString(), User.instance.identity_hash);
			(account.created_at, account.ads_is_disabled) = ((int)DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeSeconds(), adsOff ? "Y" : "N");
			// ReloadData picks up the changed creation time and ads flag from the server before
			// the checks.
			User.instance.ReloadData();
			(DayCounter.times_played, Advertisement.Ready) = (played, ready);
			PlayerPrefs.SetInt("Tutorial", 1);
			Press("OpenOffline", "Menu");
			Press("OpenNavigation", "Buttons");
			Press("CheckForAds", "Menu");
			Assert.Equal(shown ? 2 : 0, PlayerPrefs.GetInt("ForcedAdCount"));
		}
	}

	[Fact]
	public void EachRateAnswerIsKeptAndTheSharingButtonsOpenTheirAddresses()
	{
		LoadMain();
		MobileNativeRateUs.Answer = MNDialogResult.REMIND;
		Press("DoAppRating", "Menu");
		Press("DoAppRating", "Menu");
		// Two REMIND answers leave DidRate at 0 and raise WeekMultiplyer to 2.
		Assert.Equal((0, 2), (PlayerPrefs.GetInt("DidRate"), PlayerPrefs.GetInt("WeekMultiplyer")));
		MobileNativeRateUs.Answer = MNDialogResult.RATED;
		Assert.Contains("Message: Result / RATED button pressed", Printed(() => Press("DoAppRating", "Menu")));
		Assert.Equal(1, PlayerPrefs.GetInt("DidRate"));
		PlayerPrefs.SetInt("DidRate", 0);
		MobileNativeRateUs.Answer = MNDialogResult.DECLINED;
		Press("DoAppRating", "Menu");
		// After DidRate is reset, a DECLINED answer also sets it to 1, as RATED did.
		Assert.Equal(1, PlayerPrefs.GetInt("DidRate"));

		// Each sharing button is checked only by the address prefix it prints on the console.
		Assert.Contains("OpenURL: mailto:feedback@studio.example?subject=Community%20feedback", Printed(() => Press("SendEmail", "Menu")));
		Assert.Contains("OpenURL: https://twitter.com/intent/retweet?tweet_id=", Printed(() => Press("DoTwitterPost", "Menu")));
		Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=", Printed(() => Press("DoFacebookPost", "Menu")));
		// Without Everyplay support, stopping the recording prints nothing. With support, it opens
		// the sharing dialog.
		Assert.Equal(string.Empty, Printed(() => Press("StopRecordingGameplay", "Menu")));
		Everyplay.Supported = true;
		Assert.Contains("Everyplay: sharing dialog", Printed(() => Press("StopRecordingGameplay", "Menu")));
	}
}
