/*
 * Plays button sounds only while the "Sound fx state" preference is 0: element 0 on press, element
 * 1 on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiSounds : MonoBehaviour {

    public AudioSource[] sounds;
	
    public void RegularButtonDown() {
        if (PlayerPrefs.GetInt("Sound fx state") == 0) {
            sounds[0].Play();
        }
    }
    public void RegularButtonUp() {
        if (PlayerPrefs.GetInt("Sound fx state") == 0) {
            sounds[1].Play();
        }
    }
}
