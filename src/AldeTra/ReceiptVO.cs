/*
 * Store receipt reference; ToString gives, for example, { Store : S , TransactionID: 9 } for
 * logging.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class ReceiptVO
  {
    public string Store;
    public string TransactionID;
    public override string ToString()
    {
      return "{ Store : " + Store + " , TransactionID: " + TransactionID + " }";
    }
  }
}
