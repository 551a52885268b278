/*
 * ASN.1 octet string parser that gives its content as a Stream.
 */
#pragma warning disable
using System.IO;

namespace Org.BouncyCastle.Asn1
{
	public interface Asn1OctetStringParser
		: IAsn1Convertible
	{
		Stream GetOctetStream();
	}
}
