/*
 * Tagged ASN.1 parser exposing its tag number and a parser for its content, chosen by tag and by
 * explicit or implicit tagging.
 */
#pragma warning disable
using Org.BouncyCastle.Asn1;

namespace Org.BouncyCastle.Asn1
{
	public interface Asn1TaggedObjectParser
		: IAsn1Convertible
	{
		int TagNo { get; }

		IAsn1Convertible GetObjectParser(int tag, bool isExplicit);
    }
}
