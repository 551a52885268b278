/*
 * Result collector giving its bytes either as an array or written into a buffer at an offset.
 */
#pragma warning disable

using Org.BouncyCastle.Crypto;

namespace Org.BouncyCastle.Crypto
{
	public interface IBlockResult
	{
		byte[] Collect();

		int Collect(byte[] destination, int offset);
	}
}
