using System;

/// <summary>
/// Small helpers: timer text, and reading numbers and enums out of strings such as CSV cells.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Seconds as a timer, "hh:mm:ss" when _format is empty; otherwise _format gets the hours,
    /// minutes and seconds as {0}, {1} and {2}.
    /// </summary>
    public static string FormatSecondToTimer(float _seconds, string _format)
    {
        if (_seconds < 0f)
            _seconds = 0f;

        TimeSpan time = TimeSpan.FromSeconds(Math.Floor(_seconds));
        int hours = (int)time.TotalHours;

        if (string.IsNullOrEmpty(_format))
            _format = "{0:00}:{1:00}:{2:00}";

        return string.Format(_format, hours, time.Minutes, time.Seconds);
    }

    public static int ParseInt(this string _value)
    {
        return int.Parse(_value.Trim());
    }

    /// <summary>
    /// Reads an enum from its name (any case) or its number.
    /// </summary>
    public static T ParseEnum<T>(this string _value) where T : struct
    {
        return (T)Enum.Parse(typeof(T), _value.Trim(), true);
    }
}
