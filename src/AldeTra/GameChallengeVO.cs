/*
 * Serializable record of a challenge's id, type and room strings.
 */
namespace AldeTra {
    
    using System;

    [Serializable]
    public class GameChallengeVO {

        public string id;
        public string type;
        public string room;

        public GameChallengeVO() { }
    }
}
