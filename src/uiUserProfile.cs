/*
 * Drives the username form. It fills the input with the current name, checks the length, sends the
 * change through User.ChangeUsername and shows or hides the OK button from the result. Update
 * keeps the label matched to User.instance.display_name while logged in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class uiUserProfile : MonoBehaviour
{
    public InputField inputField;
    public Text usernameInput;
    public Button okButton;

    private void Start () {
        InitUsernameForm ();
    }

    private void Update () {
        if (User.instance.is_logged_in && usernameInput.text != User.instance.display_name) usernameInput.text = User.instance.display_name;
    }

    private void InitUsernameForm () {
        if (inputField == null) return;
        inputField.text = User.instance.display_name;
        HideIcon ();
    }

    public void UpdateDisplayName () {
        if (! ValidateTextInput ()) return;
        User.instance.update_callback = new User.UpdateAccountCallback (ToggleOkButton);
        // When logged out, UpdateAccount sends nothing, so the callback never runs and the button
        // keeps its state.
        User.instance.ChangeUsername (inputField.text);
    }

    public void ShowIcon () {
        ToggleOkButton (true);
    }

    public void HideIcon () {
		ToggleOkButton (false);
    }

	public void ToggleOkButton (bool state) {
		okButton.gameObject.SetActive (state);
	}

    public bool ValidateTextInput () {
        int length = inputField.text.Length;
        // Accepts 5 to 20 characters: 4 gives the too-short message, 21 the limit message.
        if (4 < length && length <= 20) {
            return true;
        }
        else {
            string message = length > 20 ? "Username character limit is 20" : "Username must be atleast 5 characters long";
            Alert.instance.Warning ("Invalid Username", message, 2);
            return false;
        }
    }
}
