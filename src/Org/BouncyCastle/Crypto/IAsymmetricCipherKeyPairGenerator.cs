/*
 * Key pair generator: call Init with the generation parameters before calling GenerateKeyPair.
 */
#pragma warning disable
using Org.BouncyCastle.Crypto;

namespace Org.BouncyCastle.Crypto
{
	public interface IAsymmetricCipherKeyPairGenerator
    {
		void Init(KeyGenerationParameters parameters);
		AsymmetricCipherKeyPair GenerateKeyPair();
	}
}
