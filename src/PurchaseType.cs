/// <summary>
/// How a store item is obtained: Default items unlock by distance milestones, ads or rent,
/// IAP items are bought with real money, Subscription items come with the VIP subscription.
/// </summary>
public enum PurchaseType
{
    Default,
    IAP,
    Subscription
}
