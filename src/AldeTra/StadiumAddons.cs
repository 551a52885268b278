/*
 * Stadium add-on with a seat count and a price, formatted for display.
 */
namespace AldeTra {
    using System;

    [Serializable]
    public class StadiumAddons {
        public int id;
        public int seats;
        public int price;

        public StadiumAddons() {}

        public string GetSeats() {
            // Only a positive count gets a plus sign, as in "+500" followed by the localized word.
            return string.Concat(seats > 0 ? "+" : string.Empty, seats, " ", Core.locale["seats"]);
        }

        public string GetCost() {
            return price.FormatCredits();
        }
    }
}
