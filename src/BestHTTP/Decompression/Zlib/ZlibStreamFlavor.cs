#pragma warning disable

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// A enum to specify the possible flavors of Zlib stream.   Over time there have
    /// been multiple different encodings used for the bytes that go into and come
    /// out of the zlib stream.  
    /// </summary>
    /// <remarks>
    /// Typically, you wont need to worry about what type of stream you are writing
    /// or reading; just use the default (ZLIB) when using the Zlib classes. Sometimes
    /// you may want to read or write strictly conformant DEFLATE data - in which 
    /// case you should use the DEFLATE type.
    ///
    /// Check out the <see href="http://www.isi.edu/in-notes/rfc1950.txt">RFC 1950
    /// - ZLIB Compressed Data Format Specification version 3.3</see> and <see
    /// href="http://www.isi.edu/in-notes/rfc1951.txt">RFC 1951 - DEFLATE
    /// Compressed Data Format Specification version 1.3.</see>
    /// </remarks>
    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// None of these is zero, so an uninitialised field holds no named flavor. GZIP's 1952
        /// continues the numbering used for the two formats described above.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
