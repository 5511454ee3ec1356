/*
 * Runs the splash screen: enabling it shows the 3D background and hides any spawned menu
 * character. ProceedToGame records the first entry or sends a next-day login event, reschedules
 * reminder notifications and counts play days. It then sends players who have not finished the
 * first-time flow straight into a game and everyone else to the main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UI_Splash : MonoBehaviour
{
    private void OnEnable()
    {
        UI3DBackground.Instance.ToggleVisibility(true);

        if (UICharacterSpawner.Instance.currentCharacter)
        {
            UICharacterSpawner.Instance.ToggleCharacterState(false);
        }
    }

    public void ProceedToGame()
    {
        DateTime firstDate = SaveData.GetFirstIntoGame();
        int firstYear = firstDate.Year;
        DateTime realTime = TimeValidator.Instance.GetRealTime();
        // A stored first date in the year 2000 leads to saving the first entry and cancelling all
        // notifications. Otherwise the login event fires only when today is the day after that
        // first date.
        if (firstYear == 2000)
        {
            SaveData.SetFirstIntoGame();
            PlatformFunction.CancelAllNotification();//cancel all notification
        }
        else if (firstDate.AddDays(1).Date == realTime.Date)
        {
            EventPush.trackRichEvent("+1Login", new Dictionary<string, string>());
        }

        // Each timed reminder is cancelled and set again, so it counts from this launch.
        PlatformFunction.CancelNotification("24hour_push");
        PlatformFunction.SetLocalNotification("24hour_push", string.Empty, LocManager.instance.Get(LocIDs.Reminder_24Hour), realTime.AddHours(24).ToString());
        PlatformFunction.CancelNotification("4hour_push");
        PlatformFunction.SetLocalNotification("4hour_push", string.Empty, LocManager.instance.Get(LocIDs.Reminder_4Hour), realTime.AddHours(4).ToString());
        // Seven consecutive days contain each weekday once, so exactly one Friday and one Monday
        // are found. If realTime is a Friday at 20:00, that day's 19:30 has passed, so the
        // reminder moves to the next Friday.
        for (int i = 0; i < 7; i++)
        {
            DateTime date = realTime.AddDays(i);
            if (date.DayOfWeek == DayOfWeek.Friday)
            {
                DateTime friday = new DateTime(date.Year, date.Month, date.Day, 19, 30, 0);
                if (friday < realTime) friday = friday.AddDays(7);
                // A weekly reminder is added only when none with that ID is scheduled.
                if (!PlatformFunction.HasNotificationByID("friday"))
                {
                    PlatformFunction.SetLocalNotification("friday", string.Empty, LocManager.instance.Get(LocIDs.Reminder_Friday), friday.ToString(), 4);
                }
            }
            else if (date.DayOfWeek == DayOfWeek.Monday)
            {
                DateTime monday = new DateTime(date.Year, date.Month, date.Day, 11, 0, 0);
                if (monday < realTime) monday = monday.AddDays(7);
                if (!PlatformFunction.HasNotificationByID("monday"))
                {
                    PlatformFunction.SetLocalNotification("monday", string.Empty, LocManager.instance.Get(LocIDs.Reminder_Monday), monday.ToString(), 4);
                }
            }
        }

        DateTime lastDate = SaveData.GetUseLastTime();
        // One game day is added when at least a full day has passed since the last use; the last
        // use is written only after this comparison.
        if ((TimeValidator.Instance.GetRealTime().Subtract(lastDate).TotalDays) >= 1f)
        {
            SaveData.PlusGameDays(1);
        }

        SaveData.SetUseLastTime();

        // Players who have not finished the first-time flow skip the menu and start a game at
        // once.
        if (!SaveData.ISFTUEComplete())
        {
            PanelManager.Instance.DisableScreen(PanelID.Splash);
            UIManager.UI_MainMenu.StartGame();
            return;
        }
        else
        {
            PanelManager.Instance.SwitchToScreen(PanelID.Splash, PanelID.MainMenu);
        }
    }
}
