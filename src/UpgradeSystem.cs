using Keiwando.BigInteger;

/// <summary>
/// The player's upgrade levels. A new one reads the saved levels; buying a level saves them again.
/// Minigame overrides replace the levels for one round without saving.
/// </summary>
public class UpgradeSystem
{
    public int DamageCounter;
    public int BatteryLengthCounter;
    public int BatteryLifeCounter;
    public int CriticalCounter;

    public UpgradeSystem()
    {
        // Saved as "damage,length,life,critical"; an empty string is a new player with no upgrades.
        string saved = SaveData.GetPlayerUpgrades();

        if (string.IsNullOrEmpty(saved))
            return;

        string[] counters = saved.Split(',');
        DamageCounter = counters[(int)AttributeType.Damage].ParseInt();
        BatteryLengthCounter = counters[(int)AttributeType.BatteryLength].ParseInt();
        BatteryLifeCounter = counters[(int)AttributeType.BatteryLife].ParseInt();
        CriticalCounter = counters[(int)AttributeType.CriticalHit].ParseInt();
    }

    public int GetCounter(AttributeType _type)
    {
        switch (_type)
        {
            case AttributeType.Damage:
                return DamageCounter;
            case AttributeType.BatteryLength:
                return BatteryLengthCounter;
            case AttributeType.BatteryLife:
                return BatteryLifeCounter;
            default:
                return CriticalCounter;
        }
    }

    /// <summary>
    /// Raises one attribute by a level and saves all four.
    /// </summary>
    public void IncreaseCounter(AttributeType _type)
    {
        switch (_type)
        {
            case AttributeType.Damage:
                DamageCounter++;
                break;
            case AttributeType.BatteryLength:
                BatteryLengthCounter++;
                break;
            case AttributeType.BatteryLife:
                BatteryLifeCounter++;
                break;
            case AttributeType.CriticalHit:
                CriticalCounter++;
                break;
        }

        SaveData.SetPlayerUpgrades(string.Join(",", DamageCounter, BatteryLengthCounter, BatteryLifeCounter, CriticalCounter));
    }

    public void SetUpgradesForMinigame(int _damage, int _length, int _life, int _critical)
    {
        DamageCounter = _damage;
        BatteryLengthCounter = _length;
        BatteryLifeCounter = _life;
        CriticalCounter = _critical;
    }

    /// <summary>
    /// The owl pays about one upgrade's worth: the average cost of the four next levels, so it grows
    /// with the upgrades. The offline rate, the share reward and event prizes scale from it too.
    /// </summary>
    public BigInteger CalculateRewardForOwl()
    {
        GameManager gameManager = GameManager.Instance;

        BigInteger total = gameManager.GetUpgradeCost(DamageCounter, AttributeType.Damage)
                         + gameManager.GetUpgradeCost(BatteryLengthCounter, AttributeType.BatteryLength)
                         + gameManager.GetUpgradeCost(BatteryLifeCounter, AttributeType.BatteryLife)
                         + gameManager.GetUpgradeCost(CriticalCounter, AttributeType.CriticalHit);

        return total / 4;
    }
}
