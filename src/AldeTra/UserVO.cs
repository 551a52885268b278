/*
 * Defines two serializable records for a match participant. KeeperVO holds id, level, name and
 * type, and GamePlayerVO holds profile, score, equipment, addon ids and its keeper.
 */
namespace AldeTra {
	using System;
    using UnityEngine;

    [Serializable]
    public class KeeperVO {
		
		public int id;
		public int level;
        public string name;
		public int type;

        public KeeperVO() { }

        public override string ToString()
        {
            return "{id:" + id + ", level:" + level + ", name:" + name + ", type:" + type + "}";
        }
    }

    [Serializable]
    public class GamePlayerVO
    {
		public int id;
		public int logo;
		public int points;
        public int id_equipment;
        public string name;
        public string club_name;
        public int lastVictories;
        public int[] id_addons;
        public int associates;
        public KeeperVO keeper;
        public int id_boots;

        public GamePlayerVO() { }

        public override string ToString()
        {
            // Calls keeper.ToString(), so keeper must be set. The id_addons array is left out of
            // the text.
            return "{id:" + id + ", logo:" + logo + ", points:" + points + ", id_equiment:" + id_equipment + ", name:" + name + ", clube_name:" + club_name + ", lastVictories:" + lastVictories + ", associates: " + associates + ", keeper:" + keeper.ToString() + ", id_boots:" + id_boots + "}";
        }
    }
}
