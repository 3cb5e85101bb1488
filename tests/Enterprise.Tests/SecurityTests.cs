/*
 * Tests NTLM message handling and licence objects. The NTLM tests build a type 1 message and reply
 * to a hand-built type 2 challenge, then search the type 3 reply for known response bytes. They
 * call the private v2 hash and LMv2 methods by reflection against published values and check that
 * an empty challenge is refused. The licence test checks how the constructor's values give type,
 * level, application and expiry.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Rentara.Domain;
using Rentara.Infrastructure;
using Xunit;

namespace Enterprise.Tests
{
    public class NtlmTests
    {
        /// <summary>
        /// Turns each pair of hex digits into one byte; an odd final digit is dropped.
        /// </summary>
        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// Sliding search for part inside data at every offset; an empty part matches at offset 0.
        /// </summary>
        private static bool Contains(byte[] data, byte[] part)
        {
            for (int i = 0; i + part.Length <= data.Length; i++)
                if (data.Skip(i).Take(part.Length).SequenceEqual(part)) return true;
            return false;
        }

        [Fact]
        public void Type1AndType3Messages()
        {
            NBNTLM ntlm = new NBNTLM { Username = "user", Password = "SecREt01", Workstation = "WS" };
            // The type 1 message starts with the 8-byte signature, then the message type at byte 8
            // and the client flags at byte 12.
            byte[] m1 = ntlm.GetMessage1();
            Assert.Equal("NTLMSSP\0", Encoding.ASCII.GetString(m1, 0, 8));
            Assert.Equal(1, BitConverter.ToInt32(m1, 8));
            Assert.Equal((uint)ntlm.ClientFlags, BitConverter.ToUInt32(m1, 12));

            // A type 2 challenge (NTLM, Unicode, target "DOMAIN", challenge 0123456789abcdef).
            byte[] target = Encoding.Unicode.GetBytes("DOMAIN");
            // The challenge is a 32-byte header followed by the target name. It holds the type at
            // 8, the target's length and maximum length at 12 and 14, its offset 32 at 16, the
            // flags at 20 and the 8-byte server challenge at 24.
            byte[] m2 = new byte[32 + target.Length];
            Encoding.ASCII.GetBytes("NTLMSSP\0").CopyTo(m2, 0);
            BitConverter.GetBytes(2).CopyTo(m2, 8);
            BitConverter.GetBytes((ushort)target.Length).CopyTo(m2, 12);
            BitConverter.GetBytes((ushort)target.Length).CopyTo(m2, 14);
            BitConverter.GetBytes(32).CopyTo(m2, 16);
            BitConverter.GetBytes((uint)(NBNTLMFlags.Unicode | NBNTLMFlags.NTLM)).CopyTo(m2, 20);
            Hex("0123456789abcdef").CopyTo(m2, 24);
            target.CopyTo(m2, 32);

            byte[] m3 = ntlm.GetMessage3(m2);
            Assert.Equal(3, BitConverter.ToInt32(m3, 8));
            // The domain is taken from the challenge's target name.
            Assert.Equal("DOMAIN", ntlm.Domain);
            // The published NTLM (MD4 + DES) and LM responses for password SecREt01 and this challenge.
            Assert.True(Contains(m3, Hex("25a98c1c31e81847466b29b2df4680f39958fb8c213a9cc6")));
            Assert.True(Contains(m3, Hex("c337cd5cbd44fc9782a667af6d427c6de67c20c2d3e77c56")));
            // The user name is in UTF-16 because the challenge set the Unicode flag.
            Assert.True(Contains(m3, Encoding.Unicode.GetBytes("user")));
        }

        [Fact]
        public void Ntlmv2HashAndLmv2ResponseAreThePublishedOnes()
        {
            // [MS-NLMP] 4.2.4: user "User", domain "Domain", password "Password".
            NBNTLM ntlm = new NBNTLM();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The arguments go in the order domain, user, password.
            object hash = typeof(NBNTLM).GetMethod("ntlmv2Hash", flags).Invoke(ntlm, new object[] { "Domain", "User", "Password" });
            Assert.Equal(Hex("0c868a403bfd7a93a3001ef22ef02e3f"), hash);
            // The LMv2 response is a 16-byte HMAC followed by the client challenge, which is why
            // the expected value ends with the eight bytes passed in.
            object lmv2 = typeof(NBNTLM).GetMethod("getLMv2Response", flags).Invoke(ntlm,
                new object[] { "Domain", "User", "Password", Hex("0123456789abcdef"), Hex("aaaaaaaaaaaaaaaa") });
            Assert.Equal(Hex("86c35097ac9cec102554764a57cccc19aaaaaaaaaaaaaaaa"), lmv2);
        }

        [Fact]
        public void UnsupportedChallengeIsRefused()
        {
            byte[] m2 = new byte[32];
            // An all-zero message has no signature and type 0. Assert.Throws needs exactly
            // Exception, not a derived type.
            Assert.Throws<Exception>(() => new NBNTLM { Username = "u", Password = "p", Workstation = "w" }.GetMessage3(m2));
        }
    }

    public class LicenseTests
    {
        [Fact]
        public void TypesLevelsAndExpiry()
        {
            // The application name is cut to two characters ("Re"), and a registration three years
            // old is still valid.
            NBLicense registered = new NBLicense("Rentara", DateTime.Now.AddYears(-3), 2, 1, 0x34, 0);
            Assert.True(registered.IsValid);
            Assert.False(registered.Expired);
            Assert.Equal("Re", registered.Application);
            Assert.Equal(NBLicenseType.Registered, registered.Type);
            Assert.Equal(NBLicenseLevel.Enterprise, registered.Level);

            NBLicense demo = new NBLicense("X", DateTime.Now.AddDays(-3), 1, 0, 0x10, 0);
            Assert.True(demo.IsValid);
            // A one-character name is padded with "-" to two.
            Assert.Equal("X-", demo.Application);
            Assert.Equal(NBLicenseType.Demo5Days, demo.Type);

            NBLicense expired = new NBLicense("NB", DateTime.Now.AddDays(-31), 1, 0, 0x01, 0);
            // A registration 31 days old has expired, and an expired licence is not valid.
            Assert.True(expired.Expired);
            Assert.False(expired.IsValid);

            Assert.False(new NBLicense("NB", DateTime.Now, 1, 0, 0x07, 0).IsValid);
            Assert.False(new NBLicense("NB", DateTime.Now, 1, 0, 0x94, 0).IsValid);
            // A licence made with the default constructor is not valid.
            Assert.False(new NBLicense().IsValid);
            // This compares equal although the fifth argument differs, so that argument does not
            // take part in this comparison.
            Assert.Equal(0, registered.CompareTo(new NBLicense("Re", registered.RegDate, 2, 1, 0x24, 0)));
            Assert.NotEqual(0, registered.CompareTo(demo));
        }
    }
}
