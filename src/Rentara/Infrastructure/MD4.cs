using Org.BouncyCastle.Crypto.Digests;

namespace Rentara.Infrastructure
{
	/// <summary>
	/// MD4 hash (RFC 1320) for the NTLM password hash; the digest is BouncyCastle's.
	/// </summary>
	public class MD4
	{
		/// <summary>
		/// Hashes the whole buffer in one pass and returns the 16-byte MD4 digest. A null buffer
		/// throws on data.Length.
		/// </summary>
		public byte[] GetByteHashFromBytes(byte[] data)
		{
			MD4Digest digest = new MD4Digest();
			digest.BlockUpdate(data, 0, data.Length);
			byte[] hash = new byte[digest.GetDigestSize()];
			digest.DoFinal(hash, 0);
			return hash;
		}
	}
}
