/*
 * Serializable snapshot of one match: who kicks first, keeper and tour ids, opponent, stadium,
 * both scores and end data.
 */
namespace AldeTra {

	using System;

    [Serializable]
    public class GameModel {

        public int id_first;
		public int id_keeper;
		public int id_tour;
		public TourSimpleVO tour;
		public string type;
		public GamePlayerVO opponent;
		public StadiumVO stadium;
		public int score1;
		public int score2;

		public GameEndData gameEndData;

        public GameModel() { }

		/// <summary>
		/// True unless id_first equals the opponent's id, so opponent must be set.
		/// </summary>
		public bool first {
			get {
				return !(id_first == opponent.id);
			}
		}

		public override string ToString()
		{
			// Calls ToString on tour, opponent and stadium, so each of them must be non-null.
			return "{ id_first: " + id_first + ", id_keeper: " + id_keeper + ", id_tour: " + id_tour + ", type: " + type + ", score1: " + score1 + ", score2: " + score2 + ", tour: " + tour.ToString() + ", opponent:" + opponent.ToString() + "stadium" + stadium.ToString() +  "}";
		}
	}
}
