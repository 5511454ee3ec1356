/// <summary>
/// Result of a reward video or interstitial: true when it played to the end.
/// </summary>
public delegate void RewardVideoComplete(bool _completed);
