/*
 * ASN.1 value that can be read as a string.
 */
#pragma warning disable

namespace Org.BouncyCastle.Asn1
{
	public interface IAsn1String
	{
		string GetString();
	}
}
