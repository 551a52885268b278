/*
 * Fills three scroll texts from the terms data once in Start, and shows or hides through the panel
 * view base.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AldeTra
{
    public class TermsPanel : PanelView
    {
        public Text scrollableText;
        public Text scrollableText1;
        public Text scrollableText2;
        public RectTransform holder;

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
        }

        // Use this for initialization
        void Start()
        {
            TermsVO vo = new TermsVO();
            // The terms text comes from Core.file, so the core must be set before this panel
            // starts.
            vo.SetData(Core.file.Terms());
            
            scrollableText.text = vo.terms.pt;            
            scrollableText1.text = vo.terms.pt2;              
            scrollableText2.text = vo.privacy.pt;
            // Rebuilds the holder layout at once, so its size fits the new text in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(holder);
        }
    }
}
