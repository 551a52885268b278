/*
 * The bank tab of the store. It keeps a loading text visible until the in-app purchase controller
 * has initialised with the credit products, then lists those products. While the tab is shown the
 * socket timeout is disabled; Hide and OnDestroy both restore the default timeout and detach the
 * init handlers. A buy click sends the selected product's device id to the purchase controller.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AldeTra {
	public class BankSubScreen : SubScreenView {
		public GenericList bankList;
		public Text loadingText;
		private MossPQ _moss;
		private IapController _iap;

		/// <summary>
		/// Reports itself as the Store screen type.
		/// </summary>
		public override ScreenTypes GetScreenType ()
		{
			return ScreenTypes.Store;
		}
		public override void Show ()
		{
			Log.doLog ("BankSubScreen show()");
			base.Show ();
			loadingText.gameObject.SetActive (true);

			// Before the first initialisation, the store init is started with the credit products
			// and the list waits for the completion event. Later shows build the list right away.
			if (!_iap.IsInitialized ()) {
				_iap.OnInitComplete += OnStoreInit;
				_iap.OnInitFailed += OnStoreInitFailed;
				_iap.Init (Core.main.gameData.credits);
			} else {
				OnStoreInit ();
			}

			_moss.SetSocketTimeOut (Moss<PQMossUserVO>.SOCKET_TIMEOUT_DISABLED, null);
		}

		/// <summary>
		/// Repeats Hide's cleanup so the timeout is restored and handlers are dropped even when the
		/// object is destroyed without being hidden.
		/// </summary>
		void OnDestroy ()
		{
			if (_moss) {
				_moss.SetSocketTimeOut (Moss<PQMossUserVO>.SOCKET_TIMEOUT_DEFAULT, null);
			}

			if (_iap) {
				_iap.OnInitComplete -= OnStoreInit;
				_iap.OnInitFailed -= OnStoreInitFailed;
			}
		}

		public override void Hide ()
		{
			base.Hide ();
			
			if(_moss){
				_moss.SetSocketTimeOut (Moss<PQMossUserVO>.SOCKET_TIMEOUT_DEFAULT, null);
			}

			if (_iap) {
				_iap.OnInitComplete -= OnStoreInit;
				_iap.OnInitFailed -= OnStoreInitFailed;
			}
		}

		protected override void Init ()
		{
			base.Init ();
			_moss = Core.main.moss;
			_iap = Core.main.iap;
		}

		/// <summary>
		/// Failure is only logged, so the loading text stays visible.
		/// </summary>
		void OnStoreInitFailed ()
		{
			Log.doLog (this + "OnItemDetails Error");
		}

		/// <summary>
		/// Rebuilds the list from the same credits array that was passed to the purchase init.
		/// </summary>
		void OnStoreInit ()
		{
			loadingText.gameObject.SetActive (false);
			bankList.DestroyCurrentList ();
			bankList.CreateList (Core.main.gameData.credits);
		}

		/// <summary>
		/// Needs a selected ProductVO, since its device id is read directly.
		/// </summary>
		public void OnBuyClick ()
		{
			ProductVO product = bankList.selectedItem as ProductVO;
			_iap.BuyProductID (product.deviceId ());
		}
	}
}
