/*
 * PayPal order details: order id, pack, amount, account, URL and a credit count.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class PaypalVO 
  {
    public string id_order;
    public string pack;
    public string amount;
    public string account;
    public string url;
    public int credits;
  }
}
