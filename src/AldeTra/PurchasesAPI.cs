/*
 * Starts and confirms PayPal orders. Unlike the other API wrappers, it builds action-keyed
 * APIParameters and sends them through ApiController.doApiCall instead of MossPQ. Both calls read
 * the user id from the player model at the moment they are made.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
namespace AldeTra
{
    public class PurchasesAPI
    {
        private ApiController _controller;
        private PlayerModel _player;
        private MossPQ _moss;
		
        public PurchasesAPI(ApiController api, PlayerModel model)
        {
            _controller = api;
            _player = model;
            _moss = Core.main.moss;

        }

        public void CheckPaypalOrder(string id, Action<APIResponseModel> callback)
        {
            APIParameters parameters = new APIParameters();
            parameters.AddField("action", PurchasesAction.PAYPAL_CONFIRM_ORDER);
            // The id is read at call time, so the model must already hold the logged-in user's id.
            parameters.AddField("id_user", _player.id_user);
            parameters.AddField("id_order", id);
            _controller.doApiCall(parameters, callback);
        }


        public void PaypalBuy(string id, Action<APIResponseModel> callback)
        {
            APIParameters parameters = new APIParameters();
            parameters.AddField("action", PurchasesAction.PAYPAL_NEW_ORDER);
            parameters.AddField("id_user", _player.id_user);
            // The new order names the pack to buy. Confirming it later uses the order id that
            // comes back.
            parameters.AddField("pack", id);
            _controller.doApiCall(parameters, callback);

        }
		
    }
}
