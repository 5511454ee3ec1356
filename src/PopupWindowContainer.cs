using UnityEngine;

/// <summary>
/// Holds the popup windows, one a PopupIDs in the order of the enum, and shows one at a time.
/// </summary>
public class PopupWindowContainer : MonoBehaviour
{
    public enum PopupIDs
    {
        Default,
        YesNo,
        Subscription,
        RateUs,
        Update,
        Loading,
        Jackpot,
        FreeCharacter
    }

    [SerializeField] private GameObject[]   windows     = null;

    public GameObject ShowWindow(PopupIDs _id)
    {
        HideWindows();
        windows[(int)_id].SetActive(true);
        return windows[(int)_id];
    }

    public void HideWindows()
    {
        for (int i = 0; i < windows.Length; i++)
        {
            windows[i].SetActive(false);
        }
    }
}
