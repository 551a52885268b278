/*
 * Purchasable credit pack: id, description, credits as a string, numeric and display prices, and
 * separate iOS and Android store product ids.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
namespace AldeTra
{
  [Serializable()]
  public class ProductVO
  {
    public string id;
    public string description;
    public string credits;
    public double price;
    public string priceStr;
    public string iap_ios;
    public string iap_android;
    public string deviceId()
    {
      return iap_android;
    }
   
  }

}
