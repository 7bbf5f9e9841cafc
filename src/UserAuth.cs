/*
 * Starts the login, Facebook link and unlink flows for User.instance and sends the matching WebApi
 * requests; reply handling is left to the UserAuthCallbacks in callbacks. Facebook is initialised
 * in Start. Update redoes the device restore once, when a stored record exists but the user is not
 * logged in. Facebook sign-in has two steps: FacebookWrap logs in and reports to a
 * UserAuthCallbacks method, which then calls LoginFB to exchange the Facebook id and token for an
 * account.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;


public class UserAuth : MonoBehaviour
{
    public UserAuthCallbacks callbacks;
    public FacebookWrap fb_wrap;
    public NetworkFunctions networkFunctions;
    /// <summary>
    /// Set after the first automatic attempt, so Update triggers Login at most once for this
    /// component.
    /// </summary>
    private bool attemptedToLogin;

    void Start () {
       fb_wrap.InitFB ();
    }

    void Update () {
        if (attemptedToLogin) return;
		if (User.instance == null) return;
        if (! User.instance.HasDataOnDevice ()) return;
        if (User.instance.is_logged_in) return;
        // Login only reruns User.initialize, which restores from the device without contacting the
        // server.
        Login ();
        attemptedToLogin = true;
    }

    public void ClickLogin () {
        LoginAPI ();
    }

	public void ClickLoginAPI () {
		LoginAPI ();
	}

    public void ClickLoginFB () {
		Debug.Log("FB.IsInitialized" + FB.IsInitialized);
		Debug.Log("FB.IsLoggedIn" + FB.IsLoggedIn);
        // Starts only when the SDK is ready and no Facebook session exists; otherwise the click
        // does nothing. GetDataFromFb continues the flow.
        if (FB.IsInitialized == true && FB.IsLoggedIn == false) {
            fb_wrap.login_callback = new FacebookWrap.LoginCallback (callbacks.GetDataFromFb);
            fb_wrap.LogInWithReadPermissions ();
        }
    }

	public void ClickLinkFB () {
		LinkFB();
	}

	public void ClickUnlinkFB () {
		UnlinkFB();
	}



    public void Login () {
        User.instance.initialize ();
    }

    public void LoginFB (string fb_user_id, string fb_access_token) {
        // When already Facebook-logged-in, no request is sent.
        if (User.instance.is_fb_logged_in == true) {
            // Return previous succ status
            if (User.instance.login_callback != null) {
                User.instance.login_callback (false, false);
            }
        } else {
            /* Context differences on call - athentication callback does different callback handling */
            WebApi.Request.Create ()
                .FbUserId (fb_user_id)
                .FbAccesToken (fb_access_token)
                .AutoCreateAccount ()
				.AutoLinkFB ()
                .AddBoostersData ()
                .SetCallback (new WebApi.RequestCallback (callbacks.AfterLoginFb))
                .GetAccount ();
        }
    }

    public void LoginAPI () {
        /* Web api connection - compose arguments */

		if (User.instance.is_logged_in == true) {
			return;
		}

		// Hides child 1 and shows child 2 of this scene object when it exists; the indices depend
		// on the scene hierarchy.
		if (GameObject.Find ("Facebook canvas") != null) {
			GameObject.Find ("Facebook canvas").transform.GetChild (1).gameObject.SetActive (false);
			GameObject.Find ("Facebook canvas").transform.GetChild (2).gameObject.SetActive (true);
		}


        WebApi.Request request = WebApi.Request.Create ();
        request.AutoCreateAccount ()
            .AddBoostersData ()
            .AddStatisticsData ()
            .SetCallback (new WebApi.RequestCallback (callbacks.LoginRequestCallback));
        // A known id means the account is fetched, while id 0 creates a new one; both replies go
        // to LoginRequestCallback.
        if (User.instance.id > 0) {
            request.GetAccount ();
        }
        else {
            request.CreateAccount ();
        }
    }


	public void LinkFB () {
		if(User.instance.is_fb_logged_in == true) {
            WebApi.Request.Create ().LinkFb ();
	   		return;
		}
        // Logs into Facebook first; LinkFBCallback then sends the link request with the Facebook
        // id and token.
        if (FB.IsInitialized == true && FB.IsLoggedIn == false) {
            fb_wrap.login_callback = new FacebookWrap.LoginCallback (callbacks.LinkFBCallback);
            fb_wrap.LogInWithReadPermissions ();
        }
	}

	public void UnlinkFB () {
		
		// Needs a logged-in account. On success, UnlinkFromFBRequestCallback clears the Facebook
		// data.
		if (User.instance.is_logged_in == false) {
			return;
		}
		WebApi.Request.Create ()
            .SetCallback (new WebApi.RequestCallback (callbacks.UnlinkFromFBRequestCallback))
            .UnlinkFb ();
	}





	/// <summary>
	/// Resets only the in-memory fields; the device record stays, so a later initialize can restore
	/// the account.
	/// </summary>
	public void Logout () {
		User.instance.ClearUserData ();
	}
}
