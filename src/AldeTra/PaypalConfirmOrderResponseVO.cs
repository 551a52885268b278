/*
 * PayPal order confirmation response: a status code plus the order data.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class PaypalConfirmOrderResponseVO
    {
        public int code;
        public PaypalOrderVO data;
    }
}
