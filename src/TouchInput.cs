using UnityEngine;

/// <summary>
/// Sits on the camera. While the pointer is held it casts a ray through it and sends OnTouchStay to
/// the object hit and OnTouchExit to the one it left; on release the last one gets OnTouchUp.
/// </summary>
public class TouchInput : MonoBehaviour
{
    GameObject touched;

    void Update () {
        if (Input.GetMouseButton (0)) {
            RaycastHit hit;
            GameObject now = null;
            if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit))
                now = hit.transform.gameObject;
            if (touched != null && touched != now)
                touched.SendMessage ("OnTouchExit");
            touched = now;
            if (touched != null)
                touched.SendMessage ("OnTouchStay");
        }
        else if (Input.GetMouseButtonUp (0) && touched != null) {
            touched.SendMessage ("OnTouchUp");
            touched = null;
        }
    }
}
