/*
 * Relays Unity's RemoteSettings.Updated notification to the static OnRemoteSettingsUpdated event
 * one frame later, and wraps the typed RemoteSettings getters. Awake keeps the object across scene
 * loads, Start subscribes, and the coroutine raises the event.
 */
using System.Collections;
using UnityEngine;



public class RemoteSettingHandler : MonoBehaviour
{
    public static event OnUpdated OnRemoteSettingsUpdated;
    public delegate void OnUpdated();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

    }
    void Start()
    {
        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(HandleRemoteSettings);

    }
    void HandleRemoteSettings()
    {
        StartCoroutine(ExcuteUpdate());
    }

    IEnumerator ExcuteUpdate()
    {
        // Waiting one frame means listeners run on the next frame from the coroutine, not inside
        // the RemoteSettings callback.
        yield return null;
        if (OnRemoteSettingsUpdated != null)
        {
            OnRemoteSettingsUpdated();
        }
    }
    #region STATIC

    /// <summary>
    /// Each getter returns the fetched value for key, or defult when RemoteSettings has no such
    /// key.
    /// </summary>
    public static int GetRemoteSettingINT(string key, int defult)
    {
        int key_int = RemoteSettings.GetInt(key, defult);
        return key_int;
    }
    public static float GetRemoteSettingFLOAT(string key, float defult)
    {
        float key_float = RemoteSettings.GetFloat(key, defult);
        return key_float;
    }
    public static string GetRemoteSettingSTRING(string key, string defult)
    {
        string key_string = RemoteSettings.GetString(key, defult);
        return key_string;
    }
    public static bool GetRemoteSettingBOOL(string key, bool defult)
    {
        bool key_bool = RemoteSettings.GetBool(key, defult);
        return key_bool;
    }
    #endregion
}
