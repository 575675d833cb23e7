/// <summary>
/// What a gem purchase ended with (IapPurchase.GetLastErrorCode)
/// </summary>
public class IapParam
{
	public const int ERR_NONE = 0;
	// the store's product list could not be read (IapPurchase.InitIapUtil)
	public const int ERR_APPLE_UTIL_INIT_FAILED = 10103;
	// the store did not take the payment
	public const int ERR_APPLE_UTIL_INIT_NOT_FINISH = 10104;
	// the server did not confirm the purchase
	public const int ERR_SERVER_FAILED = 10105;
}
