/*
 * Chat message body: the text plus the tour id it belongs to.
 */
using System;

namespace AldeTra {
    [Serializable]
    public class ChatVO {
        public string chat;
        public int id_tour;


    }
}
