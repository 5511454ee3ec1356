/*
 * Serializable fog, particle and enemy tint colours for one environment type.
 */
using UnityEngine;

[System.Serializable]
public class EnvTintColours
{
    public EnvironmentType type;
    public Color fogTintColour;
    public Color pfxTintColour;
    public Color enemyTintColour;
}
