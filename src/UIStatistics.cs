/*
 * Displays the game statistics held by the required UserStatistics component. Awake subscribes
 * Refresh to OnDataRenewed, so each renewal rewrites the texts from the all-time or the recent
 * record, as chosen by DisplayOptions. Update shows ContainerObject only while HaveData is true,
 * and the two public methods switch modes, swap the bold and thin fonts on the tab labels and
 * redraw.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
[RequireComponent(typeof(UserStatistics))]
public class UIStatistics: MonoBehaviour
{
	public GameObject ContainerObject;
	public Text CoefficientText;
	public Text TimesPlayedText;
	public Text StatString;
	public List<Text> PositionTexts;

	public enum EDisplayOptions
	{
		AllTime,
		Recent
	}
    public Font thin;
    public Font bold;

	public EDisplayOptions DisplayOptions = EDisplayOptions.Recent;
	UserStatistics Statistics;

    public Text all;
    public Text recent;
   
    public Text totalGameCount;
    public Text recentGameCount;

	void Awake()
	{
		Statistics = GetComponent<UserStatistics>();
		// Subscribing in Awake means renewals raised from this point on reach Refresh.
		Statistics.OnDataRenewed += Refresh;
	}
	void Start()
	{
        // Only the recent label is made bold here, matching the default Recent mode; the all label
        // keeps its assigned font.
        recent.font = bold;
		ContainerObject.SetActive (false);
	}

	void Update()
	{
		ActivityUpdate ();
	}

	void ActivityUpdate()
	{
		if (Statistics.HaveData == false && ContainerObject.activeSelf) {
			ContainerObject.SetActive (false);
		}
		if (Statistics.HaveData == true && ContainerObject.activeSelf == false) {
			ContainerObject.SetActive (true);
		}
	}

	/// <summary>
	/// Matches the event's signature; the passed statistics are ignored and the cached component is
	/// read instead.
	/// </summary>
	void Refresh(UserStatistics parameter)
	{
		Refresh ();
	}

	void Refresh()
	{
        totalGameCount.text = Statistics.totalGames.ToString() + " GAMES PLAYED";
        recentGameCount.text = "PREVIOUS " + Statistics.previousGames.ToString() + " GAMES";
        var usedStats = GetDisplayableStatistics ();
		// F1 keeps one decimal place, so 2.46 shows as 2.5.
		CoefficientText.text = usedStats.performance_coefficient.ToString("F1");
		StatString.text = usedStats.games_winned.ToString () + "  FIRST   |   "+ usedStats.g_f_as_2nd.ToString () + "  SECCOND   |   " + usedStats.g_f_as_3rd.ToString () + "  THIRD   |   " + usedStats.g_f_as_last.ToString () + "  FOURTH   |   " + usedStats.games_abandoned.ToString () + "  CHICKENED OUT";
	}

	WebApi.ResponseStatistics GetDisplayableStatistics()
	{
		switch (DisplayOptions) {
		case EDisplayOptions.AllTime:
			return Statistics.All;
		case EDisplayOptions.Recent:
			return Statistics.LastN;
		}
		// Reached only for a value outside the two enum members, which falls back to the recent
		// record.
		return Statistics.LastN;
	}

	public void ShowAllTimeHistory()
	{
		DisplayOptions = EDisplayOptions.AllTime;
        all.font = bold;
        recent.font = thin;
		Refresh ();
	}

	public void ShowRecentHistory()
	{
		DisplayOptions = EDisplayOptions.Recent;
        all.font = thin;
        recent.font = bold;
        Refresh ();
	}
}
