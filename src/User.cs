/*
 * Holds the player's account state as one object that survives scene loads, and keeps it in step
 * with the device store and the web API. On start, initialize wipes the fields, reads back
 * whatever UserDataOnDevice holds, and marks the user logged in when an id and identity hash are
 * present. Server replies handled in UserAuthCallbacks arrive through SetUserDataFromAPI, which
 * overwrites the fields and writes them back to the device. Update and reload requests go out
 * through WebApi with handlers from auth.callbacks. Results reach callers through the public
 * delegate fields, each invoked only when not null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class User : MonoBehaviour
{
    /// <summary>
    /// Its callbacks object receives the replies to UpdateAccount and ReloadData, so it must be
    /// assigned before either is called.
    /// </summary>
    public UserAuth auth;
    /* delegate & callback */
    public delegate void LoginCallback(bool success, bool new_acccount_was_created);
    public delegate void CreateAccountCallback(bool success);
    public delegate void ReloadDataCallback(bool success);
    public delegate void UpdateAccountCallback(bool success);

    /// <summary>
    /// Assigned by whichever flow starts a login, and invoked with (success, new account created);
    /// UserAuth.LoginFB passes (false, false) when the user is already Facebook-logged-in.
    /// </summary>
    public LoginCallback login_callback;
    public CreateAccountCallback create_account_callback;
    public ReloadDataCallback reload_data_callback;
    public UpdateAccountCallback update_callback;
    /* delegate & callback */
    public bool is_logged_in { get; private set; }
    public bool is_fb_logged_in { get; private set; }

    public int id { get; private set; }
	public int created_at { get; private set; }
	public int updated_at { get; private set; }
    public string identity_hash { get; private set; }
    public string fb_user_id { get; private set; }
    public string fb_user_name { get; set; }
    public string fb_access_token { get; set; }
    public string display_name { get; private set; }
    public string model_name { get; private set; }
    public int balance { get; private set; }
    public bool ads_is_disabled { get; private set; }
    public WebApi.ResponseUserBooster[] boosters { get; private set; }
    /// <summary>
    /// The classes here reach the user through this field; it holds the last User whose Awake ran.
    /// </summary>
    public static User instance;

    private void Awake () {
        DontDestroyOnLoad (gameObject);
        instance = this;
        initialize ();
    }

    /// <summary>
    /// UserAuth.Login also calls this to redo the restore. ClearUserData resets is_logged_in first,
    /// so the logged-in flag depends only on the id and hash just read from the device.
    /// </summary>
    public void initialize () {
        Debug.Log ("User initialized: true");
        ClearUserData ();
        SetUserDataFromDevice ();
        if (HasAuthData ()) SetLoggedInState (true);
    }

    public void terminate () {

    }

    /// <summary>
    /// The Facebook flag follows state only when both the Facebook id and name are non-empty.
    /// Passing false wipes the fields and reloads the device copy, so id and hash come back from
    /// storage while is_logged_in stays false.
    /// </summary>
    public void SetLoggedInState (bool state) {
        is_logged_in = state;
        if (HasFbAuthData ()) is_fb_logged_in = state;
        if (! state) {
            ClearUserData ();
            SetUserDataFromDevice ();
        }
    }

    public void SetFBLoggedInState (bool state) {
        is_fb_logged_in = state;
    }

    /// <summary>
    /// Changes memory only; the device record is untouched. Booster entries are set to their
    /// default values, but the array keeps its length.
    /// </summary>
    public void ClearUserData () {
        is_logged_in = false;
        is_fb_logged_in = false;

        id = 0;
		identity_hash = string.Empty;
        fb_user_id = string.Empty;
		fb_user_name = string.Empty;
		fb_access_token = string.Empty;
		display_name = string.Empty;
		model_name = string.Empty;
        balance = 0;
		ads_is_disabled = false;
		created_at = 0;
		updated_at = 0;
		if (boosters != null) {
			System.Array.Clear (boosters, 0, boosters.Length);
		}
    }

    public void SetUserDataFromAPI (WebApi.ResponseUser user, WebApi.ResponseUserBooster[] user_boosters) {

        // The identity is taken only when both parts are valid, so a reply with id 0 keeps the id
        // and hash already held.
        if (user.id > 0 && user.identity_hash != null && user.identity_hash != string.Empty) {
            id = user.id;
            identity_hash = user.identity_hash;
        }
        // A non-empty Facebook name sets the flag, but an empty one leaves it as it was.
        if (user.fb_user_name != null && user.fb_user_name != string.Empty) is_fb_logged_in = true;
		fb_user_id = user.fb_user_id;
		fb_user_name = user.fb_user_name;
		display_name = user.display_name;
		model_name = user.model_name;
		balance = user.balance;
		// The API sends this flag as a string; only exactly "Y" counts as true.
		ads_is_disabled = user.ads_is_disabled == "Y" ? true : false;
		created_at = user.created_at;
		updated_at = user.updated_at;
		boosters = user_boosters;
        // Persists the merged state, so the device copy follows the last applied server reply.
        SaveDataOnDevice (id, identity_hash);
		DayCounter.GetTime (user.created_at);
        /* Disable or enable ads for the game */
		if (ads_is_disabled == true) {
            // 1 means ads are off; uiFunctions.ShowAd plays forced ads only while this key is 0.
            PlayerPrefs.SetInt ("AdsState", 1);
		} else {
			PlayerPrefs.SetInt ("AdsState", 0);
		}
    }

    /// <summary>
    /// Leaves the fields untouched when no valid record is stored. is_fb_logged_in and
    /// fb_access_token are not restored here.
    /// </summary>
    private void SetUserDataFromDevice () {
        if (! HasDataOnDevice ()) return;
        PersistentUserData user = GetDataOnDevice ();
		id = user.user_id;
		identity_hash = user.identity_hash;
		fb_user_id = user.fb_user_id;
		fb_user_name = user.fb_user_name;
		display_name = user.display_name;
		model_name = user.model_name;
		balance = user.balance;
		ads_is_disabled = user.ads_is_disabled;
		created_at = user.created_at;
		updated_at = user.updated_at;
    }

	/// <summary>
	/// The id and hash come from the parameters and everything else from the current fields; the
	/// access token is not stored.
	/// </summary>
	public void SaveDataOnDevice (int id, string identity_hash) {
        UserDataOnDevice.Save (new PersistentUserData {
			user_id = id,
            identity_hash = identity_hash,
            fb_user_id = fb_user_id,
			fb_user_name = fb_user_name,
            display_name = display_name,
            model_name = model_name,
            balance = balance,
            ads_is_disabled = ads_is_disabled,
            created_at = created_at,
			updated_at = updated_at,
        });
	}

    /// <summary>
    /// Does nothing while logged out, and in that case update_callback is not invoked. The reply
    /// goes to UpdateAccountRequestCallback.
    /// </summary>
    public void UpdateAccount (Dictionary <string, string> data) {
        if (!is_logged_in) return;
        WebApi.Request.Create ()
            .Load (data)
            .SetCallback(new WebApi.RequestCallback(auth.callbacks.UpdateAccountRequestCallback))
            .UpdateAccount ();
    }

    /// <summary>
    /// No length check is made here; uiUserProfile validates the name before calling this.
    /// </summary>
    public void ChangeUsername(string newDisplayName){
        Dictionary<string, string> data = new Dictionary<string, string> ();
        data.Add ("display_name", newDisplayName);
        UpdateAccount (data);
    }

    public void ReloadData () {
        // A stored record alone is enough to request the account; the request fails only when
        // there is neither a session nor a record.
        if (! is_logged_in && ! HasDataOnDevice ()) {
            if (reload_data_callback != null) reload_data_callback (false); // failed to reload data
            return;
        }
        WebApi.Request.Create ()
            .AddBoostersData ()
            .SetCallback (new WebApi.RequestCallback (auth.callbacks.ReloadDataRequestCallback))
            .GetAccount ();
    }

    /// <summary>
    /// Each message gets a blank line in front, so ["a", "b"] becomes "\n\na\n\nb". A null list
    /// shows nothing.
    /// </summary>
    public void ShowError (List <string> message, string title = "Error") {
        if (message == null) return;
        string alert_message = string.Empty;
        foreach (string e in message) alert_message += "\n\n" + e.ToString ();
        Alert.instance.Error (title, alert_message, 3);
    }

	public PersistentUserData GetDataOnDevice () {
        return UserDataOnDevice.Load ();
	}

	public bool HasDataOnDevice () {
        // Loads from the store on each call rather than reading the in-memory fields.
        PersistentUserData user = GetDataOnDevice ();
		if (user != null && user.user_id != 0 && user.identity_hash != string.Empty) {
			return true;
		}
		return false;
	}

    public bool HasAuthData () {
        // Checks the in-memory fields, not the device store.
        if (id > 0 && identity_hash != null && identity_hash != string.Empty) return true;
        return false;
    }

    public bool HasFbAuthData () {
        if (fb_user_id != string.Empty && fb_user_name != string.Empty) return true;
        return false;
    }

    /// <summary>
    /// Needs the Facebook id and name checked by HasFbAuthData plus a non-empty access token.
    /// </summary>
    public bool HasFbData () {
        if (HasFbAuthData () && fb_access_token != string.Empty) return true;
        return false;
    }

    public void ClearFbData () {
        is_fb_logged_in = false;
        fb_user_id = string.Empty;
		fb_user_name = string.Empty;
		fb_access_token = string.Empty;
        // Rewrites the device record so the unlink outlasts a restart; the other account fields
        // are kept.
        SaveDataOnDevice (id, identity_hash);
    }
}
