using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog on the screen. Child 0 is the dialog: its child 0 the title, child 1 the message and
/// children 2 to 4 the info, warning and error icons. Close is what its close button calls.
/// </summary>
public class Alert : MonoBehaviour
{
    public static Alert instance;

    public delegate void CloseCallback ();
    CloseCallback on_close;

    void Awake () {
        instance = this;
        transform.GetChild (0).gameObject.SetActive (false);
    }

    public Alert Info (string title, string message, int kind) {
        return Show (title, message, kind);
    }

    public Alert Warning (string title, string message, int kind) {
        return Show (title, message, kind);
    }

    public Alert Error (string title, string message, int kind) {
        return Show (title, message, kind);
    }

    /// <summary>
    /// kind 1 is info, 2 warning and 3 error; a new dialog drops the close callback of the last.
    /// </summary>
    Alert Show (string title, string message, int kind) {
        Transform dialog = transform.GetChild (0);
        dialog.GetChild (0).GetComponent<Text> ().text = title;
        dialog.GetChild (1).GetComponent<Text> ().text = message;
        for (int i = 1; i <= 3; i++)
            dialog.GetChild (1 + i).gameObject.SetActive (i == kind);
        dialog.gameObject.SetActive (true);
        on_close = null;
        Debug.Log ("Alert: " + title + " - " + message);
        return this;
    }

    public void SetOnCloseCallback (CloseCallback callback) {
        on_close = callback;
    }

    /// <summary>
    /// The callback runs once.
    /// </summary>
    public void Close () {
        transform.GetChild (0).gameObject.SetActive (false);
        CloseCallback callback = on_close;
        on_close = null;
        if (callback != null) callback ();
    }
}
