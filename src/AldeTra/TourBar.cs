/*
 * Status bar for a tournament that switches its label between three translated messages: waiting,
 * round end and finished. Awake finds the Bar child when no image is assigned, caches its Image
 * and makes the label visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class TourBar : MonoBehaviour
    {
        public RectTransform image;
        public Text BarText;
        private Image _img;

        private Sprite[] _currentSps;
        private int _currentSpsIndex;
        private SentencesVO _sentences;

        private void Awake()
        {
            // Falls back to a child named "Bar", which must exist and carry a RectTransform.
            if (!image)
            {
                image = transform.Find("Bar").GetComponent<RectTransform>();
            }

            _img = image.GetComponent<Image>();
            
            BarText.gameObject.SetActive(true);
        }

        public void ShowWaiting()
        {
            BarText.text = MultiLangText.Translate("tournament_waiting_round");
        }

        public void ShowRound()
        {
            BarText.text = MultiLangText.Translate("tournament_round_end");
        }

        public void ShowFinished()
        {
            BarText.text = MultiLangText.Translate("tournament_finished");
        }
    }
}
