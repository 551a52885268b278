/*
 * Fills one row of a past-tournament list from a TournamentVO: name, formatted first prize,
 * multi-line start date and winner.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class TournamentPastListItem : ListItem
    {
		public Text TournamentName;
        public Text Start;
        public Text Prize;
        public Text Winner;

        
        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);
            // data must be a TournamentVO; any other type makes vo null.
            TournamentVO vo = data as TournamentVO;

            TournamentName.text = vo.name;
            Prize.text = StringUtil.FormatCredits(vo.prizemoney1);
            Start.text = DateUtil.GetMultilineDate(vo.gameStart, true);
            Winner.text = vo.winner_name;

            // Names the GameObject after the tournament.
            gameObject.name = vo.name;
        }
        
    }
}
