/*
 * Shows a confirmation dialog before seats are added or removed. The caller fills its two texts
 * with SetData, subscribes to BuildEvent and calls Show, which wires the build and cancel buttons.
 * Build unhooks its own listener, raises BuildEvent and hides; cancel only hides. Hiding
 * deactivates the object, so OnDisable strips both buttons' listeners and the next Show adds a
 * fresh single listener to each.
 */
using UnityEngine;
using AldeTra;
using UnityEngine.UI;
using System;

namespace AldeTra
{
    public class ConfirmBuildPopUp : PanelView
    {
        public Button BuildButton;
        public Button CancelButton;
        public Text BuildMessage;
        public Text CostMessage;

        public Action BuildEvent;

        public Color EnhancedTextColor;

        public override void Show()
        {
            Log.doLog("Show Confirm pop up");
            base.Show();
            this.gameObject.SetActive(true);
            this.BuildButton.onClick.AddListener(OnBuild);
            this.CancelButton.onClick.AddListener(Hide);
        }

        public void SetData(int seats, int cost)
        {
            // A negative count means removal and only its magnitude is printed, e.g. seats = -12
            // picks the removal wording and shows 12. Zero also takes the removal wording, but the
            // check below still labels the button build.
            this.BuildMessage.text = (seats > 0 ? Core.locale["about_to_build"] : Core.locale["about_to_remove"]) + " " +
                StringUtil.RichTextSize(42, StringUtil.RichTextColor(EnhancedTextColor, StringUtil.FormatNumbers(seats > 0 ? seats : seats*-1))) + " " +
                Core.locale["seats"];
            this.CostMessage.text = Core.locale["total_cost"] + " " +
                StringUtil.RichTextSize(42, StringUtil.RichTextColor(EnhancedTextColor, StringUtil.FormatNumbers(cost))) + " " +
                Core.locale["cr"];
            if (seats < 0)
            {
                BuildButton.transform.Find("Text").GetComponent<MultiLangText>().SetTexts("remove");
            }
            else
            {
                BuildButton.transform.Find("Text").GetComponent<MultiLangText>().SetTexts("build");
            }
        }

        void OnBuild()
        {
            // Unhooks the build button before BuildEvent runs, so a further click cannot raise the
            // event again.
            this.BuildButton.onClick.RemoveAllListeners();
            this.BuildEvent.SafeInvoke();
            Hide();
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Hide()
        {
            base.Hide();
            this.gameObject.SetActive(false);
        }

        void OnDisable()
        {
            this.BuildButton.onClick.RemoveAllListeners();
            this.CancelButton.onClick.RemoveAllListeners();
        }
    }
}
