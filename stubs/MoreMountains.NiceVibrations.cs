// Stand-in for the MoreMountains NiceVibrations package and the phone's haptics motor: each call is logged.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Success,
        Warning
    }

    public static class MMVibrationManager
    {
        public static void iOSInitializeHaptics()
        {
            UnityEngine.Debug.Log("Haptics: initialised");
        }

        public static void Haptic(HapticTypes _type)
        {
            UnityEngine.Debug.Log("Haptics: " + _type);
        }
    }
}
