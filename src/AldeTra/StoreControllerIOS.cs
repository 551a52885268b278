/*
 * iOS store variant whose purchase request only shows a store-unavailable notice.
 */
using UnityEngine;

namespace AldeTra
{
public class StoreControllerIOS : StoreControllerBase
{
	public override void PurchaseItem(string id, string payload = "")
	{
		Core.notify.Show(NotifyType.Info, "store", "store_unavailable");
	}
}
}
