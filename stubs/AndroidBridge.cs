// Stand-in for the Unity engine's Android bridge (AndroidJavaObject/AndroidJavaClass): a plain device that logs each call and answers the default;
// java.util.Locale answers this machine's region and language; the ad wrapper has a native ad ready once one is asked for
// (initNativeAd), until it is shown, unless the ad network has no fill.
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;
        static bool s_NativeAdReady;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Debug.Log("AndroidJava: new " + className);
        }

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
        public void Dispose() { }

        T Answer<T>(string member, object[] args)
        {
            Debug.Log("AndroidJava: " + m_ClassName + "." + member + "(" + (args == null ? "" : string.Join(", ", args)) + ")");
            object answer = null;
            if (m_ClassName == "java.util.Locale")
            {
                // The machine's locale as the process started: the UI culture, which the host leaves as it was.
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (member == "getDefault") answer = new AndroidJavaObject("java.util.Locale");
                else if (member == "getCountry") answer = Region(culture);
                else if (member == "getLanguage") answer = culture.Name == "" ? "en" : culture.TwoLetterISOLanguageName;
            }
            else if (m_ClassName == "com.easy.ad.AdUnityWrapper" && (member == "initNativeAd" || member == "showNativeAd" || member == "isNativeAdReady"))
            {
                if (member != "isNativeAdReady") s_NativeAdReady = member == "initNativeAd";
                answer = s_NativeAdReady && !KATrackingAD.KATracking.StandInNoFill;
            }
            // A Java object asked for (an activity, a context) is a handle of its own, as on a device.
            else if (typeof(T) == typeof(AndroidJavaObject)) answer = new AndroidJavaObject(m_ClassName + "." + member);
            return answer is T t ? t : default;
        }

        static string Region(CultureInfo culture)
        {
            if (culture.Name == "") return "US";
            try { return new RegionInfo(culture.Name).TwoLetterISORegionName; }
            catch (ArgumentException) { return "US"; }
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
