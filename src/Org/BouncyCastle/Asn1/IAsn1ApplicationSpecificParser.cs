/*
 * Application-specific ASN.1 parser that reads contained objects through ReadObject.
 */
#pragma warning disable

namespace Org.BouncyCastle.Asn1
{
	public interface IAsn1ApplicationSpecificParser
		: IAsn1Convertible
	{
		IAsn1Convertible ReadObject();
	}
}
