/*
 * ASN.1 sequence parser that reads its elements through ReadObject.
 */
#pragma warning disable

namespace Org.BouncyCastle.Asn1
{
	public interface Asn1SequenceParser
		: IAsn1Convertible
	{
		IAsn1Convertible ReadObject();
	}
}
