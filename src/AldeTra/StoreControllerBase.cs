/*
 * Plain, non-MonoBehaviour store base. Its coroutines therefore run on Core.main. Init gathers API
 * references, marks the store as supported and reports OnInit(true) after half a second.
 * LoadInventory takes products from the game data's credits and fires OnItemDetails. Subclasses
 * override PurchaseItem, which does nothing here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

namespace AldeTra
{
public class StoreControllerBase
{
    [SerializeField]
    protected ProductVO[] _products;
    
    protected HomeAPI _home;
    
    protected PurchasesAPI _purchases;
    
    protected IapController _iap;

    public ProductVO[] Products { get; set; }
    
    public bool IsSupported { get; set; }
    
    public Action<bool> OnInit { get; set; }
    
    public Action<bool> OnPurchase { get; set; }
    
    public Action<bool> OnLoad { get; set; }
    
    public Action<bool> OnItemDetails { get; set; }

    public virtual void Init()
    {
        _home = Core.main.API.home;
        _purchases = Core.main.API.purchases;
        _iap = Core.main.iap;
        
        IsSupported = true;
        
        Core.main.StopCoroutine(StoreInitiated());
        Core.main.StartCoroutine(StoreInitiated());
    }

    private IEnumerator StoreInitiated()
    {
        yield return new WaitForSeconds(.5f);
        
        // Invoked directly, so OnInit must be assigned before Init; otherwise a
        // NullReferenceException is thrown.
        OnInit.Invoke(true);
    }

    public void LoadInventory()
    {
        Products = Core.main.gameData.credits;
        
        OnItemDetails.SafeInvoke(true);
    }

    public virtual void PurchaseItem(string id, string payload = "")
    {
        
    }

    /// <summary>
    /// Returns the first product whose deviceId matches, or null. Products must be loaded first by
    /// LoadInventory.
    /// </summary>
    protected ProductVO GetProductById(string id)
    {
        foreach(var product in Products)
        {
            if(product.deviceId() == id)
            {
                return product;
            }
        }   
        
        return null;
    }
}
}
