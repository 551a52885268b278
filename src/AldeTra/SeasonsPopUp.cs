/*
 * Lists past seasons and lets the user pick one to view. Show initializes once, turns the buttons
 * off, requests past seasons, and wires the see button and the selection event. The response fills
 * the list, with the current season first when includeCurrent is set, and turns the buttons back
 * on with see disabled until an item is selected. See passes the selection as a string to
 * SeeSeasonEvent and hides; disabling the object removes the handlers Show added.
 */
using System;
using System.Collections.Generic;
using AldeTra.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class SeasonsPopUp : MonoBehaviour, IViewUI
    {
        public GenericList SeasonList;
        public Button SeeButton;
        public Action<string> SeeSeasonEvent;

		public bool IsShown {get;private set;}

        [SerializeField]
        string[] seasons;
        StatsAPI _api;
        EnableAllButtons _allButtons;
        public bool includeCurrent = false;

        bool _isInitialized = false;

        public void Show()
        {
            if(!_isInitialized) Init();

            this.gameObject.SetActive(true);
            _allButtons.off();
            _api.GetPastSeasons(OnPastSeasonsReceived_callback);
            SeeButton.onClick.AddListener(OnSeeSeason);
            SeasonList.SelectedItemEvent += OnItemSelected;

            IsShown = true;
        }
        void Init(){
            _api = Core.main.API.stats;
            _allButtons = GetComponent<EnableAllButtons>();
            _isInitialized = true;
        }

        void OnSeeSeason()
        {
            // SeeSeasonEvent is called directly, so it needs a subscriber; a selection that is not
            // a string arrives as null through the as cast.
            SeeSeasonEvent(SeasonList.selectedItem as string);
            Hide();
        }
        void OnItemSelected(ListItem item)
        {
            SeeButton.interactable = true;

        }

        void OnPastSeasonsReceived_callback(PastSeasonsResponseVO response)
        {
            if (response.code == 0)
            {
                seasons = response.dataToStringArray();
                if (includeCurrent)
                {
                    var list = new List<string>(seasons);
                    // Prepends the server's current season, e.g. past seasons {A, B} become
                    // {current, A, B}.
                    list.Insert(0, Core.main.ServerTime.GetSeason()); // add actual season
                    seasons = list.ToArray();
                }
                SeasonList.CreateList(seasons);
                _allButtons.on();
                SeeButton.interactable = false;
            }
            else
            {
                _allButtons.on();
                SeeButton.interactable = false;
            }
        }

        /// <summary>
        /// Pairs with Show: without it, each Show would add another see listener and another
        /// selection handler.
        /// </summary>
        void OnDisable()
        {
            SeasonList.SelectedItemEvent -= OnItemSelected;
            SeeButton.onClick.RemoveAllListeners();
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
		    IsShown = false;
        }

    } 
}
