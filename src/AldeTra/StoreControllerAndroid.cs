/*
 * Android store variant whose purchase request only shows a store-unavailable notice.
 */
using UnityEngine;

namespace AldeTra
{
public class StoreControllerAndroid : StoreControllerBase
{
	public override void PurchaseItem(string id, string payload = "")
	{
		Core.notify.Show(NotifyType.Info, "store", "store_unavailable");
	}
}
}
