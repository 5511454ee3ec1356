/*
 * Static bridge to an Android event-reporting Java class. InitTD has to run first: it loads the
 * configuration asset into the shared config field, throwing if it is missing, then calls the Java
 * init with the current activity, the config's app id and a channel id. The Java class handles are
 * created on first use and kept in static fields. The push methods log every event and forward it
 * to Java only on Android, so elsewhere they only log.
 */
using System.Collections.Generic;
using UnityEngine;


public class EventPush
{
    private static MediationConfiguration config = new MediationConfiguration();

    private static AndroidJavaClass unityPlayer = null;
    private static AndroidJavaClass adEventReport = null;

    static AndroidJavaClass getEventReport()
    {
        if (adEventReport == null)
        {
            adEventReport = new AndroidJavaClass("com.easy.event.EventReport");
        }
        return adEventReport;
    }

    static AndroidJavaClass getUnityPlayer()
    {
        if (unityPlayer == null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        return unityPlayer;
    }

    static AndroidJavaObject getCurrentActivity()
    {
        // currentActivity is the static field on UnityPlayer that holds the running Android
        // activity.
        AndroidJavaObject jo = getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");

        return jo;
    }

    public static void InitTD(string assetPath)
    {
        GetProjectConfig(assetPath);

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject obj_Activity = getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
            getEventReport().CallStatic("init",
                obj_Activity,
                config.TD_AppID,
                KATrackingAD.KATracking.getChannelID()
                );
        }
    }

    public static void PushEvent(string key)
    {
        Debug.Log("event:"+key);
        if (Application.platform == RuntimePlatform.Android)
        {
            getEventReport().CallStatic("pushEvent", key);
        }
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues){
        
    }

    public static void PushEventWithLabel(string key, string label)
    {
        Debug.Log("event:" + key + ",label:" + label);
        if (Application.platform == RuntimePlatform.Android) {
            getEventReport().CallStatic("pushEvent", key, label);
        }
    }

    public static void GetProjectConfig(string assetPath)
    {
        config = Resources.Load<MediationConfiguration>(assetPath);

        if (config == null)
        {
            // Throwing here stops InitTD before the Java init runs, and config is left null.
            throw new System.SystemException("Failed to load project config file:" + assetPath);
        }
    }


}
