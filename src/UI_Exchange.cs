/*
 * Redeems an exchange code typed by the player and grants its reward. ToExchange shows the busy
 * popup and passes the trimmed code to CDKeyManager. The answer comes back through
 * CDKeyManager.onExchangeResult, which this component listens to only while enabled.
 * OnExchangeResult hides the busy popup, reads optional coins, character and torches entries from
 * the result dictionary, grants at most one of them and queues a success or failure popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Keiwando.BigInteger;

public class UI_Exchange : MonoBehaviour
{
    public Text ExchangeCode;
    public GameObject BusyPopup;


    // Start is called before the first frame update
    void Start()
    {
    }
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so re-enabling the screen does not stack handlers
        // and a hidden screen ignores results.
        CDKeyManager.onExchangeResult += OnExchangeResult;
    }
    void OnDisable()
    {
        CDKeyManager.onExchangeResult -= OnExchangeResult;
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void ToExchange()
    {
        BusyPopup.SetActive(true);
        // Leading and trailing whitespace is stripped before sending, so a pasted code with a
        // trailing space is sent as the bare code.
        string code = ExchangeCode.text.Trim();
        CDKeyManager.ToExchange(code);

    }

    void OnExchangeResult(string code, bool resut, string error, Dictionary<string, object> dic)
    {
        // Runs before branching, so the busy popup is closed on success and failure alike.
        BusyPopup.SetActive(false);

        if (resut)
        {
            object coinsValue = null;
            dic.TryGetValue("coins", out coinsValue);
            long coins = 0;
            if (coinsValue != null)
            {
                // Convert.ToInt64 accepts any convertible boxed number, such as a double from
                // parsed data; a missing key leaves coins at 0.
                coins = System.Convert.ToInt64(coinsValue);
            }

            object characterValue = null;
            dic.TryGetValue("character", out characterValue);
            CharacterLoaderScriptable character = null;
            if (characterValue != null)
            {
                // A non-string value here throws InvalidCastException; an id not in
                // DataManager.characterData leaves character null, so nothing is unlocked.
                string characterId = (string)characterValue;
                DataManager.characterData.TryGetValue(characterId, out character);
            }

            object torchValue = null;
            dic.TryGetValue("torches", out torchValue);
            TorchLoadScriptable torch = null;
            if (torchValue != null)
            {
                string torchId = (string)torchValue;
                DataManager.torchData.TryGetValue(torchId, out torch);
            }

            // Only one reward is granted, in the order coins, character, torch: a result with
            // coins 100 and a character id credits 100 coins and ignores the character. If none of
            // the three resolves, no popup is shown.
            if (coins > 0)
            {
                BigInteger amount = (BigInteger)coins;
                CurrencyManager.AddCurrency(amount);
                string[] msg = new string[] { "金币", amount.ToString() };
                PopupMessageBase.PopupInfo success = new PopupMessageBase.PopupInfo(LocIDs.exchange_success, null, LocIDs.exchange_success, LocIDs.Confirm_Yes, PopupWindowContainer.PopupIDs.Default, msg, null, null);
                PopupWindowUI.instance.PopupOrQueue(success);
            }
            else if (character != null)
            {
                string[] msg = new string[] { LocManager.instance.Get(character.locID), "1" };
                PopupMessageBase.PopupInfo success = new PopupMessageBase.PopupInfo(LocIDs.exchange_success, null, LocIDs.exchange_success, LocIDs.Confirm_Yes, PopupWindowContainer.PopupIDs.Default, msg, null, null);
                PopupWindowUI.instance.PopupOrQueue(success);
                SaveData.UnlockCharacter(character.store_id);
            }
            else if (torch != null)
            {
                string[] msg = new string[] { LocManager.instance.Get(torch.locID), "1" };
                PopupMessageBase.PopupInfo success = new PopupMessageBase.PopupInfo(LocIDs.exchange_success, null, LocIDs.exchange_success, LocIDs.Confirm_Yes, PopupWindowContainer.PopupIDs.Default, msg, null, null);
                PopupWindowUI.instance.PopupOrQueue(success);
                SaveData.UnlockTorch(torch.store_id);
            }
        }
        else
        {
            PopupMessageBase.PopupInfo fail = new PopupMessageBase.PopupInfo(LocIDs.exchange_fail, null, LocIDs.exchange_fail, LocIDs.Confirm_Yes, PopupWindowContainer.PopupIDs.Default, null, null, null);
            PopupWindowUI.instance.PopupOrQueue(fail);
        }
    }
}
