/*
 * Converts between a JSON string and a list of objects, in both directions.
 */
#pragma warning disable

using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}
