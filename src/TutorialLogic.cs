/*
 * Tracks tutorial progress and shows the current step's hint in a panel. Start turns the tutorial
 * on from step 0 unless the "Tutorial" pref is already 1. Each frame up to step 4, Update shows
 * only the current step's entries in two parallel lists and shows the hint container only while
 * the game is paused and the tutorial is on. At step 4 it stores the pref as 1 and shows a closing
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
 using UnityEngine.SceneManagement;
public class TutorialLogic : MonoBehaviour
{
    public GameObject step_info;
    public static int tutorial_step;
    /// <summary>
    /// Static and public, so it can be read without a reference to this component; it is false when
    /// the "Tutorial" pref was already 1 at Start.
    /// </summary>
    public static bool tutorial_state = false;
    // Use this for initialization
    void Start()
    { 
        if(PlayerPrefs.GetInt("Tutorial") == 1)
        {
            tutorial_state = false;
        }
        else
        {
            tutorial_state = true;
            tutorial_step = 0;
        }
      
    }

    // Update is called once per frame
    void Update()
    {
        if(tutorial_step <= 4)
        {
            // The child count of list 0 bounds the loop for both lists, so list 1 (child 1 of
            // step_info's child 2) needs at least as many children.
            for (int i = 0; i < step_info.transform.GetChild(2).transform.GetChild(0).transform.childCount; i ++)
            {
                if (i == tutorial_step)
                {
                    step_info.transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                    step_info.transform.GetChild(2).transform.GetChild(1).transform.GetChild(i).gameObject.SetActive(true);
            }
                else
                {
                    step_info.transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(false);
                    step_info.transform.GetChild(2).transform.GetChild(1).transform.GetChild(i).gameObject.SetActive(false);
            }
            }
            if (Time.timeScale == 0)
            {
                step_info.transform.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                step_info.transform.GetChild(2).gameObject.SetActive(false);
            }
            if (tutorial_state == false)
            {
                step_info.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                step_info.transform.GetChild(0).gameObject.SetActive(false);
            }
            // Incrementing to 5 ends the whole block, so the pref is written and child 3 is shown
            // only once.
            if (tutorial_step == 4)
            {
                PlayerPrefs.SetInt("Tutorial", 1);
                step_info.transform.GetChild(3).gameObject.SetActive(true);
                tutorial_step++;
            }
        }
}
}
