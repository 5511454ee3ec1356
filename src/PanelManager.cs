using UnityEngine;

/// <summary>
/// Turns the game's screens on and off. panels holds one GameObject a PanelID, in PanelID order.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public static PanelManager Instance = null;

    [Header("Panels (PanelID order)")]
    public GameObject[] panels;

    /// <summary>
    /// The popup window that shows or queues the game's popups.
    /// </summary>
    public PopupWindowUI popupController
    {
        get { return PopupWindowUI.instance; }
    }

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public void EnableScreen(PanelID _id)
    {
        panels[(int)_id].SetActive(true);
    }

    public void DisableScreen(PanelID _id)
    {
        panels[(int)_id].SetActive(false);
    }

    /// <summary>
    /// Closes the screen we come from before opening the next one, so each runs OnDisable first.
    /// </summary>
    public void SwitchToScreen(PanelID _from, PanelID _to)
    {
        DisableScreen(_from);
        EnableScreen(_to);
    }

    public bool IsScreenEnabled(PanelID _id)
    {
        return panels[(int)_id].activeSelf;
    }

    public void DisableAllScreens()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
    }
}
