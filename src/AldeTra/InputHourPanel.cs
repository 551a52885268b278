/*
 * An hour picker with hours 00 to 23 and minutes in five-minute steps from 00 to 55. The define
 * button raises HourDefinedEvent with both parts as two-digit strings, and the listener is
 * attached on each Show.
 */
using System;
using UnityEngine.UI;

namespace AldeTra
{
    public class InputHourPanel : PanelView
    {
        public Button DefineButton;
        public SpinInput HourInput;
        public SpinInput MinuteInput;
        public Action<string,string> HourDefinedEvent;

        protected override void Init()
        {
            base.Init();
            // Index equals the hour, so index 7 shows 07.
            HourInput.CreateList(24);
            for (int i = 0; i < HourInput.Elements.Count; i++)
            {
                HourInput.Elements[i].GetComponent<Text>().text = i.ToString("D2");
                HourInput.Elements[i].name = "Hour_" + i;
            }

            // Twelve entries in steps of five: index i shows i * 5, so index 7 shows 35.
            MinuteInput.CreateList(12);
            for (int i = 0; i < MinuteInput.Elements.Count; i++)
            {
                MinuteInput.Elements[i].GetComponent<Text>().text = (i*5).ToString("D2");
                MinuteInput.Elements[i].name = "Minute_" + (i * 5).ToString();
            }

            // Only the hour list is moved to the current hour.
            HourInput.GotoIndex(DateTime.Now.Hour);
        }

        void OnHourDefined()
        {
            // The hour is built from the index; the minute is read from the chosen element's text,
            // because its index is not the minute.
            string hour = HourInput.Index.ToString("D2");
            string minute = MinuteInput.GetElement(MinuteInput.Index).GetComponent<Text>().text;
            HourDefinedEvent.SafeInvoke(hour, minute);
        }


        public override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
            // The listener is taken off before it is added, so repeated opens keep one.
            DefineButton.onClick.RemoveListener(OnHourDefined);
            DefineButton.onClick.AddListener(OnHourDefined);
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
        }
    }
}
