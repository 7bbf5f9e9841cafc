using System;

/// <summary>
/// How long the account exists and how many online games were started; the ad rules read both.
/// </summary>
public static class DayCounter
{
    public static int times_played;
    /// <summary>
    /// Seconds since the account was created.
    /// </summary>
    public static int time_since_first_load;

    public static void GetTime (int created_at) {
        time_since_first_load = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds () - created_at);
    }
}
