/*
 * Drives the account features end to end and checks the screen against the accounts held by the
 * shared Store. The store answers the game's web requests. Each test presses buttons by sending
 * method calls to scene objects. It then compares what the game shows and saves on the device with
 * the store's record. Account() picks the record for the logged-in user, so assertions can read
 * server state directly. Restart keeps the device folder, which lets tests check what survives a
 * relaunch.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountTests : Fresh
{
	/// <summary>
	/// Reading Store in this initialiser starts the web server once per process. It also points
	/// ProjectConfig.api_base back at it for every new test instance, undoing an address a previous
	/// test changed.
	/// </summary>
	Servers.Store store = Store;

	static void LoadMain()
	{
		SceneManager.LoadScene("Main");
		// One frame is stepped so the freshly loaded scene's scripts run before the test looks up
		// or presses their objects.
		Engine.Step();
	}

	/// <summary>
	/// The Facebook lookup is used only when it finds a record and the user's fb_user_id is
	/// non-empty. Otherwise the record is found by the id string and identity hash, as after an
	/// unlink, where fb_user_id is empty.
	/// </summary>
	static Servers.Account Account() => Store.FindByFacebook(User.instance.fb_user_id) is Servers.Account a && User.instance.fb_user_id != string.Empty ? a : Store.Find(User.instance.id.ToString(), User.instance.identity_hash);

	static void LogIn()
	{
		LoadMain();
		Press("ClickLoginAPI", "User(Clone)");
	}

	[Fact]
	public void ANewAccountIsCreatedKeptOnTheDeviceAndForgottenWithTheCache()
	{
		LoadMain();
		Assert.False(User.instance.is_logged_in);
		Press("Open", "Navigation", "login");
		Press("ClickLoginAPI", "User(Clone)");
		Assert.True(User.instance.is_logged_in);
		Assert.Equal(Account().display_name, User.instance.display_name);
		// The id written to the device file is the one the server gave, which is what lets the
		// session come back after Restart.
		Assert.Equal(User.instance.id, UserDataOnDevice.Load().user_id);
		Assert.Equal("main", GameNav.instance.selectedNavItem.id);

		// Restart keeps persistentDataPath, so the login must be restored from the saved file
		// alone.
		Restart();
		Assert.True(User.instance.is_logged_in);
		Press("Open", "Navigation", "profile");
		Engine.Step();
		Assert.Equal(Account().display_name, Text("Username"));

		Press("Logout", "User(Clone)");
		// Logging out and then clearing the cache removes the saved data, so after the next
		// restart the user is anonymous with id 0.
		Press("ClearUserCache", "Menu");
		Restart();
		Assert.False(User.instance.is_logged_in);
		Assert.Equal(0, User.instance.id);
	}

	[Fact]
	public void AWrongIdentityHashIsRefusedAndShown()
	{
		LogIn();
		// Keeps the real id but saves a forged hash. The game still starts logged in from the
		// file, but its first web request, the rename, is refused by the server and shown as an
		// error.
		UserDataOnDevice.Save(new PersistentUserData { user_id = User.instance.id, identity_hash = "forged", display_name = "Forged" });
		Restart();
		Assert.True(User.instance.is_logged_in);
		User.instance.ChangeUsername("Someone else");
		Assert.Equal("UpdateAccountRequestCallback", Text("Title"));
		Assert.Contains("Wrong user id or identity hash.", Text("Message"));
		Assert.NotNull(GameObject.Find("Error icon"));
	}

	[Fact]
	public void ARefusedConnectionEndsInTheErrorDialogAndSavesNothing()
	{
		// FreePort releases the port it finds, so nothing listens there and the login request
		// meets a refused connection.
		ProjectConfig.api_base = "http://127.0.0.1:" + FreePort() + "/";
		LoadMain();
		Press("ClickLoginAPI", "User(Clone)");
		Assert.False(User.instance.is_logged_in);
		Assert.Contains("Connection refused", Text("Message"));
		Assert.False(File.Exists(UserDataOnDevice.GetUserDataFilePath()));
	}

	[Fact]
	public void TheDisplayNameIsChangedThroughTheWebApiWithinFiveToTwentyLetters()
	{
		LogIn();
		Press("Open", "Navigation", "profile");
		Engine.Step();
		var account = Account();
		// Boundary cases for the length rule: 4 letters are refused, 5 and 20 are accepted, 21 is
		// refused.
		foreach (var (name, accepted) in new[] { ("Abcd", false), ("Abcde", true), (new string('x', 20), true), (new string('y', 21), false) })
		{
			var input = GameObject.Find("Username");
			input.GetComponent<InputField>().text = input.GetComponent<Text>().text = name;
			Engine.Step();
			Press("UpdateDisplayName", "Profile");
			// An accepted name reaches the server's record and leaves the alert's first child
			// inactive. A refused one shows the alert with the Invalid Username title.
			Assert.Equal(accepted, account.display_name == name);
			Assert.Equal(accepted, GameObject.Find("Alert").transform.GetChild(0).gameObject.activeSelf == false);
			if (!accepted) Assert.Equal("Invalid Username", Text("Title"));
			Press("Close", "Alert");
			Engine.Step();
			// After each try the field shows the server's name again, so a refused name is
			// replaced by the last accepted one.
			Assert.Equal(account.display_name, Text("Username"));
		}
	}

	[Fact]
	public void FacebookLogsInAnAccountMadeForItAndLinksAndUnlinksIt()
	{
		LoadMain();
		Press("ClickLoginFB", "User(Clone)");
		Assert.True(User.instance.is_fb_logged_in);
		Assert.Equal(AccessToken.CurrentAccessToken.UserId, Account().fb_user_id);
		Assert.Equal(Account().id, User.instance.id);

		FB.LogOut();
		Press("ClickUnlinkFB", "User(Clone)");
		Assert.Equal("Unlinked from facebook", Text("Title"));
		Assert.Equal(string.Empty, User.instance.fb_user_id);
		// The record found by id and hash also has no Facebook id, showing that the unlink reached
		// the server, not only the local user.
		Assert.Equal(string.Empty, Store.Find(User.instance.id.ToString(), User.instance.identity_hash).fb_user_id);

		Press("ClickLinkFB", "User(Clone)");
		Assert.Equal("Linked with facebook", Text("Title"));
		Assert.Equal(AccessToken.CurrentAccessToken.UserId, User.instance.fb_user_id);
	}

	[Fact]
	public void ACancelledOrFailedFacebookLogInRequestsNothing()
	{
		LoadMain();
		// The first attempt is cancelled and the second fails with an error. After both, nothing
		// is logged in and no device file is written.
		FB.CancelNextLogin = true;
		Press("ClickLoginFB", "User(Clone)");
		FB.NextLoginError = "Network error";
		Press("ClickLoginFB", "User(Clone)");
		Assert.False(User.instance.is_logged_in);
		Assert.False(FB.IsLoggedIn);
		Assert.False(File.Exists(UserDataOnDevice.GetUserDataFilePath()));
	}

	[Fact]
	public void TheStatisticsScreenShowsAllTimeAndRecentGames()
	{
		LogIn();
		var account = Account();
		// Twelve games in order: places 4, 4, 0, 1×5, 2, 2, 3, 3. The recent view counts only the
		// last ten, so the two fourth places drop out (0 FOURTH). The all-time view counts all
		// twelve (2 FOURTH).
		foreach (int place in new[] { 4, 4, 0, 1, 1, 1, 1, 1, 2, 2, 3, 3 }) store.Record(account, place);
		Press("Open", "Navigation", "statistics");
		Engine.Step();
		Assert.Equal("12 GAMES PLAYED", Text("Games played"));
		Assert.Equal("PREVIOUS 10 GAMES", Text("Recent games"));
		Assert.Equal("5  FIRST   |   2  SECCOND   |   2  THIRD   |   0  FOURTH   |   1  CHICKENED OUT", Text("Places"));
		Assert.Equal("1.2", Text("Coefficient"));
		Press("ShowAllTimeHistory", "Statistics");
		// The selected all-time tab is drawn in the bold font and the other tab in the thin one.
		Assert.Equal(("bold", "thin"), (GameObject.Find("All time").GetComponent<Text>().font.name, GameObject.Find("Recent").GetComponent<Text>().font.name));
		Assert.Equal("5  FIRST   |   2  SECCOND   |   2  THIRD   |   2  FOURTH   |   1  CHICKENED OUT", Text("Places"));
		Assert.Equal("1.1", Text("Coefficient"));
	}

	[Fact]
	public void TheAccountsAdsFlagSetsAdsState()
	{
		LoadMain();
		foreach (var (flag, state) in new[] { ("Y", 1), ("N", 0) })
		{
			// The flag "Y" gives ads_is_disabled true and AdsState 1, and "N" gives false and 0.
			User.instance.SetUserDataFromAPI(new WebApi.ResponseUser { id = 3, identity_hash = "h", ads_is_disabled = flag }, null);
			Assert.Equal((state == 1, state), (User.instance.ads_is_disabled, PlayerPrefs.GetInt("AdsState")));
		}
	}
}
