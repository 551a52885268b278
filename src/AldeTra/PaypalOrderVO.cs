/*
 * PayPal order check result: the amount paid and a status to compare with the VERIFIED and INVALID
 * constants.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class PaypalOrderVO
  {
    public const string VERIFIED = "VERIFIED";
    public const string INVALID = "INVALID";
    public Int32 paid;
    public String status;
  }
}
