/*
 * Serializable pair holding a jackpot chance and a jackpot multiplier.
 */
using UnityEngine;

[System.Serializable]
public class JackpotData
{
    public float chanceOfJackpot;
    public float jackpotMultiplier;
}
