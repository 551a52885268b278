/*
 * New PayPal order response: a status code plus the order details.
 */
using System;

namespace AldeTra
{
    [Serializable]
    public class PaypalNewOrderResponseVO
    {
        public int code;
        public PaypalVO data;
    }
}
