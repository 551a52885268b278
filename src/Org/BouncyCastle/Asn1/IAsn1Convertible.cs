/*
 * Anything that can produce an Asn1Object; every ASN.1 parser interface in this document extends
 * it.
 */
#pragma warning disable

namespace Org.BouncyCastle.Asn1
{
	public interface IAsn1Convertible
	{
		Asn1Object ToAsn1Object();
	}
}
