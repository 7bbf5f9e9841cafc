/*
 * Turns per-player perk counters into visuals and combat values every frame while the object's
 * Health is above zero. A counter above zero means its perk is on, and other code counts them down
 * through DecreasePerks. Active perks tint their indicator in a colour picked by the object's
 * name, and inactive ones get a shared faint tint. Rage and triple_jump also set attack_strength
 * and extra_length for other code to read. TakeAwayPerks clears most counters at once.
 */
using UnityEngine;
using UnityEngine.UI;


public class PerkManager : MonoBehaviour {

	/// <summary>
	/// Children 0 to 3 hold the shield, rage, invisibility and triple_jump indicators, and each
	/// needs both an Image and an Animation component.
	/// </summary>
	public GameObject perk_indicators;
	public int invisibility;
	public int shield;
	public int freeze;
	public int rage;
	public int triple_jump;
	/// <summary>
	/// Update rewrites this to 2 while rage is above zero and to 1 otherwise, so the initializer
	/// only matters before the first living frame.
	/// </summary>
	public int attack_strength = 1;
	public int extra_length;

	public Material frozen;
	public Material green;
	public Material blue;
	public Material red;
	public Material yellow;
	public Material red_yellow_shield;
	public Material blue_green_shield;

	public Shader outlined;
	public Shader regular;

	void Start () {
		invisibility = 0;
		shield = 0;
		freeze = 0;
		rage = 0;
		triple_jump = 0;
	}
	
	void Update () {
	
		// A dead player's visuals are left as they were on its last living frame, including any
		// scale, material and shader set below.
		if (this.gameObject.GetComponent<Health>().health > 0) {
				
			// Play is called on every frame the counter is exactly 1, which is one DecreasePerks
			// call from turning off; any other value stops the clip.
			if (invisibility == 1) {
				perk_indicators.transform.GetChild(2).GetComponent<Animation>().Play();
			} else {
				perk_indicators.transform.GetChild(2).GetComponent<Animation>().Stop();
			}

			if (invisibility > 0) {
				// Invisibility hides the model object GetChild(1).GetChild(3); the rage, freeze
				// and shield branches below still change that hidden object.
				this.transform.GetChild(1).transform.GetChild (3).gameObject.SetActive(false);

				// The tint is chosen by exact object name, so an object with none of the four
				// names keeps whatever colour the indicator already had.
				if (this.gameObject.name == "Player Green") {
					perk_indicators.transform.GetChild(2).GetComponent<Image>().color = new Color32(120,194,155,255);
				} 

				if (this.gameObject.name == "Player Blue") {
					perk_indicators.transform.GetChild(2).GetComponent<Image>().color = new Color32(147,180,232,255);
				} 

				if (this.gameObject.name == "Player Red") {
					perk_indicators.transform.GetChild(2).GetComponent<Image>().color = new Color32(255,120,122,255);
				} 

				if (this.gameObject.name == "Player Yellow") {
					perk_indicators.transform.GetChild(2).GetComponent<Image>().color = new Color32(255,176,98,255);
				} 

			} else {
				this.transform.GetChild(1).transform.GetChild (3).gameObject.SetActive(true);
				perk_indicators.transform.GetChild(2).GetComponent<Image>().color = new Color32(225,225,225,25);
			}

			if (rage == 1) {
				perk_indicators.transform.GetChild(1).GetComponent<Animation>().Play();
			} else {
				perk_indicators.transform.GetChild(1).GetComponent<Animation>().Stop();
			}

			if (rage > 0) {
				attack_strength = 2;
				// Lerp closes a fraction of the remaining gap each frame. At 60 fps the factor is
				// about 0.042, so from scale 1 the first frame gives 1 + 0.25 × 0.042 ≈ 1.010,
				// easing toward 1.25.
				this.transform.GetChild(1).transform.GetChild (3).transform.localScale = Vector3.Lerp (this.transform.GetChild(1).transform.GetChild (3).transform.localScale,new Vector3(1.25f,1.25f,1.25f),Time.deltaTime*2.5f);

				if (this.gameObject.name == "Player Green") {
					perk_indicators.transform.GetChild(1).GetComponent<Image>().color = new Color32(120,194,155,255);
				} 

				if (this.gameObject.name == "Player Blue") {
					perk_indicators.transform.GetChild(1).GetComponent<Image>().color = new Color32(147,180,232,255);
				} 

				if (this.gameObject.name == "Player Red") {
					perk_indicators.transform.GetChild(1).GetComponent<Image>().color = new Color32(255,120,122,255);
				} 

				if (this.gameObject.name == "Player Yellow") {
					perk_indicators.transform.GetChild(1).GetComponent<Image>().color = new Color32(255,176,98,255);
				} 
			} else {
				attack_strength = 1;
				this.transform.GetChild(1).transform.GetChild (3).transform.localScale = Vector3.Lerp (this.transform.GetChild(1).transform.GetChild (3).transform.localScale,new Vector3(1,1,1),Time.deltaTime*2.5f);
				perk_indicators.transform.GetChild(1).GetComponent<Image>().color = new Color32(225,225,225,25);
			}

			if (triple_jump == 1) {
				perk_indicators.transform.GetChild(3).GetComponent<Animation>().Play();
			} else {
				perk_indicators.transform.GetChild(3).GetComponent<Animation>().Stop();
			}

			if (triple_jump > 0) {
				extra_length = 1;

				if (this.gameObject.name == "Player Green") {
					perk_indicators.transform.GetChild(3).GetComponent<Image>().color = new Color32(120,194,155,255);
				} 

				if (this.gameObject.name == "Player Blue") {
					perk_indicators.transform.GetChild(3).GetComponent<Image>().color = new Color32(147,180,232,255);
				} 

				if (this.gameObject.name == "Player Red") {
					perk_indicators.transform.GetChild(3).GetComponent<Image>().color = new Color32(255,120,122,255);
				} 

				if (this.gameObject.name == "Player Yellow") {
					perk_indicators.transform.GetChild(3).GetComponent<Image>().color = new Color32(255,176,98,255);
				} 

			} else {
				extra_length = 0;
				perk_indicators.transform.GetChild(3).GetComponent<Image>().color = new Color32(225,225,225,25);
			}

			// While frozen, child 2 of GetChild(1) is shown, StartPlayback puts the Animator in
			// playback mode, and the model mesh takes the frozen material. The else branch
			// restores the name-chosen material on every frame.
			if (freeze > 0 && this.gameObject.GetComponent<Health>().health > 0) {
				this.transform.GetChild(1).transform.GetChild (2).gameObject.SetActive (true);
				this.transform.GetChild(1).transform.GetChild (3).GetComponent<Animator>().StartPlayback();
				this.transform.GetChild(1).transform.GetChild (3).transform.GetChild (0).GetComponent<Renderer> ().material = frozen;
			} else {
				this.transform.GetChild(1).transform.GetChild (2).gameObject.SetActive (false);
				this.transform.GetChild(1).transform.GetChild (3).GetComponent<Animator>().StopPlayback();

				if (this.gameObject.name == "Player Green") {
					this.transform.GetChild(1).transform.GetChild (3).transform.GetChild (0).GetComponent<Renderer> ().material = green;
				} 

				if (this.gameObject.name == "Player Blue") {
					this.transform.GetChild(1).transform.GetChild (3).transform.GetChild (0).GetComponent<Renderer> ().material = blue;
				} 

				if (this.gameObject.name == "Player Red") {
					this.transform.GetChild(1).transform.GetChild (3).transform.GetChild (0).GetComponent<Renderer> ().material = red;
				} 

				if (this.gameObject.name == "Player Yellow") {
					this.transform.GetChild(1).transform.GetChild (3).transform.GetChild (0).GetComponent<Renderer> ().material = yellow;
				} 
			}

			if (shield == 1) {
				perk_indicators.transform.GetChild(0).GetComponent<Animation>().Play();
			} else {
				perk_indicators.transform.GetChild(0).GetComponent<Animation>().Stop();
			}

			if (shield > 0) {
				// The shield shows as a shader swap on the model mesh, and the else branch sets
				// the regular shader back on every frame.
				this.transform.GetChild(1).transform.GetChild (3).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.shader = outlined;

				if (this.gameObject.name == "Player Green") {
					perk_indicators.transform.GetChild(0).GetComponent<Image>().color = new Color32(120,194,155,255);
				} 

				if (this.gameObject.name == "Player Blue") {
					perk_indicators.transform.GetChild(0).GetComponent<Image>().color = new Color32(147,180,232,255);
				} 

				if (this.gameObject.name == "Player Red") {
					perk_indicators.transform.GetChild(0).GetComponent<Image>().color = new Color32(255,120,122,255);
				} 

				if (this.gameObject.name == "Player Yellow") {
					perk_indicators.transform.GetChild(0).GetComponent<Image>().color = new Color32(255,176,98,255);
				} 
			} else {
				this.transform.GetChild(1).transform.GetChild (3).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.shader = regular;
				perk_indicators.transform.GetChild(0).GetComponent<Image>().color = new Color32(225,225,225,25);
			}
		}
	}

	/// <summary>
	/// The counters keep dropping below zero, and every check in Update treats that as off because
	/// it tests &gt; 0 or == 1. Starting from 3, the perk stays on for 3, 2 and 1, and its
	/// indicator animates only at 1.
	/// </summary>
	public void DecreasePerks () {
		invisibility--;
		shield--;
		rage--;
		triple_jump--;
		freeze--;
	}

	/// <summary>
	/// Zeroes four counters so the next living Update turns their visuals off, while freeze keeps
	/// its value. Child 5 is only shown while health is above zero.
	/// </summary>
	public void TakeAwayPerks() {

		if (this.GetComponent<Health> ().health > 0) {
			this.transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(true);
		}

		invisibility = 0;
		shield = 0;
		rage = 0;
		triple_jump = 0;
	}
}
