/*
 * Wraps the Facebook SDK for initialization, login with read permissions, logout, and reads of the
 * current access token and user ID. Login is asynchronous: LoginWithRPCallback reduces the SDK
 * result to one boolean and hands it to login_callback, which must be set before logging in for
 * the caller to learn the outcome. On success it also switches two children of a scene object
 * named "Facebook canvas".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class FacebookWrap:MonoBehaviour {
    public LoginCallback login_callback;

    public delegate void LoginCallback (bool success);

    /// <summary>
    /// The SDK must finish initializing before LogInWithReadPermissions is called.
    /// </summary>
    public void InitFB () {
        if (FB.IsInitialized)
            return;

        FB.Init (this.OnInitComplete, this.OnHideUnity);
    }

    void OnInitComplete()
    {
        Debug.Log("Facebook initialized: true");        
    }

    void OnHideUnity(bool isGameShown) {
        
    }

    public void LogInWithReadPermissions ()
    {
        Debug.Log ("1");
        FB.LogInWithReadPermissions( new List<string> () {"public_profile", "email","user_friends"}, LoginWithRPCallback);
    }

    /// <summary>
    /// Checks, in order, for a null result, an error, a cancel, and then a non-empty raw result,
    /// which alone counts as success. isDone makes the first match win.
    /// </summary>
    void LoginWithRPCallback(IResult result)
    {        
        Debug.Log ("2");

        bool success = false;
        bool isDone = false;

        if (!isDone && result == null) {
			
            success = false;
            isDone = true;

            Debug.Log ("3");
        }

        if (!isDone) {

            Debug.Log ("4");

            if (!string.IsNullOrEmpty (result.Error)) {
                Debug.Log (result.Error);
                success = false;
                isDone = true;

                Debug.Log ("5");

            } else if (result.Cancelled) {
                Debug.Log (result.Error);
                success = false;
                isDone = true;

                Debug.Log ("6");

            } else if (!string.IsNullOrEmpty (result.RawResult)) {

                Debug.Log ("7");
                                
                Debug.Log (result.Error);

                // Child 1 is hidden and child 2 is shown, so their order under the canvas matters.
                if (GameObject.Find ("Facebook canvas") != null) {
                    (GameObject.Find("Facebook canvas").transform.GetChild (1).gameObject).SetActive (false);
                    (GameObject.Find("Facebook canvas").transform.GetChild (2).gameObject).SetActive (true);
                }

                success = true;
                isDone = true;

            } else {
                Debug.Log ("8");
                success = false;
                isDone = true;
            }
        }

        if (login_callback != null) {

            Debug.Log ("9");
            login_callback (success);
        }
    }

    public void Logout() {
        FB.LogOut();
    }

    /// <summary>
    /// Both getters return string.Empty rather than null when no one is logged in or no token
    /// exists.
    /// </summary>
    public static string GetAccessToken() {
        string access_token = string.Empty;

        if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
            access_token = AccessToken.CurrentAccessToken.TokenString;

        return access_token;
    }

    public static string GetUserID() {
        string userID = string.Empty;

        if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
            userID = AccessToken.CurrentAccessToken.UserId;

        return userID;
    }
}
