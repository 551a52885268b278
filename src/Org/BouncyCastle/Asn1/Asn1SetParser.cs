/*
 * ASN.1 set parser that reads its elements through ReadObject.
 */
#pragma warning disable

namespace Org.BouncyCastle.Asn1
{
	public interface Asn1SetParser
		: IAsn1Convertible
	{
		IAsn1Convertible ReadObject();
	}
}
