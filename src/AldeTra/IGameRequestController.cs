/*
 * Callbacks a class implements to follow a game request through rejection, no match found,
 * cancellation, starting and start. Most receive the message model and the user involved.
 */
#pragma warning disable

namespace AldeTra
{
    public interface IGameRequestController
    {
        void OnGameRequest(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user);

        void OnGameRequestRejected(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user);

        void OnGameRequestNoOne(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user);

        void OnGameRequestCancelled(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user);

        /// <summary>
        /// OnGameStart is overloaded; this form takes no arguments, while the next one also takes a
        /// message text.
        /// </summary>
        void OnGameStart();

        void OnGameStart(string message, MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user);

        void OnGameStarting(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user);
    }
}
