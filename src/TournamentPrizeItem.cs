/*
 * Shows one tournament prize bundle: a localized title, a description, a rank or rank range, and
 * an image. Init stores the bundle and manager and fills the labels that are assigned. For the
 * three known prize descriptions it scales the player's owl reward by a per-place multiplier from
 * the design settings, and when isShowCoin is set it shows that amount with a coins suffix in
 * place of the localized description. The featured subclass calls this same Init after its own
 * setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrizeItem : MonoBehaviour
{
    [SerializeField]
    protected RawImage image;

    [SerializeField]
    protected Text titleLabel;

    [SerializeField]
    protected Text descriptionLabel;

    [SerializeField]
    protected Text rankLabel;

    protected DuelsManager duelsManager;
    /// <summary>
    /// Internal so the code that builds the list can sort rows by its rankFrom.
    /// </summary>
    internal DuelsManager.GetCommonResponse_PrizeBundle prizeBundle;

    public void Init(DuelsManager _duelsManager, DuelsManager.GetCommonResponse_PrizeBundle _prizeBundle, bool isShowCoin = false)
    {
        prizeBundle = _prizeBundle;
        duelsManager = _duelsManager;

        if (titleLabel != null)
        {
            if ("First Prize" == prizeBundle.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Prize_First_Title);
            }
            else if ("Second Prize" == prizeBundle.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Prize_Second_Title);
            }
            else if ("Third Prize" == prizeBundle.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Prize_Third_Title);
            }
        }
        // Defaults for any description other than the three known places: the reward is scaled by
        // 1.
        float multiplier = 1;
        int minimum = 0;
        switch (prizeBundle.description)
        {
            case "First Prize":
                multiplier = DesignManager.Instance.firstPrizeOwlMultiplier;
                minimum = DesignManager.Instance.firstPrizeMinimum;
                break;
            case "Second Prize":
                multiplier = DesignManager.Instance.secondPrizeOwlMultiplier;
                minimum = DesignManager.Instance.secondPrizeMinimum;
                break;
            case "Third Prize":
                multiplier = DesignManager.Instance.thirdPrizeOwlMultiplier;
                minimum = DesignManager.Instance.thirdPrizeMinimum;
                break;
            default:

                break;

        }

        // The multiplier chosen above is applied to the player's owl reward through GameManager;
        // the result is shown only when isShowCoin is true.
        Keiwando.BigInteger.BigInteger amountInGame = GameManager.MultiplierBigIntByFloat(Player.Instance.upgradeSystem.CalculateRewardForOwl(), multiplier);

        
        if (descriptionLabel != null)
        {
            if ("First Prize" == prizeBundle.description)
            {
                if (isShowCoin)
                {
                    descriptionLabel.text = GameManager.Instance.GetCurrencyForUI(amountInGame) + LocManager.instance.Get(LocIDs.Generic_Coins);
                }
                else
                {
                    descriptionLabel.text = LocManager.instance.Get(LocIDs.Prize_First_Description);
                }

            }
            else if ("Second Prize" == prizeBundle.description)
            {
                if (isShowCoin)
                {
                    descriptionLabel.text = GameManager.Instance.GetCurrencyForUI(amountInGame) + LocManager.instance.Get(LocIDs.Generic_Coins);
                }
                else
                {
                    descriptionLabel.text = LocManager.instance.Get(LocIDs.Prize_Second_Description);
                }
            }
            else if ("Third Prize" == prizeBundle.description)
            {
                if (isShowCoin)
                {
                    descriptionLabel.text = GameManager.Instance.GetCurrencyForUI(amountInGame) + LocManager.instance.Get(LocIDs.Generic_Coins);
                } else
                {
                    descriptionLabel.text = LocManager.instance.Get(LocIDs.Prize_Third_Description);
                }
            }
        }
        if (rankLabel != null)
        {
            // Example: rankFrom 4 and rankTo 10 show "4 - 10", and rankFrom and rankTo both 1 show
            // "1".
            if (prizeBundle.rankTo == prizeBundle.rankFrom)
            {
                rankLabel.text = prizeBundle.rankTo.ToString();
            }
            else
            {
                rankLabel.text = prizeBundle.rankFrom + " - " + prizeBundle.rankTo;
            }
        }
        // An image is chosen only when the bundle lists at least one prize id.
        if (image != null && prizeBundle.prizeIds != null && prizeBundle.prizeIds.Length > 0)
        {
            string prizeName = prizeBundle.prizeIds[0].ToLower();
            prizeName = prizeBundle.title;
            // The image choice depends on the bundle's title; Contains is case-sensitive, and a
            // title containing Third, Second or First picks the small, medium or large coin image,
            // with Third checked first.
            if (prizeName.Contains("Third"))
            {
                _duelsManager.GetImageByName(image, "DuelsPrize_CoinsSmall");
            }
            else if (prizeName.Contains("Second"))
            {
                _duelsManager.GetImageByName(image,  "DuelsPrize_CoinsMedium");
            }
            else if (prizeName.Contains("First"))
            {
                _duelsManager.GetImageByName(image,  "DuelsPrize_CoinsLarge");
            }
            else
            {
                // Other titles use the bundle's imageUrl: a value starting with http is loaded
                // from the URL, any other value is used as an image name, and an empty url leaves
                // the image unchanged.
                string url = prizeBundle.imageUrl;
                if (!string.IsNullOrEmpty(url))
                {
                    if (url.StartsWith("http", System.StringComparison.CurrentCulture))
                    {
                        _duelsManager.GetImageFromURL(image, url);
                    }
                    else
                    {
                        _duelsManager.GetImageByName(image, url);
                    }
                }
            }
        }
    }
}
