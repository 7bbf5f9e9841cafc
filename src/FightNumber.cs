/*
 * Shows info on this object's TextMesh, refreshed every physics step.
 */
using UnityEngine;

public class FightNumber : MonoBehaviour
{
	public int score;
	public string info;
	void FixedUpdate()
	{
		GetComponent<TextMesh>().text = info;
	}

}
