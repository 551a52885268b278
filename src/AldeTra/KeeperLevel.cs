using UnityEngine;
using System;
using AldeTra;

namespace AldeTra {
    [Serializable]
    public class KeeperLevel {

        public KeeperLevel() {}

        public int id;
        public int level;
        /// <summary>
        /// Wins needed to reach this keeper level.
        /// </summary>
        public int wins_required;

    }
}
