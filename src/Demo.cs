/*
 * Schedules a local notification for ten minutes from now, passing the time as text, then starts
 * Game Center login.
 */
using System;
using UnityEngine;

public class Demo : MonoBehaviour
{
    void Start()
    {
        string time = DateTime.Now.ToLongDateString();
        DateTime t = DateTime.Now.AddMinutes(10);
        PlatformFunction.SetLocalNotification("123", "123", "123", t.ToString(), 0);
        PlatformFunction.GameCenterLogin();
    }

    // Update is called once per frame
    void Update()
    {

    }

}
