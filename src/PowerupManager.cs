using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the power-up the player has on and the special items (chests, power-ups) lying in the run.
/// </summary>
public class PowerupManager : MonoBehaviour
{
    public static PowerupManager Instance = null;

    [HideInInspector] public PowerUpType currentActivePowerup = PowerUpType.None;
    [HideInInspector] public List<GameObject> activeSpecialItems = new List<GameObject>();

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    /// <summary>
    /// End of round: the items left in the run are destroyed and the power-up is switched off.
    /// </summary>
    public void EORReset()
    {
        for (int i = activeSpecialItems.Count - 1; i > -1; i--)
        {
            if (activeSpecialItems[i])
            {
                Destroy(activeSpecialItems[i]);
            }
        }
        activeSpecialItems.Clear();

        currentActivePowerup = PowerUpType.None;
        UIManager.UI_HUD.TurnOffPowerup();
    }
}
