/*
 * Key agreement: Init with the parameters first, then compute a BigInteger from a public key;
 * GetFieldSize reports the field size.
 */
#pragma warning disable

using Org.BouncyCastle.Math;


namespace Org.BouncyCastle.Crypto
{
	public interface IBasicAgreement
	{
		void Init(ICipherParameters parameters);

		int GetFieldSize();

		BigInteger CalculateAgreement(ICipherParameters pubKey);
	}
}
