/*
 * Shows a sponsor's picture on this object's Image. SetSponsor looks the id up in
 * Core.main.gameData and requests the sprite from the sponsors folder, and OnSponsorComplete
 * assigns it when it arrives.
 */
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class UserSponsor : MonoBehaviour
    {
        private Image _image;

        public void SetSponsor(int id)
        {
            _image = GetComponent<Image>();
            
            var sponsor = Core.main.gameData.GetSponsorById(id);
            
            // Unknown ids and ids of 0 or below only log a warning and leave the image unchanged.
            if (sponsor != null && sponsor.id > 0)
            {
                var sponsorThumb = Core.settings.SponsorsFolder + sponsor.image;
                Core.main.gameData.GetSponsorSprite(sponsorThumb, OnSponsorProgress, OnSponsorComplete);
            }
            else
            {
                Log.doLog("WARNING : No sponsor found! id:" + id);
            }
        }

        private void OnSponsorComplete(string id, Sprite sprite)
        {
            // _image was fetched at the start of SetSponsor, before the download was requested.
            _image.sprite = sprite;
        }


        private void OnSponsorProgress(HTTPRequest originalrequest, long downloaded, long downloadlength)
        {
        }
    }
}
