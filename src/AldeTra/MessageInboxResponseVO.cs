/*
 * Inbox response: a status code plus an array of messages.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class MessageInboxResponseVO
    {
		public int code;
		public MessageVO[] data;
	}
	
}
