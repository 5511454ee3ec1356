/*
 * Featured prize row that adds store-link objects to the base prize view: Init shows them only
 * when the prize info has a non-empty store url, then runs the base Init without coin display.
 * OpenStoreURL opens that url and does nothing when no prize info was given.
 */
using UnityEngine;

public class TournamentPrizeItemFeatured : TournamentPrizeItem
{
    [SerializeField]
    private GameObject[] enableIfStoreUrlIsValid;

    private DuelsManager.FeaturedPrizeInfo prizeInfo;

    public void Init(DuelsManager _duelsManager, DuelsManager.GetCommonResponse_PrizeBundle _prizeBundle, DuelsManager.FeaturedPrizeInfo _prizeInfo)
    {
        prizeInfo = _prizeInfo;
        bool enableStoreUrlButtons = prizeInfo != null && !string.IsNullOrEmpty(prizeInfo.storePageUrl);
        for (int i = 0; i < enableIfStoreUrlIsValid.Length; i++)
        {
            enableIfStoreUrlIsValid[i].SetActive(enableStoreUrlButtons);
        }
        Init(_duelsManager, _prizeBundle);
    }

    public void OpenStoreURL()
    {
        if (prizeInfo != null)
        {
            Application.OpenURL(prizeInfo.storePageUrl);
        }
    }
}
