/// <summary>
/// Whether a currency check is for adding currency or for removing it.
/// </summary>
public enum CurrencyCheckType
{
    Add,
    Remove
}
