using UnityEngine;

/// <summary>
/// Spots devices with little memory and lowers their render resolution.
/// </summary>
public static class LowEndDevice
{
    // Devices at or under this much memory (MB) count as low end.
    private const int LOW_END_MEMORY = 2048;

    private static int nativeWidth = 0;
    private static int nativeHeight = 0;

    public static bool IsLowEnd()
    {
        return SystemInfo.systemMemorySize <= LOW_END_MEMORY;
    }

    /// <summary>
    /// Scales from the screen's own resolution, so calling it again does not shrink it further.
    /// </summary>
    public static void SetResolution(float _scale)
    {
        if (nativeWidth == 0)
        {
            nativeWidth = Screen.width;
            nativeHeight = Screen.height;
        }

        Screen.SetResolution((int)(nativeWidth * _scale), (int)(nativeHeight * _scale), true);
    }
}
