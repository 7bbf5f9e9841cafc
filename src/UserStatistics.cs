/*
 * On Start, a logged-in user gets one account/get request that asks for statistics. The callback
 * copies the all-time and recent statistics and the game counts into read-only properties, then
 * notifies listeners.
 */
using UnityEngine;

/// <summary>
/// Asks the web API for the logged-in user's statistics when the statistics screen starts, and
/// raises OnDataRenewed when they come.
/// </summary>
public class UserStatistics : MonoBehaviour
{
    public delegate void DataRenewed (UserStatistics statistics);
    public event DataRenewed OnDataRenewed;

    public bool HaveData { get; private set; }
    public int totalGames { get; private set; }
    public int previousGames { get; private set; }
    public WebApi.ResponseStatistics All { get; private set; }
    public WebApi.ResponseStatistics LastN { get; private set; }

    void Start () {
        if (User.instance == null || !User.instance.is_logged_in) return;
        WebApi.Request.Create ()
            .AddStatisticsData ()
            .SetCallback (new WebApi.RequestCallback (StatisticsRequestCallback))
            .GetAccount ();
    }

    void StatisticsRequestCallback (WebApi.Response response, string www_error) {
        // The answer fails here if the HTTP status was not a success, if any exception occurred,
        // or if statistics_all is missing, even when the server's success flag is true. After a
        // failure HaveData turns false, but the properties keep the values of the last good
        // answer.
        HaveData = www_error == string.Empty && response.success && response.statistics_all != null;
        if (!HaveData) return;
        All = response.statistics_all;
        LastN = response.statistics_last_n;
        totalGames = response.total_games;
        previousGames = response.previous_games;
        if (OnDataRenewed != null) OnDataRenewed (this);
    }
}
