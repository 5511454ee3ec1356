/*
 * Shows the player's formatted coin total when enabled; later totals arrive through SetCoinText.
 * PopText fires the "Pop" trigger and does nothing when no animator is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Currency : MonoBehaviour
{
    [Header("Text Hookup")]
    [SerializeField] Text       coinsText       = null;

    [Header("Text Animator")]
    [SerializeField] private Animator animator  = null;

    private void OnEnable()
    {
        SetCoinText(GameManager.Instance.GetCurrencyForUI(CurrencyManager.CurrentCoins));
    }

    public void PopText()
    {
        if (!animator)
            return;

        animator.SetTrigger("Pop");
    }

    public void SetCoinText(string _text)
    {
        coinsText.text = _text;
    }
}
