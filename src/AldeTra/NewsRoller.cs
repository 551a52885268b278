/*
 * Runs a horizontal news ticker of child Text elements laid end to end with a fixed spacing. Each
 * frame only the first text is moved; the others are re-chained behind it, so the list order is
 * always the screen order. Once the first text has fully passed x 0, it is refilled with the next
 * message and moved to the back. News comes from the home API, and each item's message is built
 * from its activity type's sentence. The panel holding the texts stays hidden from Show until a
 * successful response arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class NewsRoller : PanelView
    {
        [SerializeField] ActivityVO[] messages;

        private List<Text> _texts;
        private GameObject _panel;
        private HomeAPI _api;

        //scrolling
        private bool _scrolling;
        private bool _needTochange;
        private int _currentNewsIndex;

        public float scrollSpeed = 1;
        public int direction = +1;
        public int spacing = 30;

        private void Start()
        {
            Show();
        }

        protected override void Init()
        {
            base.Init();

            _api = Core.main.API.home;

            // News is requested here for the first Show; later Show calls request it again.
            _api.GetHomeNews(OnGetHomeNews_callback);

            PositionItems();
        }

        public void PositionItems()
        {
            // The texts are collected once, including inactive children. The parent of the first
            // text is used as the panel that Show hides and the news callback shows.
            if (_texts == null || _texts.Count == 0) _texts = new List<Text>(GetComponentsInChildren<Text>(true));
            if (_panel == null) _panel = _texts[0].transform.parent.gameObject;

            // Lays the texts out left to right: the first at x 0, and each next one at the
            // previous x plus the previous width plus spacing. For example, widths 200 and 150
            // with spacing 30 give x 0, 230 and 410.
            for (int i = 0, iMax = _texts.Count; i < iMax; i++)
            {
                if (i > 0)
                {
                    Text last = _texts[i - 1];
                    _texts[i].rectTransform.SetX(last.rectTransform.anchoredPosition.x + last.rectTransform.sizeDelta.x + spacing);
                }
                else
                {
                    _texts[i].rectTransform.SetX(0);
                }
            }
        }

        public override void Show()
        {
            // The request is sent here only once initialised, because _api is assigned in Init,
            // which makes the first request itself.
            if (_initialized) _api.GetHomeNews(OnGetHomeNews_callback);
            base.Show();

            // Resets the message cursor and hides the panel until a successful news response shows
            // it again.
            _currentNewsIndex = 0;
            _panel.SetActive(false);

            _scrolling = true;
        }

        public override void Hide()
        {
            base.Hide();

            _scrolling = false;
        }

        private void Update()
        {
            if (_scrolling)
            {
                _needTochange = false;

                Text t = _texts[0];
                // Moves by direction × scrollSpeed × deltaTime. For example, direction -1 and
                // speed 60 at 60 fps moves 1 unit left per frame. The recycle check below only
                // looks past the left edge, so recycling happens only with a negative direction.
                t.rectTransform.SetX(t.rectTransform.anchoredPosition.x + direction * scrollSpeed * Time.deltaTime);
                //is outside render camera ?
                _needTochange = (t.rectTransform.anchoredPosition.x + t.rectTransform.sizeDelta.x) < 0;

                //update texts positions
                for (int i = 1, iMax = _texts.Count; i < iMax; i++)
                {
                    Text current = _texts[i];
                    Text before = _texts[i - 1];

                    current.rectTransform.SetX(before.rectTransform.anchoredPosition.x + before.rectTransform.sizeDelta.x + spacing);
                }

                // The text that left the view is refilled and appended behind the current last
                // text, keeping the chain continuous.
                if (_needTochange)
                {
                    //move first text to the end
                    Text first = _texts[0];
                    _texts.RemoveAt(0);
                    // LoadText advances _currentNewsIndex, so recycled texts show the messages in
                    // order and wrap back to the first.
                    LoadText(first);
                    // After the removal the old last item sits at Count - 1, and the moved text is
                    // placed next to it.
                    Text last = _texts[_texts.Count - 1];
                    first.rectTransform.SetX(last.rectTransform.anchoredPosition.x + last.rectTransform.sizeDelta.x + spacing);
                    _texts.Add(first);
                }
            }
        }

        private void LoadText(Text target)
        {
            // With no messages, the text shows the translated no-news placeholder and the index is
            // left unchanged.
            if(messages.Length == 0) {
                target.text = MultiLangText.Translate("no_text_news");
            }
            else
            {
                // The index wraps to 0 when it reaches the end, so with 3 messages the sequence
                // runs 0, 1, 2, 0 and so on.
                if (messages.Length <= _currentNewsIndex)
                {
                    _currentNewsIndex = 0;
                }

                target.text = BuildMessage(messages[_currentNewsIndex]);

                _currentNewsIndex++;
            }
        }

        private void OnGetHomeNews_callback(HomeNewsResponseVO response)
        {
            // A response that arrives while the ticker is hidden is dropped, and the next Show
            // requests the news again.
            if (!IsShown) return;

            if (response.code == 0)
            {
                messages = response.data;
                _currentNewsIndex = 0;
                _panel.SetActive(true);

                //build the messages now
                for (int i = 0; i < messages.Length; i++)
                {
                    ActivityVO item = messages[i];
                    // Items whose activity type is not found keep whatever message they arrived
                    // with.
                    ActivityTypeVO activityType = Core.main.gameData.GetUserActivityTypeById(item.id_activity_type);
                    if(activityType!=null)item.BuildMessage(activityType.sentence);
                }

                //init the text news
                for (int i = 0, iMax = _texts.Count; i <iMax;i++)
                {
                    // Fills every text from index 0, so the visible texts show consecutive
                    // messages. With fewer messages than texts, the messages repeat.
                    LoadText(_texts[i]);
                }
            }
            else
            {
                //some error
            }
        }

        /// <summary>
        /// Appends a dash and the item's date in news format to its message.
        /// </summary>
        private string BuildMessage(ActivityVO data)
        {
            //create the message to show
            return data.message + " - " + DateUtil.GetNewsDate(data.date);
        }
    }
}
