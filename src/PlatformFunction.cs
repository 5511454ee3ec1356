/*
 * Platform feature entry points, all with empty bodies. ReadiCloud returns an empty string,
 * HasNotificationByID returns false, and the rest do nothing.
 */
using UnityEngine;

public class PlatformFunction
{
    public static void Vibrate(string msg)
    {
    }

    public static void GameCenterLogin()
    {

    }

    public static void SendScore(int score, string rankName)
    {

    }

    public static void ShowRank(string rankName)
    {

    }

    public static void SaveiCloud(string data, string key)
    {

    }

    public static string ReadiCloud(string key)
    {
        return string.Empty;
    }

    public static void SetLocalNotification(string notification_id, string title, string body, string fireDate, int repeatUnit = 0)
    {

    }

    public static bool HasNotificationByID(string notificationId)
    {
        return false;

    }

    public static void CancelNotification(string notificationId)
    {

    }

    public static void CancelAllNotification()
    {

    }

    public static void RegisterRemoteNotification()
    {

    }
}
