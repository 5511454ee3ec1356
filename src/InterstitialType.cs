/// <summary>
/// Interstitial ad kinds; Normal is the only one declared.
/// </summary>
public enum InterstitialType
{
    Normal
}
