/*
 * A date picker with three spin lists: day 1 to 31, month names from the locale, and the current
 * year plus the next four. The define button's handler builds a year/month/day string and parses
 * it. An impossible day for the month, or a date before today, shows an error notice. Otherwise it
 * raises DateDefinedEvent with the day unpadded, the month two digits wide and the year as shown.
 * The listener is attached on each Show.
 */
namespace AldeTra
{
    using System;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UI;

    public class InputDatePanel : PanelView
    {
        public Button DefineButton;
        public SpinInput DayInput;
        public SpinInput MonthInput;
        public SpinInput YearInput;
        
        public Action<string, string, string> DateDefinedEvent;

        /// <summary>
        /// Locale keys for the month names; their order must match MonthInput indexes, index 0
        /// being the first month.
        /// </summary>
        string[] _monthKeys = new[]
        {
            "jan",
            "feb",
            "mar",
            "apr",
            "may",
            "jun",
            "jul",
            "aug",
            "sep",
            "oct",
            "nov",
            "dec"
        };

        protected override void Init()
        {
            // Index i shows day i + 1, while the object name keeps the zero-based index.
            DayInput.CreateList(31);
            for (int i = 0; i < DayInput.Elements.Count; i++)
            {
                DayInput.Elements[i].GetComponent<Text>().text = (i + 1).ToString();
                DayInput.Elements[i].name = "Day_" + i;
            }

            MonthInput.CreateList(12);
            for (int i = 0; i < MonthInput.Elements.Count; i++)
            {
                MonthInput.Elements[i].GetComponent<Text>().text = Core.locale[_monthKeys[i]].ToUpper();
                MonthInput.Elements[i].name = "Month_" + _monthKeys[i];
            }

            // The year list starts at the current year, so index 0 is this year and index 4 is
            // four years on.
            YearInput.CreateList(5);
            for (int i = 0; i < YearInput.Elements.Count; i++)
            {
                YearInput.Elements[i].GetComponent<Text>().text = (i + DateTime.Now.Year).ToString();
                YearInput.Elements[i].name = "Year_" + (i + DateTime.Now.Year);
            }

            // The spin indexes are zero-based, so today's day and month are moved back by one.
            DayInput.GotoIndex(DateTime.Today.Day - 1);
            MonthInput.GotoIndex(DateTime.Today.Month - 1);
            base.Init();
        }

        void OnDateDefined()
        {
            // Day and month come from the indexes plus one; the year is read back from the
            // element's text.
            string d = (DayInput.Index + 1).ToString();
            string m = (MonthInput.Index + 1).ToString("D2");
            string y = YearInput.GetElement(YearInput.Index).GetComponent<Text>().text;

            DateTime dt;
            // Parsed with the invariant culture, so y/m/d is read the same on every device.
            if (DateTime.TryParse(y + "/" + m + "/" + d, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                // Only days before today are refused; today itself is accepted.
                if (dt < DateTime.Today)
                {
                    Core.notify.ShowWithNoOverlay(NotifyType.Error, string.Empty, Core.locale["tournament_date_invalid"],
                        2f);
                return;
                }
                else
                {
                    DateDefinedEvent.SafeInvoke(d, m, y);
                    return;
                }
            }

            Core.notify.ShowWithNoOverlay(NotifyType.Error, string.Empty, Core.locale["invalid_date"], 2f);
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            // The listener is taken off before it is added, so after several opens one click
            // still runs this handler once.
            DefineButton.onClick.RemoveListener(OnDateDefined);
            DefineButton.onClick.AddListener(OnDateDefined);
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
        }
    }
}
