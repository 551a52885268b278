/*
 * Pages through sponsor offers. Show disables all buttons and requests contracts. The callback
 * ignores responses once the popup is hidden; otherwise it copies image paths from
 * Core.main.gameData.sponsors onto matching ids, passes the list to SetData, re-enables buttons
 * and loads page 0. On failure or an empty list it shows a connection error and hides.
 * LoadPageData fills the fee and duration texts of whichever of the two pages is the target and
 * requests its image. ContractSponsor sends the current offer's id and closes.
 */
using System;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class SponsorPopUp : PageSlider<SponsorVO>
    {
        private SponsorsAPI _api;
        /// <summary>
        /// Offers from the last successful response, with image paths replaced from the preloaded
        /// sponsor list.
        /// </summary>
        [SerializeField] private SponsorVO[] _sponsors;
        /// <summary>
        /// Last page image requested; OnComplete writes into whatever image this points to when the
        /// sprite arrives.
        /// </summary>
        private Image _currentImage;
        private string _folder;
		
		/// <summary>
		/// The second Text under each page's ValuePanel, found in Init.
		/// </summary>
		private Text _value1;
		private Text _value2;
		/// <summary>
		/// The second Text under each page's DurationPanel, found in Init.
		/// </summary>
		private Text _duration1;
		private Text _duration2;
		/// <summary>
		/// Produces the formatted fee, " / ", then the translated week word.
		/// </summary>
		private const string _format = "{0} / {1}";
		private EnableAllButtons _allbuttons;
		
        public void CloseButton()
        {
            Hide();
        }

        protected override void LoadPageData(MaskableGraphic target, int dataIndex)
        {
            SponsorVO data = _data[dataIndex];
            // The image path is the settings sponsor folder followed by the offer's image name.
            string sponsorPicture = _folder + data.image;
            _currentImage = target as Image;
            Core.main.gameData.GetSponsorSprite(sponsorPicture, OnProgress, OnComplete);
			if (target == page1)
			{
				var fee = StringUtil.FormatCredits(data.fee.ToString());
				var feePerWeek = string.Format(_format, fee, MultiLangText.Translate("week"));
				_value1.text = feePerWeek;
				// Uses the singular unit only for exactly 1, so 1 gives the week translation and 4
				// gives the weeks translation.
				_duration1.text = data.contract_time + " " + (data.contract_time == 1?MultiLangText.Translate("week"):MultiLangText.Translate("weeks"));
				
			}
			else if (target == page2)
			{
				var fee = StringUtil.FormatCredits(data.fee.ToString());
				var feePerWeek = string.Format(_format, fee, MultiLangText.Translate("week"));
				_value2.text = feePerWeek;
				_duration2.text = data.contract_time + " " + (data.contract_time == 1?MultiLangText.Translate("week"):MultiLangText.Translate("weeks"));
			}
        }

        private void OnComplete(string id, Sprite sprite)
        {
            if (_currentImage && sprite)
            {
                _currentImage.sprite = sprite;
                _currentImage.SetNativeSize();
            }
        }

        private void OnProgress(HTTPRequest originalRequest, long downloaded, long downloadLength)
        {
            Log.doLog("donw: [" + downloaded + " / " + downloadLength + "]");
        }

        protected override void Init()
        {
            base.Init();
            _api = Core.main.API.sponsors;
			_allbuttons = GetComponent<EnableAllButtons>();
            _folder = Core.settings.SponsorsFolder;
			
			// Takes the second Text in each panel's hierarchy order, including inactive ones, so
			// every panel needs at least two.
			Text[] value = page1.transform.Find("ValuePanel").GetComponentsInChildren<Text>(true);
			Text[] duration =  page1.transform.Find("DurationPanel").GetComponentsInChildren<Text>(true);
			_value1 = value[1];
			_duration1 = duration[1];
			
			value = page2.transform.Find("ValuePanel").GetComponentsInChildren<Text>(true);
			duration =  page2.transform.Find("DurationPanel").GetComponentsInChildren<Text>(true);
			_value2 = value[1];
			_duration2 = duration[1];
        }

        public override void Show()
        {
            base.Show();
            // Resets the base slider's current id before the new data arrives.
            _currentId = -1;
			nextButton.interactable = prevButton.interactable = true;
            _api.GetContracts(OnGetContracts_callback);
			//hide all buttons until everything is loaded
			_allbuttons.off();
        }

        private void OnGetContracts_callback(SponsorsListResponseVO response)
        {
            // Drops a response that arrives after the popup was hidden.
            if (!IsShown)
            {
                return;
            }

            // Code 0 is treated as success; every other code takes the error path below.
            if (response.code == 0)
            {
                _sponsors = response.data;
                //try to fetch from gameData to check the preloaded images
                var loggedSponsors = Core.main.gameData.sponsors;

                for (var i = 0; i < _sponsors.Length; i++)
                {
                    var featuredSponsor = _sponsors[i];
                    //find corresponding id, and keep the image path
                    for (var j = 0; j < loggedSponsors.Length; j++)
                    {
                        // If ids repeat in the preloaded list, the last match's image is the one
                        // kept.
                        if (featuredSponsor.id.Equals(loggedSponsors[j].id))
                        {
                            featuredSponsor.image = loggedSponsors[j].image;
                        }
                    }
                }
				
				// Null or empty data gets the same error handling as a failed response.
				if (_sponsors != null && _sponsors.Length > 0)
				{
					SetData(_sponsors);
					//enable buttons
					_allbuttons.on();
					//load the page images
					UpdateSprite(0, false);
				}
				else
				{
					Core.notify.Show(NotifyType.Info,  MultiLangText.Translate("connection_error"), MultiLangText.Translate("connection_error_message"));
					//enable buttons
					_allbuttons.on();
					Hide();
				}

            }
            else
            {
                Core.notify.Show(NotifyType.Info,  MultiLangText.Translate("connection_error"), MultiLangText.Translate("connection_error_message"));
                _allbuttons.on();
                Hide();
            }
        }


        public void ContractSponsor()
        {
			//hide all buttons until everything is loaded
			_allbuttons.off();
            _api.UpdateSponsor(CurrentId);
            Hide();
        }

        public int CurrentId
        {
            // Reads _data at _currentId, so a page must already be loaded; the -1 set by Show is
            // not a valid index.
            get { return _data[_currentId].id; }
        }
    }
}
