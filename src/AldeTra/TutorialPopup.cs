/*
 * Tutorial pager built on the help popup. Show loads the Core.locale.TutorialHelp pages, and
 * SetData resets the page-ball indicator to page 1 of N and hides the previous button.
 * LoadPageData fills the title, text and image of whichever page is the target and moves the
 * indicator. After each base OnPrev or OnNext, the previous button is visible unless on page 1,
 * and the next button unless on the last page. Hiding turns off the player's tutorial flag when
 * Core is set.
 */
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class TutorialPopup : HelpPopup
    {
        private PageBallIndicator _pageIndicator;

        protected override void Init()
        {
            base.Init();
            // Includes inactive children, so the indicator is found even while hidden.
            _pageIndicator = GetComponentInChildren<PageBallIndicator>(true);
        }

        protected override void UpdateSprite(int newId, bool anim = false, int direction = -1)
        {
            base.UpdateSprite(newId, anim, direction);
            // The close button is shown after every page change.
            closeButton.gameObject.SetActive(true);
        }
        
        protected override void LoadPageData(MaskableGraphic target, int dataIndex)
        {
            HelpPageVO data = _data[dataIndex];

            if (target == page1)
            {
                _title1.text = data.title;
                _desc1.text = data.desc;
                _image1.sprite = _gameData.GetTeamAssetResource(data.img);
                _image1.SetNativeSize();
            }
            else
            {
                _title2.text = data.title;
                _desc2.text = data.desc;
                _image2.sprite = _gameData.GetTeamAssetResource(data.img);
                _image2.SetNativeSize();
            }
            
            // Indicator pages are 1-based, so dataIndex 0 is page 1.
            _pageIndicator.SetCurrentPage(dataIndex + 1);
        }

        public override void Show()
        {
            base.Show();
            SetData(Core.locale.TutorialHelp);
        }

        public override void Hide()
        {
            base.Hide();
            // Leaves the flag untouched when Core is not available.
            if (Core.IsSet)
            {
                Core.main.player.ShowTutorial = false;
            }
        }

        public override void SetData(HelpPageVO[] data)
        {
            // The indicator is reset and rebuilt before base.SetData loads the first page.
            _pageIndicator.numPages = data.Length;
            _pageIndicator.currentPage = 1;
            prevButton.gameObject.SetActive(false);
            _pageIndicator.ReBuild();
            base.SetData(data);
        }
        
        protected override void OnPrev()
        {
            base.OnPrev();
            
            // For example, with three pages, page 1 hides prev and page 3 hides next; a single
            // page hides both.
            if (_pageIndicator.currentPage == 1)
            {
                prevButton.gameObject.SetActive(false);
                if (_pageIndicator.numPages == _pageIndicator.currentPage)
                {
                    nextButton.gameObject.SetActive(false);
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                }
            }
            else
            {
                prevButton.gameObject.SetActive(true);
                if (_pageIndicator.numPages == _pageIndicator.currentPage)
                {
                    nextButton.gameObject.SetActive(false);
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                }
            }
        }
        
        protected override void OnNext()
        {
            base.OnNext();

            // Same button rules as OnPrev: next is hidden on the last page and prev on page 1.
            if (_pageIndicator.numPages == _pageIndicator.currentPage)
            {
                nextButton.gameObject.SetActive(false);
                if (_pageIndicator.currentPage == 1)
                {
                    prevButton.gameObject.SetActive(false);
                }
                else
                {
                    prevButton.gameObject.SetActive(true);
                }
            }
            else
            {
                nextButton.gameObject.SetActive(true);
                if (_pageIndicator.currentPage == 1)
                {
                    prevButton.gameObject.SetActive(false);
                }
                else
                {
                    prevButton.gameObject.SetActive(true);
                }
            }
        }
    }
}
