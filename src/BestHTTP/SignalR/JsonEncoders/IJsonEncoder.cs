#pragma warning disable
using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Interface for all JSon encoders.
    /// </summary>
    public interface IJsonEncoder
    {
        string Encode(object obj);

        /// <summary>
        /// Decodes into a string-keyed dictionary whose values stay untyped objects.
        /// </summary>
        IDictionary<string, object> DecodeMessage(string json); 
    }
}
