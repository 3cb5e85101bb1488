/*
 * Builds the client side of an NTLM handshake. GetMessage1 turns ClientFlags into the opening
 * negotiate message, and GetMessage3 parses the server's challenge into the authenticate message.
 * GetMessage3 first overwrites Domain with the target name read from the challenge. It then
 * chooses NTLMv2 and LMv2 responses when the server's flags carry both NTLMv2 and
 * TargetInfoSupplied, falls back to LM and NTLM responses when only NTLM is set, and throws
 * otherwise. Username, Password and Workstation must be set before GetMessage3, because the
 * private helpers chain hashing, DES key expansion, HMAC-MD5 and blob building from them.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Rentara.Infrastructure
{
	/// <summary>
	/// Handle NTLM Authentication Negotiations
	/// </summary>
	public class NBNTLM
	{
		public NBNTLM()
		{
		}

		/// <summary>
		/// Default negotiate flags; GetMessage1 sends them unchanged, while GetMessage3 goes by the
		/// flags the server returns.
		/// </summary>
		private NBNTLMFlags m_clientFlags =
			NBNTLMFlags.Unicode |
			NBNTLMFlags.RequestTarget |
			NBNTLMFlags.NTLM |
			NBNTLMFlags.NTLMv2;
		/// <summary>
		/// Empty-string defaults keep ToUpper and Encoding.GetBytes in the response path from
		/// receiving null, as long as callers never assign null.
		/// </summary>
		private string m_username = "";
		private string m_domain = "";
		private string m_password = "";
		private string m_workstation = "";

		public NBNTLMFlags ClientFlags { get { return m_clientFlags; } set { m_clientFlags = value; } }
		public string Username { get { return m_username; } set { m_username = value; } }
		public string Domain { get { return m_domain; } set { m_domain = value; } }
		public string Password { get { return m_password; } set { m_password = value; } }
		public string Workstation { get { return m_workstation; } set { m_workstation = value; } }

		public byte[] GetMessage1()
		{
			// Sixteen bytes: an 8-byte signature, a 4-byte message type and 4 bytes of flags, with
			// no domain, workstation or version fields.
			byte[] message1 = new byte[16];
			int i = 0;
			// NTLMSSP
			message1[i++] = (byte)'N';
			message1[i++] = (byte)'T';
			message1[i++] = (byte)'L';
			message1[i++] = (byte)'M';
			message1[i++] = (byte)'S';
			message1[i++] = (byte)'S';
			message1[i++] = (byte)'P';
			message1[i++] = 0x00;

			// Type 1 Indicator
			message1[i++] = 0x01;
			message1[i++] = 0x00;
			message1[i++] = 0x00;
			message1[i++] = 0x00;

			// Flags
			int flags = (int)ClientFlags;
			message1[i++] = (byte)flags;
			message1[i++] = (byte)(flags >> 8);
			message1[i++] = (byte)(flags >> 16);
			message1[i++] = (byte)(flags >> 24);

			return message1;
		}

		/// <summary>
		/// Process a 'NTLM Challenge' and generate a challenge response payload
		/// </summary>
		/// <param name="message2">The challenge message received from the server</param>
		public byte[] GetMessage3(byte[] message2)
		{
			byte[] message3 = null;

			// Extract the elements from the message

			uint targetOffset, negotiationFlags;
			ushort targetLength16, targetSpaceAvailable;

			byte[] nonce = new byte[8];

			// Fixed positions in the challenge message: target name length at 12, its allocated
			// space at 14, its offset at 16, flags at 20 and the 8-byte nonce at 24. message2 must
			// hold at least 32 bytes, or BitConverter or Array.Copy throws.
			targetLength16 = BitConverter.ToUInt16(message2, 12);
			targetSpaceAvailable = BitConverter.ToUInt16(message2, 14);
			targetOffset = BitConverter.ToUInt32(message2, 16);
			negotiationFlags = BitConverter.ToUInt32(message2, 20);

			// Extract the Nonce (8 Bytes)
			Array.Copy(message2, 24, nonce, 0, 8);

			// Target Name (String method)
			bool unicode = (negotiationFlags & (uint)NBNTLMFlags.Unicode) == (uint)NBNTLMFlags.Unicode ? true : false;
			// The server's Unicode flag decides how the target name is decoded. Whatever Domain
			// held before is replaced, and the new value is re-encoded as UTF-16 for message 3.
			if (unicode)
				Domain = Encoding.Unicode.GetString(message2, (int)targetOffset, (int)targetLength16);
			else
				Domain = Encoding.ASCII.GetString(message2, (int)targetOffset, (int)targetLength16);

			// Client Challenge and generate a response

			byte[] clientChallenge = new byte[8];
			// Eight random bytes that only the LMv2 and NTLMv2 responses use; the plain NTLM
			// branch ignores them.
			using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
				rng.GetBytes(clientChallenge);

			// Determine which NTLM methods to use and calculate responses
			byte[] lmResponseData;
			byte[] ntResponseData;

			// Both NTLMv2 and TargetInfoSupplied must be present. NTLMv2 alone falls through to
			// the NTLM check.
			if (((negotiationFlags & (uint)NBNTLMFlags.NTLMv2) == (uint)NBNTLMFlags.NTLMv2) &&
				((negotiationFlags & (uint)NBNTLMFlags.TargetInfoSupplied) == (uint)NBNTLMFlags.TargetInfoSupplied))
			{
				// Get Target Information
				byte[] targetInformation = new byte[message2.Length - (long)(targetSpaceAvailable + targetOffset)];
				Array.Copy(message2, (long)(targetSpaceAvailable + targetOffset), targetInformation, 0, targetInformation.Length);

				// Build Responses
				lmResponseData = getLMv2Response(Domain, Username, Password, nonce, clientChallenge);
				ntResponseData = getNTLMv2Response(Domain, Username, Password, targetInformation, nonce, clientChallenge);
			}
			else if ((negotiationFlags & (uint)NBNTLMFlags.NTLM) == (uint)NBNTLMFlags.NTLM)
			{
				// Build Responses
				lmResponseData = getLMResponse(Password, nonce);
				// Both are 24-byte DES responses over the server nonce, keyed from the LM hash and
				// the NT hash respectively.
				ntResponseData = getNTLMResponse(Password, nonce);
			}
			else
				throw new Exception("Unsupported method flags: 0x" + negotiationFlags.ToString("x8"));

			// Prepare the authentication packet and compile it

			byte[] userData = System.Text.Encoding.Unicode.GetBytes(Username);
			byte[] workstationData = System.Text.Encoding.Unicode.GetBytes(Workstation);
			byte[] domainData = System.Text.Encoding.Unicode.GetBytes(Domain);

			// A 64-byte header, then payloads in the order domain, user, workstation, LM, NT.
			// Example: user "bob" (6 bytes), empty workstation, domain "DOM" (6), and two 24-byte
			// NTLM-branch responses give 64+6+0+6+24+24 = 124.
			int messageLength = 64 + userData.Length + workstationData.Length + domainData.Length + lmResponseData.Length + ntResponseData.Length;
			message3 = new byte[messageLength];

			int offset;

			// Header
			int i = 0;
			message3[i++] = (byte)'N';
			message3[i++] = (byte)'T';
			message3[i++] = (byte)'L';
			message3[i++] = (byte)'M';
			message3[i++] = (byte)'S';
			message3[i++] = (byte)'S';
			message3[i++] = (byte)'P';
			message3[i++] = 0x00;

			// Message Type 3
			message3[i++] = 0x03;
			message3[i++] = 0x00;
			message3[i++] = 0x00;
			message3[i++] = 0x00;

			// LM Response
			message3[i++] = (byte)lmResponseData.Length;
			message3[i++] = (byte)(lmResponseData.Length >> 8);
			message3[i++] = (byte)lmResponseData.Length;
			message3[i++] = (byte)(lmResponseData.Length >> 8);

			// With the example, the LM payload starts at 64+6+6+0 = 76.
			offset = 64 + domainData.Length + userData.Length + workstationData.Length;
			message3[i++] = (byte)(offset);
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);
			for (int j = 0; j < lmResponseData.Length; j++)
				message3[offset + j] = lmResponseData[j];

			// NTLM Response
			message3[i++] = (byte)ntResponseData.Length;
			message3[i++] = (byte)(ntResponseData.Length >> 8);
			message3[i++] = (byte)(ntResponseData.Length);
			message3[i++] = (byte)(ntResponseData.Length >> 8);

			// With the example, the NT payload starts at 76+24 = 100 and ends at 124, exactly
			// messageLength.
			offset = 64 + domainData.Length + userData.Length + workstationData.Length + lmResponseData.Length;
			message3[i++] = (byte)(offset);
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);

			for (int j = 0; j < ntResponseData.Length; j++)
				message3[offset + j] = ntResponseData[j];

			// Target Name (Domain)
			message3[i++] = (byte)domainData.Length;
			message3[i++] = (byte)(domainData.Length >> 8);
			message3[i++] = (byte)(domainData.Length);
			message3[i++] = (byte)(domainData.Length >> 8);

			// Domain comes first in the payload area, immediately after the 64-byte header.
			offset = 64;
			message3[i++] = (byte)(offset);
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);
			for (int j = 0; j < domainData.Length; j++)
				message3[offset + j] = domainData[j];

			// Account Name (User)
			message3[i++] = (byte)userData.Length;
			message3[i++] = (byte)(userData.Length >> 8);
			message3[i++] = (byte)(userData.Length);
			message3[i++] = (byte)(userData.Length >> 8);

			offset = 64 + domainData.Length;
			message3[i++] = (byte)(offset);
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);
			for (int j = 0; j < userData.Length; j++)
				message3[offset + j] = userData[j];

			// Workstation Name
			message3[i++] = (byte)workstationData.Length;
			message3[i++] = (byte)(workstationData.Length >> 8);
			message3[i++] = (byte)(workstationData.Length);
			message3[i++] = (byte)(workstationData.Length >> 8);

			offset = 64 + domainData.Length + userData.Length;
			message3[i++] = (byte)(offset);
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);
			for (int j = 0; j < workstationData.Length; j++)
				message3[offset + j] = workstationData[j];

			// Session Key (NULL)
			message3[i++] = 0x00;
			message3[i++] = 0x00;
			message3[i++] = 0x00;
			message3[i++] = 0x00;

			// Message Length (force)
			offset = message3.Length;
			message3[i++] = (byte)offset;
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);

			// Flags supported
			offset = (int)(NBNTLMFlags.Unicode | NBNTLMFlags.NTLMv2);
			message3[i++] = (byte)offset;
			message3[i++] = (byte)(offset >> 8);
			message3[i++] = (byte)(offset >> 16);
			message3[i++] = (byte)(offset >> 24);

			return message3;
		}

		#region LMHost Enc

		private byte[] getLMResponse(string password, byte[] challenge)
		{
			byte[] hash = lmHash(password);
			return lmResponse(hash, challenge);
		}

		private byte[] getLMv2Response(string target, string user, string password, byte[] challenge, byte[] clientChallenge)
		{
			byte[] hash = ntlmv2Hash(target, user, password);
			byte[] response = lmv2Response(hash, clientChallenge, challenge);
			return response;
		}

		/// <summary>
		/// Uppercases the password, ASCII-encodes it (non-ASCII characters become '?'), then
		/// truncates or zero-pads it to 14 bytes. For "abc" that is 41 42 43 followed by eleven
		/// zeros. Each 7-byte half becomes a DES key that encrypts the same fixed 8-byte text, and
		/// the two outputs are joined into 16 bytes.
		/// </summary>
		private static byte[] lmHash(string password)
		{
			byte[] oemPassword = Encoding.ASCII.GetBytes(password.ToUpper());
			int length = Math.Min(oemPassword.Length, 14);
			byte[] keyBytes = new byte[14];
			Array.Copy(oemPassword, 0, keyBytes, 0, length);

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Mode = CipherMode.ECB;
			des.Padding = PaddingMode.None;

			byte[] magic = Encoding.ASCII.GetBytes("KGS!@#$%");

			des.Key = createDESKey(keyBytes, 0);
			byte[] lowHash = des.CreateEncryptor().TransformFinalBlock(magic, 0, magic.Length);

			des.Key = createDESKey(keyBytes, 7);
			byte[] highHash = des.CreateEncryptor().TransformFinalBlock(magic, 0, magic.Length);

			byte[] result = new byte[16];
			Array.Copy(lowHash, 0, result, 0, 8);
			Array.Copy(highHash, 0, result, 8, 8);

			return result;
		}

		/// <summary>
		/// Creates a DES encryption key
		/// </summary>
		private static byte[] createDESKey(byte[] bytes, int offset)
		{
			// Spreads 56 key bits across 8 bytes, 7 bits per byte in the upper positions, leaving
			// bit 0 for parity. Example: rv[0]=0xFF, rv[1]=0x00 gives newKey[0]=0xFF and
			// newKey[1]=(byte)(0xFF<<7)=0x80.
			byte[] rv = new byte[7];

			Array.Copy(bytes, offset, rv, 0, 7);
			byte[] newKey = new byte[8];
			newKey[0] = rv[0];
			newKey[1] = (byte)((rv[0] << 7) | (uint)(rv[1] & 0xff) >> 1);
			newKey[2] = (byte)((rv[1] << 6) | (uint)(rv[2] & 0xff) >> 2);
			newKey[3] = (byte)((rv[2] << 5) | (uint)(rv[3] & 0xff) >> 3);
			newKey[4] = (byte)((rv[3] << 4) | (uint)(rv[4] & 0xff) >> 4);
			newKey[5] = (byte)((rv[4] << 3) | (uint)(rv[5] & 0xff) >> 5);
			newKey[6] = (byte)((rv[5] << 2) | (uint)(rv[6] & 0xff) >> 6);
			newKey[7] = (byte)(rv[6] << 1);

			oddParity(newKey);
			return newKey;
		}

		/// <summary>
		/// Applies odd parity to the specified bytes
		/// </summary>
		private static void oddParity(byte[] bytes)
		{
			// Counts the set bits among bits 7 to 1 through the XOR chain. If the count is even,
			// bit 0 is set; otherwise it is cleared. So 0x06 becomes 0x07, and 0xFE stays 0xFE.
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				bool needsParity = (((b >> 7) ^ (b >> 6) ^ (b >> 5) ^
									 (b >> 4) ^ (b >> 3) ^ (b >> 2) ^
									 (b >> 1)) & 0x01) == 0;
				if (needsParity)
				{
					bytes[i] |= (byte)0x01;
				}
				else
				{
					bytes[i] &= unchecked((byte)0xfe);
				}
			}
		}

		#endregion

		#region NTHost Enc

		/// <summary>
		/// Zero-pads the 16-byte hash to 21 bytes, so the third key at offset 14 is built from hash
		/// bytes 14 and 15 plus five zeros. Each of the three keys encrypts the 8-byte challenge,
		/// giving 24 bytes. The NTLM path reuses this with the NT hash.
		/// </summary>
		private byte[] lmResponse(byte[] hash, byte[] challenge)
		{
			byte[] keyBytes = new byte[21];
			Array.Copy(hash, 0, keyBytes, 0, 16);

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Mode = CipherMode.ECB;
			des.Padding = PaddingMode.None;

			des.Key = createDESKey(keyBytes, 0);
			byte[] lr1 = des.CreateEncryptor().TransformFinalBlock(challenge, 0, challenge.Length);

			des.Key = createDESKey(keyBytes, 7);
			byte[] lr2 = des.CreateEncryptor().TransformFinalBlock(challenge, 0, challenge.Length);

			des.Key = createDESKey(keyBytes, 14);
			byte[] lr3 = des.CreateEncryptor().TransformFinalBlock(challenge, 0, challenge.Length);

			byte[] lmResponse = new byte[24];
			Array.Copy(lr1, 0, lmResponse, 0, 8);
			Array.Copy(lr2, 0, lmResponse, 8, 8);
			Array.Copy(lr3, 0, lmResponse, 16, 8);

			return lmResponse;
		}

		/// <summary>
		/// HMAC-MD5 over challenge followed by clientData, keyed by the hash, with clientData
		/// appended to the result. Output length is 16 + clientData.Length: 24 for LMv2, or 16 plus
		/// the blob length for NTLMv2.
		/// </summary>
		private byte[] lmv2Response(byte[] hash, byte[] clientData, byte[] challenge)
		{
			byte[] data = new byte[challenge.Length + clientData.Length];
			Array.Copy(challenge, 0, data, 0, challenge.Length);
			Array.Copy(clientData, 0, data, challenge.Length, clientData.Length);
			byte[] mac = hmacMD5(data, hash);
			byte[] ret = new byte[mac.Length + clientData.Length];
			Array.Copy(mac, 0, ret, 0, mac.Length);
			Array.Copy(clientData, 0, ret, mac.Length, clientData.Length);
			return ret;
		}

		private byte[] getNTLMResponse(string password, byte[] challenge)
		{
			byte[] hash = ntlmHash(password);
			return lmResponse(hash, challenge);
		}

		private byte[] getNTLMv2Response(string domain, string user, string password, byte[] targetInfo,
			byte[] challenge, byte[] clientChallenge)
		{
			byte[] hash = ntlmv2Hash(domain, user, password);
			byte[] blob = createBlob(targetInfo, clientChallenge);

			return lmv2Response(hash, blob, challenge);
		}

		/// <summary>
		/// Hashes the UTF-16 password bytes; lmResponse copies 16 bytes from this result, so it
		/// must be at least that long.
		/// </summary>
		private byte[] ntlmHash(string password)
		{
			byte[] unicodePassword = Encoding.Unicode.GetBytes(password);

			MD4 md4 = new MD4();
			return md4.GetByteHashFromBytes(unicodePassword);
		}

		/// <summary>
		/// Only the user name is uppercased. User "bob" with Domain "Dom" gives "BOBDom", which is
		/// UTF-16 encoded and HMAC'd with the NT hash as key.
		/// </summary>
		private byte[] ntlmv2Hash(string target, string user, string password)
		{
			byte[] ntlmHash = this.ntlmHash(password);

			string identity = user.ToUpper() + target;
			return hmacMD5(Encoding.Unicode.GetBytes(identity), ntlmHash);
		}

		/// <summary>
		/// Layout: 4-byte signature, 4 reserved, 8-byte timestamp, 8-byte client challenge, 4
		/// zeros, target info, 4 zeros. Its length is 32 plus the target info length.
		/// </summary>
		private static byte[] createBlob(byte[] targetInformation, byte[] clientChallenge)
		{
			byte[] blobSignature = new byte[4] { (byte)0x01, (byte)0x01, (byte)0x00, (byte)0x00 };
			byte[] reserved = new byte[4] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00 };
			byte[] unknown1 = new byte[4] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00 };
			byte[] unknown2 = new byte[4] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00 };


			// Ticks / 10000 gives milliseconds since 1970. The constant is added and the sum
			// multiplied by 10000 to get 100-nanosecond units, dropping any sub-millisecond part.
			// BitConverter writes the result in host byte order.
			DateTime c1 = DateTime.UtcNow;
			DateTime c2 = new DateTime(1970, 1, 1, 0, 0, 0);
			long milliSince = (long)(c1 - c2).Ticks / 10000;
			milliSince += 11644473600000;
			milliSince *= 10000;
			byte[] timestamp = BitConverter.GetBytes(milliSince);

			byte[] blob = new byte[blobSignature.Length + reserved.Length + timestamp.Length
				+ clientChallenge.Length + unknown1.Length + targetInformation.Length + unknown2.Length];

			int offset = 0;

			Array.Copy(blobSignature, 0, blob, offset, blobSignature.Length);
			offset += blobSignature.Length;
			Array.Copy(reserved, 0, blob, offset, reserved.Length);
			offset += reserved.Length;
			Array.Copy(timestamp, 0, blob, offset, timestamp.Length);
			offset += timestamp.Length;
			Array.Copy(clientChallenge, 0, blob, offset, clientChallenge.Length);
			offset += clientChallenge.Length;
			Array.Copy(unknown1, 0, blob, offset, unknown1.Length);
			offset += unknown1.Length;
			Array.Copy(targetInformation, 0, blob, offset, targetInformation.Length);
			offset += targetInformation.Length;
			Array.Copy(unknown2, 0, blob, offset, unknown2.Length);

			return blob;
		}

		#endregion

		/// <summary>
		/// Computes HMAC-MD5 by hand. The key is XORed into 64-byte pads of 0x36 and 0x5c, the
		/// inner MD5 covers ipad followed by data, and the outer MD5 covers opad followed by that
		/// digest. Keys longer than 64 bytes would index past the pads; callers here pass MD5 or
		/// MD4 results.
		/// </summary>
		private static byte[] hmacMD5(byte[] data, byte[] key)
		{
			byte[] ipad = new byte[64];
			byte[] opad = new byte[64];

			for (int i = 0; i < 64; i++)
			{
				ipad[i] = 0x36;
				opad[i] = 0x5c;
			}

			// Only the first key.Length pad bytes change, which matches XORing with a key
			// zero-padded to 64 bytes.
			for (int i = key.Length - 1; i >= 0; i--)
			{
				ipad[i] = (byte)(ipad[i] ^ key[i]);
				opad[i] = (byte)(opad[i] ^ key[i]);
			}

			byte[] temp = new byte[data.Length + 64];
			Array.Copy(ipad, 0, temp, 0, 64);
			Array.Copy(data, 0, temp, 64, data.Length);

			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			data = md5.ComputeHash(temp);

			temp = new byte[data.Length + 64];
			Array.Copy(opad, 0, temp, 0, 64);
			Array.Copy(data, 0, temp, 64, data.Length);

			md5 = new MD5CryptoServiceProvider();
			return md5.ComputeHash(temp);
		}
	}
}
