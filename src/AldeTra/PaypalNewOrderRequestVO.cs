/*
 * Request carrying an order id for a new PayPal order.
 */
using System;
namespace AldeTra
{
    [Serializable]
    public class PaypalNewOrderRequestVO
    {
        public string id_order;
    }
}
