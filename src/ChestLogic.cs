/*
 * Handles a chest that a flashlight burns open. Entering a trigger tagged FlashLight stuns the
 * chest, and Update then drains burningTimer each frame; leaving the trigger returns it to Idle.
 * When the timer reaches zero the chest explodes once, paying out scaled coins with sound,
 * particles, haptics and a text popup before destroying itself. ExplodeForBoss is a variant with
 * no payout. hasExploded keeps either path from running twice.
 */
using MoreMountains.NiceVibrations;
using System.Collections.Generic;
using UnityEngine;

public class ChestLogic : MonoBehaviour
{
    private ChestState currentState;

    [Header("Chest Animator")]
    public Animator animator;

    [Header("PFX")]
    public GameObject deathPFX;

    [Header("Time until Explode")]
    public float burningTimer = 1.0f;

    [Header("Test Locator")]
    public Transform textLocation;

    bool hasExploded = false;

    private void Update()
    {
        switch (currentState)
        {
            case ChestState.Idle:
                {

                }
                break;
            case ChestState.Stunned:
                {
                    TakeDamage();
                }
                break;
            default:
                break;
        }
    }

    private void TakeDamage()
    {
        // burningTimer isn't restored when the light leaves, so exposure adds up. From 1.0 s, 0.6
        // s under the light, then a break, then 0.4 s more makes the chest explode.
        burningTimer -= Time.deltaTime;

        if(burningTimer <= 0)
        {
            Explode();
        }
    }

    private void Explode()
    {
        // Destroy is deferred until after the current frame's updates, so this guard stops a
        // second explosion if either explode path is reached again before then. Setting Idle stops
        // Update from calling TakeDamage.
        if(hasExploded)
        {
            currentState = ChestState.Idle;
            return;
        }

        hasExploded = true;
        AudioController.Play("Coin");
        AudioController.Play("Chest_Explo");
        AudioController.Stop("Chest_Charge");

        AchievementManager.RegisterAchievement(AchievementType.CollectChest, 0, 1);

        //Place FX and Explode
        PFXManager.PlayPFX(DesignManager.Instance.coinPuffPFX, textLocation.position, PFXManager.Instance.transform);

        PFXManager.PlayPFX(DesignManager.Instance.chestCoinPFX, textLocation.position, PFXManager.Instance.transform);

        if (GameManager.hapticsOff == false)
            MMVibrationManager.Haptic(HapticTypes.Success);

        //let powerup manager know that you'll no longer be an accessible item 
        PowerupManager.Instance.activeSpecialItems.Remove(this.gameObject);

        //Add Currency
        Keiwando.BigInteger.BigInteger preMulCoins = (Keiwando.BigInteger.BigInteger)DesignManager.Instance.chestCoinAmount;
        // The chest's coin amount becomes a BigInteger, and the currency multiplier is doubled for
        // subscribers before it is passed to MultiplierBigIntByFloat. For example, a multiplier of
        // 1.5 with an active subscription passes 3.0.
        Keiwando.BigInteger.BigInteger increasedCoins = GameManager.MultiplierBigIntByFloat(preMulCoins
            , GameManager.Instance.currentCurrencyMultiplier * (GameManager.IsSubscriptionActive
            ? 2 : 1));

        CurrencyManager.AddCurrency(increasedCoins);

        // The popup appears at textLocation's screen position as seen by the follow camera and
        // shows the multiplied amount.
        UIManager.UI_HUD.SpawnTextPopup(CameraRig.Instance.followCam.WorldToScreenPoint(textLocation.position), "+" + GameManager.Instance.GetCurrencyForUI(increasedCoins), DesignManager.Instance.coinColour, false, true);

        //Destroy Chest
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Uses its own sound and a coin puff at the chest's position, and awards no coins or
    /// achievement. It shares hasExploded with Explode, so only the first explosion of either kind
    /// takes effect.
    /// </summary>
    public void ExplodeForBoss()
    {
        if (hasExploded)
        {
            currentState = ChestState.Idle;
            return;
        }

        hasExploded = true;
        AudioController.Play("Boss_Explo");

        PFXManager.PlayPFX(DesignManager.Instance.coinPuffPFX, transform.position, PFXManager.Instance.transform);

        Destroy(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("FlashLight"))
        {
            // Stunned makes Update call TakeDamage every frame. The Chest_Charge sound started
            // here is stopped by OnTriggerExit or by Explode.
            currentState = ChestState.Stunned;
            animator.SetBool("Stunned", true);
            AudioController.Play("Chest_Hit");
            AudioController.Play("Chest_Charge");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("FlashLight"))
        {
            currentState = ChestState.Idle;
            animator.SetBool("Stunned", false);
            AudioController.Stop("Chest_Charge");
        }
    }
}
