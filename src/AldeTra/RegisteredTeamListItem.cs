/*
 * Fills one list row for a club registered in a tournament with its name, division id and ranking.
 * It also renames the row's game object to the club name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class RegisteredTeamListItem : ListItem
    {
        public Text TeamName;
        public Text Division;
        public Text Position;

        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);

            UsersInTournamentVO item = data as UsersInTournamentVO;
            TeamName.text = item.club_name;
            Division.text = item.id_division.ToString();
            Position.text = item.ranking.ToString();
            gameObject.name = item.club_name;
        }

    }
}
