/*
 * Holds the action names that PurchasesAPI sends to the server for PayPal orders.
 */
namespace AldeTra
{
    public class PurchasesAction
    {
        public const string PAYPAL_NEW_ORDER = "paypal_new_order";
        public const string PAYPAL_CONFIRM_ORDER = "paypal_confirm_order";
	}
}
