using System;

/// <summary>
/// The time the game trusts for days played, first launch and the owl. A device clock turned back
/// while the game runs does not move it back.
/// </summary>
public class TimeValidator
{
    private static TimeValidator instance = null;

    public static TimeValidator Instance
    {
        get
        {
            if (instance == null)
                instance = new TimeValidator();

            return instance;
        }
    }

    private DateTime latestTime = DateTime.MinValue;

    public DateTime GetRealTime()
    {
        DateTime now = DateTime.Now;

        if (now < latestTime)
            return latestTime;

        latestTime = now;
        return now;
    }
}
