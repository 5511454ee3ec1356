using System;
using UnityEngine;

/// <summary>
/// The small cross-promotion icon on the end of round. It is taken away before the round's coins
/// are claimed or the jackpot opens, and then the claim goes on.
/// </summary>
public class CrossPromoPopUp : MonoBehaviour
{
    public static CrossPromoPopUp instance = null;

    [SerializeField] private GameObject smallIcon;

    private void Awake()
    {
        if (instance == null) instance = this;
    }

    public void RemoveSmallIcon(Action _onRemoved)
    {
        smallIcon.SetActive(false);

        if (_onRemoved != null)
            _onRemoved.Invoke();
    }
}
