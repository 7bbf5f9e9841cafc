/*
 * Clamps health to at most 100 and at least 0 each frame and mirrors it into the stats panel.
 * Child 5 shows the number while health is positive; at zero it shows "OUT", and that text and
 * images 0–3 are greyed out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
	public RectTransform stats;
	public int health;

	void Start()
	{
		health = 100;
	}

	void Update()
	{
        if(health > 100)
			health = 100;

        if(health <= 0)
        {
            health = 0;
            stats.GetChild(5).GetComponent<Text>().text = "OUT";
            stats.GetChild(5).GetComponent<Text>().color = new Color32(225,225,225,25);
            stats.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(225,225,225,25);
            stats.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(225,225,225,25);
            stats.GetChild(2).gameObject.GetComponent<Image>().color = new Color32(225,225,225,25);
            stats.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(225,225,225,25);
        }

        if(health > 0)
        {
		    stats.GetChild(5).GetComponent<Text>().text = health.ToString();
        }
	}
}
