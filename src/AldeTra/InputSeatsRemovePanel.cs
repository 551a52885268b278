/*
 * A seat-count picker built from a thousands list (0 to 50) and a hundreds list (000 to 900). Each
 * frame the chosen count times the stored seat cost is written into the cost text. The remove
 * button raises RemoveSeatsEvent with that count. Show with three numbers stores credits, seats
 * and cost, then runs the plain Show that attaches the listener.
 */
namespace AldeTra
{
    using System.Text;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class InputSeatsRemovePanel : PanelView
    {
        public Button removeButton;
        public SpinInput thousandsInput;
        public SpinInput hundredsInput;
        public Text costText;

        public Action<int> RemoveSeatsEvent;

        private int playerCredits;
        private int playerSeats;
        private int seatCost;

        /// <summary>
        /// Recomputes the cost text every frame, so it follows the spin lists without a change
        /// event.
        /// </summary>
        void Update()
        {
            UIUpdateCost();
        }

        protected override void Init()
        {
            base.Init();
            // 51 entries, index i showing i, so the thousands part runs from 0 to 50.
            thousandsInput.CreateList(51);
            for (int i = 0; i < thousandsInput.Elements.Count; i++)
            {
                thousandsInput.Elements[i].GetComponent<Text>().text = i.ToString("D0");
                thousandsInput.Elements[i].name = "Thousand_" + i;
            }

            hundredsInput.CreateList(10);
            for (int i = 0; i < hundredsInput.Elements.Count; i++)
            {
                // D3 pads each step to three digits, 000 through 900, which GetSeats relies on
                // when it joins the texts.
                hundredsInput.Elements[i].GetComponent<Text>().text = (i * 100).ToString("D3");
                hundredsInput.Elements[i].name = "Hundred_" + (i * 100).ToString();
            }
        }

        /// <summary>
        /// Joins the thousands index and the three-digit hundreds text as strings, then parses:
        /// index 12 with 300 gives 12300, and index 0 with 000 gives 0.
        /// </summary>
        int GetSeats()
        {
            string thousands = thousandsInput.Index.ToString("D0");
            string hundreds = hundredsInput.GetElement(hundredsInput.Index).GetComponent<Text>().text;
            return int.Parse(thousands + hundreds);
        }

        void OnSeatsDefined()
        {
            RemoveSeatsEvent.SafeInvoke(GetSeats());
        }

        public void Show(int credits, int seats, int cost)
        {
            playerCredits = credits;
            playerSeats = seats;
            seatCost = cost;
            Show();
        }

        public override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
            // Removed first so a panel shown again holds one listener.
            removeButton.onClick.RemoveListener(OnSeatsDefined);
            removeButton.onClick.AddListener(OnSeatsDefined);
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Cost is seats times seatCost, e.g. 1200 seats at 2 gives 2400. The text is the
        /// total_cost translation, a space, the number and the cr translation with no space before
        /// it.
        /// </summary>
        public void UIUpdateCost()
        {
            string cost = (GetSeats() * seatCost).ToString();

            StringBuilder costMessage = new StringBuilder();
            costMessage.Append(MultiLangText.Translate("total_cost")).Append(" ").Append(cost)
                .Append(MultiLangText.Translate("cr"));
            costText.text = costMessage.ToString();
        }
    }
}
