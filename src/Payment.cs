/*
 * Bridges to an Android Java payment wrapper class. Init creates a persistent GameObject, loads
 * its own config copy, and on Android calls the wrapper's init with the current activity and the
 * Pay IDs. The remaining methods forward lifecycle and exit calls only on Android. On other
 * platforms they do nothing, and NeedExit returns false.
 */
using System;
using UnityEngine;

public class Payment : MonoBehaviour
{
    private const string ObJ_NAME = "PAYMENT_UNDESTROY_GAMEOBJECT";
    private static AndroidJavaClass payUnityWrapper;
    private static AndroidJavaClass unityPlayer;
    /// <summary>
    /// Kept separate from Mediation.config; Init loads its own copy from the path it is given.
    /// </summary>
    private static MediationConfiguration config = new MediationConfiguration();

    static AndroidJavaClass getPayUnityWrapper()
    {
        if (payUnityWrapper == null)
        {
            payUnityWrapper = new AndroidJavaClass("com.easy.pay.PayUnityWrapper");
        }
        return payUnityWrapper;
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
        AndroidJavaObject ajo = getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
        return ajo;
    }

    /// <summary>
    /// Unlike Mediation, an existing object is left alone and no error is raised.
    /// </summary>
    static void CreateDelegateObj()
    {
        GameObject go = GameObject.Find(ObJ_NAME);
        if (go == null)
        {
            GameObject newgo = new GameObject(ObJ_NAME);
            newgo.AddComponent<Payment>();
            DontDestroyOnLoad(newgo);
        }
    }

    static void GetProjectConfig(string assetpath)
    {
        config = Resources.Load<MediationConfiguration>(assetpath);

        if (config == null)
        {
            throw new System.SystemException("Failed to load project config file:" + assetpath);
        }
    }

    /// <summary>
    /// The object is created before the config loads, so a missing asset throws after the object
    /// already exists. Off Android, only these two steps run.
    /// </summary>
    public static void Init(string assetpath)
    {
        CreateDelegateObj();
        GetProjectConfig(assetpath);
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject activity = getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
            getPayUnityWrapper().CallStatic("init", activity, config.Pay_App_Id, config.Pay_Session_Id);
        }
    }

    public static void DoPause()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            getPayUnityWrapper().CallStatic("doPause");
        }
    }

    public static void Pause()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            getPayUnityWrapper().CallStatic("pause");
        }
    }

    public static void Resume()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            getPayUnityWrapper().CallStatic("resume");
        }
    }

    /// <summary>
    /// Returns false off Android without calling into Java.
    /// </summary>
    public static bool NeedExit()
    {
        bool res = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            res = getPayUnityWrapper().CallStatic<bool>("needExit");
        }
        return res;
    }

    public static void Exit()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            getPayUnityWrapper().CallStatic("exit");
        }
    }
}
