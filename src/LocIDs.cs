/// <summary>
/// Every text of the localisation table. Rows of the table are keyed by these names.
/// </summary>
public enum LocIDs
{
    None = 0,

    // Generic
    Confirm_Ok = 1,
    Confirm_Yes = 2,
    Generic_Character = 3,
    Generic_Torch = 4,
    Generic_Haptic = 5,
    Generic_Mute = 6,
    Generic_Unmute = 7,
    Generic_On = 8,
    Generic_Off = 9,
    Generic_Quit = 10,
    Help_Time_Remain = 11,

    // Popups
    Popup_Quit = 12,
    Popup_ResetData = 13,
    Settings_ResetData = 14,
    Settings_Resetting = 15,
    Purchase_Successful = 16,
    Purcahse_Failed = 17,
    Sub_Cancelled_Title = 18,
    Sub_Cancelled_Body = 19,
    exchange_success = 20,
    exchange_fail = 21,

    // Store
    Unlock_Distance = 22,
    Watch_Ad_Character = 23,
    Watch_Ad_Torch = 24,
    Watch_Ad_Item = 25,
    Rent_Title = 26,
    Rent_Description_Character = 27,
    Rent_Description_Torch = 28,

    // Achievements
    Achievement_Score = 29,
    Achievement_TotalScore = 30,
    Achievement_Chests = 31,
    Achievement_Characters = 32,
    Achievement_Torches = 33,

    // Numbered texts the code asks for by number
    Generic_Coins = 52,
    EOR_Title = 161,
    Reminder_24Hour = 269,
    Reminder_4Hour = 270,
    Reminder_Friday = 271,
    Reminder_Monday = 272,
    Tournament_BossBattle_Title = 283,
    Tournament_BossBattle_Subtitle = 284,
    Tournament_Horde_Title = 285,
    Tournament_Horde_Subtitle = 286,
    Tournament_Normal_Title = 287,
    Tournament_Normal_Subtitle = 288,
    Prize_First_Title = 293,
    Prize_Second_Title = 294,
    Prize_Third_Title = 295,
    Prize_First_Description = 297,
    Prize_Second_Description = 298,
    Prize_Third_Description = 299,
    EOR_Title_BossBattle = 322,

    // Character and torch names, as the store's items name them
    Character_Explorer = 500,
    Character_Bat = 501,
    Character_Pumpkin = 502,
    Character_Knight = 503,
    Character_PowerPractical = 504,
    Character_Vampire = 505,
    Torch_Default = 510,
    Torch_Blue = 511,
    Torch_Toxic = 512,
    Torch_Golden = 513,
    Torch_PowerPractical = 514,
    Torch_Royal = 515
}
