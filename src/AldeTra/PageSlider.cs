/*
 * Builds a popup that pages through an array of items with next and previous buttons, using two
 * page graphics. A subclass supplies the items with SetData and draws one into a page by
 * overriding LoadPageData. UpdateSprite either animates the change or resets page1 in place and
 * hides page2. When animated, the outgoing page shrinks, slides and fades, while the other graphic
 * slides in from the opposite side. Show and Hide also toggle the game object. The IPopup
 * properties only store values for the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public enum OrientationType
    {
        HORIZONTAL,
        VERTICAL
    }

    public class PageSlider<T> : PanelView, IPopup
    {
        public Action<IPopup> OnCloseEvent{ get; set; }
        public Action<IPopup> OnChangedEvent { get; set; }
        public float TimeUntilClose { get; set; }
        public bool WithOverlay { get; set; }
        public bool Persistent { get; set; }

        public Text titleText;

        public Text pageText;
        public Button nextButton;
        public Button prevButton;
        public MaskableGraphic page1;
        public MaskableGraphic page2;
        public OrientationType orientation;

        protected int _currentId;
        private MaskableGraphic _activePage;
        
        protected T[] _data;
        public float slideOffset = 350;
        private float animTimes = 0.7f;
        
        protected virtual void Awake()
        {
            // Buttons not assigned in the inspector are looked up among the children by name.
            if (!nextButton) nextButton = transform.Find("NextButton").GetComponent<Button>();
            if (!prevButton) prevButton = transform.Find("PrevButton").GetComponent<Button>();
            nextButton.onClick.AddListener(OnNext);
            prevButton.onClick.AddListener(OnPrev);

            // page1 starts as the visible page, and page2 is the spare used during animated swaps.
            _activePage = page1;
            page1.gameObject.SetActive(true);
            page2.gameObject.SetActive(false);
        }

        protected virtual void Start()
        {

        }

        /// <summary>
        /// set the id to use for the current image
        /// </summary>
        /// <param name="newId">new selected skin</param>
        protected virtual void UpdateSprite(int newId, bool anim = false, int direction = -1)
        {
            // Selecting the current index does nothing, which is also why Next at the last item
            // and Prev at the first leave the page unchanged.
            if (_currentId == newId) return;
            _currentId = newId;            

            if (anim)
            {
                //tween and move panels to show and hide
                LeanTween.cancel(_activePage.gameObject);

                //current
                _activePage.gameObject.SetActive(true);
                // Scale is reset to full before shrinking, so a page caught mid-tween starts from
                // a known size.
                _activePage.rectTransform.localScale = Vector3.one;

                LeanTween.scale(_activePage.rectTransform, Vector3.one * 0.5f, animTimes).setEase(LeanTweenType.easeOutCirc);
                if (orientation == OrientationType.HORIZONTAL) LeanTween.moveX(_activePage.rectTransform, direction * slideOffset, animTimes).setEase(LeanTweenType.easeOutCirc);
                else LeanTween.moveY(_activePage.rectTransform, direction * slideOffset, animTimes).setEase(LeanTweenType.easeOutCirc);
                // When the fade finishes, the outgoing page is deactivated, so only the incoming
                // page stays active.
                LeanTween.alpha(_activePage.rectTransform, 0, animTimes).setEase(LeanTweenType.easeOutCirc).setOnComplete(OnFadeOutComplete, _activePage);


                // The two graphics swap roles on every animated change.
                _activePage = _activePage == page1 ? page2 : page1;

                _activePage.gameObject.SetActive(true);
                // Content is loaded into the incoming page before it is positioned and tweened in.
                LoadPageData(_activePage, _currentId);
                Vector2 pos = _activePage.rectTransform.anchoredPosition;
                // The incoming page starts on the side opposite to where the outgoing one goes,
                // e.g. direction -1 with offset 350 starts it at +350 and sends the old one to -350.
                if (orientation == OrientationType.HORIZONTAL) pos.x = -direction * slideOffset;
                else pos.y = -direction * slideOffset;
                _activePage.rectTransform.anchoredPosition = pos;

                //next
                LeanTween.cancel(_activePage.gameObject);
                if (orientation == OrientationType.HORIZONTAL) LeanTween.moveX(_activePage.rectTransform, 0, animTimes).setEase(LeanTweenType.easeOutCirc);
                else LeanTween.moveY(_activePage.rectTransform, 0, animTimes).setEase(LeanTweenType.easeOutCirc);
                LeanTween.scale(_activePage.rectTransform, Vector3.one, animTimes).setEase(LeanTweenType.easeOutCirc);
                LeanTween.alpha(_activePage.rectTransform, 1, animTimes).setEase(LeanTweenType.easeOutCirc);
                
            }
            else
            {
                //current
                page2.rectTransform.SetX(direction * slideOffset);
                // Without animation, page2 is moved aside and hidden. page1 becomes the active
                // page at full alpha, scale 1 and centred, whichever page was active before.
                page2.gameObject.SetActive(false);                
                _activePage = page1;
                _activePage.gameObject.SetActive(true);
                //reset
                _activePage.SetAlpha(1);
                page2.rectTransform.localScale = page1.rectTransform.localScale = Vector3.one;
                if (orientation == OrientationType.HORIZONTAL) _activePage.rectTransform.SetX(0);
                else _activePage.rectTransform.SetY(0);
                //next
                LoadPageData(_activePage, _currentId);
            }
            
            // The label is 1-based, so index 2 of 6 items reads "3 / 6".
            if (pageText) pageText.text = (_currentId + 1) + " / " + _data.Length;
            
        }

        /// <summary>
        /// Receives the outgoing page that was passed to setOnComplete.
        /// </summary>
        private void OnFadeOutComplete(object target)
        {
            Component c = target as Component;
            c.gameObject.SetActive(false);
        }

        protected virtual void LoadPageData(MaskableGraphic target, int dataIndex)
        {
        }

        public virtual void SetData(T[] data)
        {
            _data = data;
        }

        protected virtual void OnPrev()
        {
            // Stops at the first item; the direction 1 slides pages the other way from OnNext.
            UpdateSprite(Mathf.Max(_currentId - 1, 0),true,1);
        }

        protected virtual void OnNext()
        {
            // Clamps at the last index, so pressing Next again leaves the selection unchanged.
            UpdateSprite(Mathf.Min(_currentId + 1, _data.Length - 1), true, -1);
        }

        public override void Show()
        {
            base.Show();

            gameObject.SetActive(true);
        }

        public virtual void Show(string message)
        {
            Show();

            if (titleText) titleText.text = message;
        }

        public override void Hide()
        {
            base.Hide();

            gameObject.SetActive(false);
        }
    }
}
