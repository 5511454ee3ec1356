/// <summary>
/// The two kinds of ad: a video one or a native one.
/// </summary>
public enum AdsType
{
    Video,
    Native
}
