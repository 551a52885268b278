/*
 * Shows and tracks popup notifications. ShowOverlay maps a NotifyType either to a prefab, which it
 * clones under this transform, or to one of the two popups already in the scene, and adds the
 * result to _popups. Each popup's close event calls Hide, which only removes that popup from the
 * list. IsShown reports whether the list has entries, and HideAll hides the non-persistent popups
 * and empties the list. Awake runs Init, which must come before any Show because it creates the
 * list.
 */
using UnityEngine;
using System;

namespace AldeTra
{
    public class NotifyController : MonoBehaviour
    {
        [Header ("Popups : Prefabs to spawn")]
        public PopUpOk popUpNoButton;
        public PopUpOk popUpOk;
        public PopUpOk popUpCancel;
        public PopUpOkCancel popUpOkCancel;
        public PopUpOkCancel popUpBuy;
        public PopUpError popUpError;
        public PlayerProfilePopup profilePopup;

        [Header("Popups")]
        public TutorialPopup tutorialPopUp;
        public SeasonEndPopup seasonEndPopup;

        /// <summary>
        /// Tracked popups in the order shown; ShowOverlay returns the last entry.
        /// </summary>
        public System.Collections.Generic.List<IPopup> _popups;

        void Awake()
        {
            Init();
        }

        #region INIT
        public void Init()
        {
            // The two scene popups are subscribed once here, while cloned popups are subscribed as
            // each one is spawned.
            tutorialPopUp.OnCloseEvent += OnCloseEvent;
            seasonEndPopup.OnCloseEvent += OnCloseEvent;
            
            _popups = new System.Collections.Generic.List<IPopup>();
            // The list is still empty here, so this call only hides the two scene popups.
            HideAll();
        }

        public void HideAll()
        {
            tutorialPopUp.gameObject.SetActive(false);
            if (seasonEndPopup.IsShown)
                seasonEndPopup.Hide();
            if(_popups != null && _popups.Count > 0)
            {
                // Walks from the newest popup to the oldest.
                for (int i = _popups.Count - 1; i >= 0; i--)
                {
                    if (!_popups[i].Persistent)
                        _popups[i].Hide();
                }
                // The whole list is cleared, so persistent popups stay on screen but are no longer
                // tracked or counted by IsShown.
                _popups.Clear();
            }
        }
        #endregion

        void OnCancelEvent(IPopup target)
        {
            Hide(target);
        }

        void OnCloseEvent(IPopup target)
        {
            Hide(target);
        }

        #region SHOW Notify
        public IPopup Show(NotifyType type)
        {
            // Passes an empty header and message, with overlay, no timer and not persistent.
            return ShowOverlay(type, string.Empty, string.Empty);
        }
        public IPopup Show(NotifyType type, string header, string message, bool persistent = false)
        {
            return ShowOverlay(type, header, message, true, 0, persistent);
        }

        public IPopup Show(NotifyType type, string header, string message, float timeToShow, bool persistent = false)
        {
            return ShowOverlay(type, header, message, true, timeToShow, persistent);
        }

        public IPopup ShowWithNoOverlay(NotifyType type, string header, string message, bool persistent = false)
        {
            return ShowOverlay(type, header, message, false, 0, persistent);
        }

        public IPopup ShowWithNoOverlay(NotifyType type, string header, string message, float timeToShow,  bool persistent = false)
        {
            return ShowOverlay(type, header, message, false, timeToShow, persistent);
        }

        IPopup ShowOverlay(NotifyType type, string header, string message, bool withOverlay = true, float timeToShow = 0, bool persistent = false )
        {
            switch(type)
            {
                case NotifyType.Info:
                    // The info, no-button, error, profile and info-cancel types pass only the
                    // message and drop the header.
                    SpawnPopup( popUpOk, message, withOverlay, timeToShow, persistent);
                    break;
                case NotifyType.InfoNoButton:
                    SpawnPopup(popUpNoButton, message, withOverlay, timeToShow, persistent);
                    break;
                case NotifyType.Error:
                    SpawnPopup( popUpError, message, withOverlay, timeToShow, persistent);
                    break;
                case NotifyType.Warning:
                    // The warning and buy types use the overload that also shows the header.
                    SpawnPopup( popUpOkCancel, header, message, withOverlay, timeToShow, persistent);
                    break;
                case NotifyType.Tutorial:
                    // The tutorial popup takes no persistent flag; a show again moves it to the
                    // end of the list, so it is listed once.
                    tutorialPopUp.WithOverlay = withOverlay;
                    tutorialPopUp.TimeUntilClose = timeToShow;
                    tutorialPopUp.Show(message);
                    _popups.Remove(tutorialPopUp);
                    _popups.Add(tutorialPopUp);
                    break;
                case NotifyType.ProfilePopup:
                    SpawnPopup( profilePopup, message, withOverlay, timeToShow, persistent);
                    break;
                case NotifyType.InfoCancel:
                    SpawnPopup( popUpCancel, message, withOverlay, timeToShow, persistent);
                    break;
                case NotifyType.SeasonEndPopup:
                    // The season-end popup takes only the message; the overlay, timer and
                    // persistent values are not applied to it.
                    seasonEndPopup.Show(message);
                    _popups.Add(seasonEndPopup);
                    break;
                case NotifyType.BuyIncentivePopup:
                    SpawnPopup(popUpBuy, header, message, withOverlay, timeToShow, persistent);
                    break;
                default:
                    // An unhandled type throws before the list is read.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
            
            // Each case adds one entry at the end, so this is the popup just shown.
            return _popups[_popups.Count - 1];
        }

        void SpawnPopup(Popup prefab, string message, bool withOverlay, float timeToShow, bool persistent = false)
        {
            // The clone is parented to this transform, and SetAsLastSibling draws it in front of
            // earlier siblings in the UI.
            GameObject popupObject = Instantiate(prefab.gameObject, transform, false);
            popupObject.transform.SetAsLastSibling();
            Popup popup = popupObject.GetComponent<Popup>();
            popup.WithOverlay = withOverlay;
            // HideAll checks this flag to decide whether to leave the popup on screen.
            popup.Persistent = persistent;
            popup.TimeUntilClose = timeToShow;
            popup.Show(message);
            // Subscribed after Show; when the popup closes, OnCloseEvent removes it from the list.
            popup.OnCloseEvent += OnCloseEvent;
            _popups.Add(popup);
        }

        void SpawnPopup (PopUpOkCancel prefab, string header, string message, bool withOverlay, float timeToShow, bool persistent = false)
		{
			GameObject popupObject = Instantiate(prefab.gameObject, transform, false);
			popupObject.transform.SetAsLastSibling ();
			PopUpOkCancel popup = popupObject.GetComponent<PopUpOkCancel>();
            popup.WithOverlay = withOverlay;
            popup.Persistent = persistent;
            popup.TimeUntilClose = timeToShow;
            popup.Show(header, message);
            popup.OnCloseEvent += OnCloseEvent;
            _popups.Add(popup);
		}
        #endregion

        #region HIDE Notify
        
        public void Hide(IPopup pop)
        {
	        if (pop == null) return;

            // Does not hide the popup itself; it only stops tracking it.
            _popups.Remove(pop);
        }
        #endregion

        #region GET_INFO
        public bool IsShown
        {
	        get
	        {
		        return _popups != null && _popups.Count > 0;
	        }
        }
        #endregion
    }
}
