/*
 * Web store variant whose purchase request performs no action.
 */
using UnityEngine;

namespace AldeTra
{
public class StoreControllerWeb : StoreControllerBase
{
	public override void PurchaseItem(string id, string payload = "")
	{
		
	}
}
}
