/*
 * Handles the outcomes of login, Facebook and account requests started by User and UserAuth. Each
 * WebApi handler counts a reply as successful only when the transport error string is empty and
 * response.success is set. On success, the reply's user and boosters are copied into User.instance
 * through SetUserDataFromAPI. On failure, the server's messages are shown under the handler's
 * method name. The login, update and reload handlers then invoke the matching delegate on
 * User.instance when one is set. GetDataFromFb and LinkFBCallback run after FacebookWrap's login
 * and start the request whose reply lands in AfterLoginFb or LinkFbRequestCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Reflection;
using Facebook.Unity;

public class UserAuthCallbacks : MonoBehaviour
{

    /// <summary>
    /// Installed as login_callback by GetDataFromFb, so it runs at the end of AfterLoginFb. After a
    /// failure it ends the Facebook session, because ClickLoginFB starts only when no session
    /// exists.
    /// </summary>
    public void AfterLoginAPI (bool success, bool new_account_was_created) {
        Debug.Log ("LoginCallback. Success: " + success);

        if (success) {
            if (User.instance.HasDataOnDevice () == false) {
				User.instance.SaveDataOnDevice (User.instance.id, User.instance.identity_hash);
			}
            GameNav.instance.OpenPreviousItem ();
        } else {
            if (FB.IsLoggedIn) FB.LogOut ();
        }
    }

    public void AfterLoginFb (WebApi.Response response, string www_error) {
        // Example: an empty www_error with response.success true gives success; any error text
        // gives false, and that also forces new_account_was_created false.
        bool success = (www_error == string.Empty && response.success) ? true : false;
        bool new_account_was_created = (success && response.new_account_was_created) ? true : false;
        if (success) {
            User.instance.SetUserDataFromAPI (response.user, response.user_boosters);

			// SetUserDataFromAPI has just saved, so this write happens only if the record still
			// fails HasDataOnDevice, for example when the reply had id 0 and no id was held.
			if (User.instance.HasDataOnDevice () == false) {
				User.instance.SaveDataOnDevice (User.instance.id, User.instance.identity_hash);
			}

            User.instance.SetLoggedInState (true);
            // SetLoggedInState sets the Facebook flag only when the id and name are held, so the
            // flag is forced true here.
            User.instance.SetFBLoggedInState (true);
        } else {
            User.instance.ShowError (response.errorMessages, MethodBase.GetCurrentMethod().Name);
        }

        if (User.instance.login_callback != null) {
            User.instance.login_callback (success, new_account_was_created);
        }
    }

    public void GetDataFromFb (bool success) {
        Debug.Log ("LoginWithFacebookCallback. Success: " + success);

        if (success) {
            if (FB.IsLoggedIn) {
                // Replaces any earlier login_callback, so the reply to LoginFB continues in
                // AfterLoginAPI.
                User.instance.login_callback = new User.LoginCallback (AfterLoginAPI);
                User.instance.auth.LoginFB (FacebookWrap.GetUserID (), FacebookWrap.GetAccessToken ());
            }
        }
    }

    public void LinkFBCallback (bool success) {
        Debug.Log ("LoginWithFacebookCallback. Success: " + success);

        if (success) {
            if (FB.IsLoggedIn) {
                // Links the Facebook id and token to the current account; the reply goes to
                // LinkFbRequestCallback.
                WebApi.Request.Create ()
                    .FbUserId (FacebookWrap.GetUserID ())
                    .FbAccesToken (FacebookWrap.GetAccessToken ())
                    .AddBoostersData ()
                    .AddStatisticsData ()
                    .SetCallback (new WebApi.RequestCallback (LinkFbRequestCallback))
                    .LinkFb ();
            }
        }
    }

    public void LinkFbRequestCallback (WebApi.Response response, string www_error) {
        if (www_error == string.Empty && response.success) {
            // The link reply is not applied directly; ReloadData fetches the account again and
            // ReloadDataRequestCallback stores it.
            User.instance.ReloadData ();
            Alert.instance.Info ("Linked with facebook", "You have been succsesfully linked with Facebook", 1);
        } else {
            User.instance.ShowError (response.errorMessages, MethodBase.GetCurrentMethod().Name);
            // Ending the session lets LinkFB start a fresh Facebook login next time.
            if (FB.IsLoggedIn) FB.LogOut ();
        }
    }

    public void UpdateAccountRequestCallback (WebApi.Response response, string www_error) {
        bool success = (www_error == string.Empty && response.success) ? true : false;
        if (www_error == string.Empty && response.success) {
            User.instance.SetUserDataFromAPI (response.user, response.user_boosters);
        } else {
            User.instance.ShowError (response.errorMessages, MethodBase.GetCurrentMethod().Name);
        }
        // uiUserProfile installs ToggleOkButton here, so its OK button shows after a successful
        // update and hides after a failed one.
        if (User.instance.update_callback != null) User.instance.update_callback (success); // Update account info succeeded
    }

    public void LoginRequestCallback (WebApi.Response response, string www_error) {
        /* Web api callback -  Check server response, do stuff, etc */
        bool success = (www_error == string.Empty && response.success) ? true : false;
        bool new_account_was_created = (success && response.new_account_was_created) ? true : false;
        Debug.Log ("LoginRequestCallback success: " + success);
        if (success) {
            User.instance.SetUserDataFromAPI (response.user, response.user_boosters); // saves data on device
            if (User.instance.HasDataOnDevice () == false) {
				User.instance.SaveDataOnDevice (User.instance.id, User.instance.identity_hash);
			}
            User.instance.SetLoggedInState (true);

            // Navigation goes back only on success.
            GameNav.instance.OpenPreviousItem ();
        } else {
            Debug.LogWarning (success);
            // Wipes the fields and reloads the device record while staying logged out.
            User.instance.SetLoggedInState (false);
            User.instance.ShowError (response.errorMessages, MethodBase.GetCurrentMethod().Name);
        }
        // Execute callback
        if (User.instance.login_callback != null) User.instance.login_callback (success, new_account_was_created);
    }

    public void ReloadDataRequestCallback (WebApi.Response response, string www_error) {
        bool success = (www_error == string.Empty && response.success) ? true : false;
        if (success) {
            User.instance.SetUserDataFromAPI (response.user, response.user_boosters);
        } else {
            User.instance.ShowError (response.errorMessages, MethodBase.GetCurrentMethod().Name);
        }
        // Invoked with the outcome whether or not the reload succeeded.
        if (User.instance.reload_data_callback != null) User.instance.reload_data_callback(success); // reload data succeeded
    }

	public void UnlinkFromFBRequestCallback (WebApi.Response response, string www_error) {
		if (www_error == string.Empty && response.success) {
            Alert.instance.Warning ("Unlinked from facebook", "You have been succsesfully unlinked from Facebook", 2);
			// ClearFbData also rewrites the device record. On failure, the Facebook data and
			// session are left as they were.
			User.instance.ClearFbData ();
			FB.LogOut ();
		}
		else {
            User.instance.ShowError (response.errorMessages, MethodBase.GetCurrentMethod().Name);
		}
	}

}
