/*
 * Refers to a message by its string id, with an integer read value.
 */
namespace AldeTra
{
    public class MessageReadVO
    {
        public string id_message;
        public int read;
    }
}
