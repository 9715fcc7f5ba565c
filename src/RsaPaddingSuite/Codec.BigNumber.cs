using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		/// <summary>
		/// The digest of a PKCS#1 v1.5 signature. The value of Md2, Md4 and Md5 is the byte that
		/// PadForSignature writes into their DigestInfo.
		/// </summary>
		internal enum DigestAlgorithm
		{
			None,
			Md2 = 2,
			Md4 = 4,
			Md5 = 5,
			Sha1
		}

		/// <summary>
		/// An unsigned integer for PaddedRsaKey, read from and written to big-endian bytes.
		/// </summary>
		internal sealed class BigNumber
		{
			private BigInteger value;

			[MethodImpl(MethodImplOptions.NoInlining)]
			private BigNumber(BigInteger value)
			{
				this.value = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BigNumber(byte[] bytes)
			{
				// BigInteger reads little-endian two's complement, so the bytes are reversed and
				// a zero byte is added to keep the number unsigned.
				byte[] little = new byte[bytes.Length + 1];
				for (int i = 0; i < bytes.Length; i++)
				{
					little[i] = bytes[bytes.Length - 1 - i];
				}
				value = new BigInteger(little);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] GetBytes()
			{
				// Big-endian with no leading zero bytes; zero gives one zero byte.
				byte[] little = value.ToByteArray();
				int length = little.Length;
				while (length > 1 && little[length - 1] == 0)
				{
					length--;
				}
				byte[] result = new byte[length];
				for (int i = 0; i < length; i++)
				{
					result[i] = little[length - 1 - i];
				}
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
			{
				return new BigNumber(BigInteger.ModPow(value, exponent.value, modulus.value));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BigNumber Gcd(BigNumber other)
			{
				return new BigNumber(BigInteger.GreatestCommonDivisor(value, other.value));
			}

			public static BigNumber operator *(BigNumber a, BigNumber b)
			{
				return new BigNumber(a.value * b.value);
			}

			public static BigNumber operator -(BigNumber a, BigNumber b)
			{
				return new BigNumber(a.value - b.value);
			}

			public static bool operator >=(BigNumber a, BigNumber b)
			{
				return a.value >= b.value;
			}

			public static bool operator <=(BigNumber a, BigNumber b)
			{
				return a.value <= b.value;
			}

			public static bool operator ==(BigNumber a, BigNumber b)
			{
				if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
				{
					return object.ReferenceEquals(a, b);
				}
				return a.value == b.value;
			}

			public static bool operator !=(BigNumber a, BigNumber b)
			{
				return !(a == b);
			}

			public static bool operator ==(BigNumber a, uint b)
			{
				return !object.ReferenceEquals(a, null) && a.value == b;
			}

			public static bool operator !=(BigNumber a, uint b)
			{
				return !(a == b);
			}

			public static explicit operator BigNumber(int value)
			{
				return new BigNumber(new BigInteger(value));
			}

			public static explicit operator BigNumber(uint value)
			{
				return new BigNumber(new BigInteger(value));
			}

			public override bool Equals(object obj)
			{
				return this == (obj as BigNumber);
			}

			public override int GetHashCode()
			{
				return value.GetHashCode();
			}
		}

		internal partial class PaddedRsaKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			static PaddedRsaKey()
			{
				// DigestInfo of MD5; PadForSignature writes the algorithm into byte 13 for MD2
				// and MD4.
				DigestInfoPrefixA = new byte[] { 0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x05, 0x05, 0x00, 0x04, 0x10 };
				// DigestInfo of SHA-1.
				DigestInfoPrefixB = new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2B, 0x0E, 0x03, 0x02, 0x1A, 0x05, 0x00, 0x04, 0x14 };
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static bool TryReadBigNumber(XmlTextReader reader, string name, string tag, ref BigNumber value)
			{
				// The element is read whole (Base64 text and end tag) only when its name is tag.
				if (name != tag)
				{
					return false;
				}
				value = new BigNumber(Convert.FromBase64String(reader.ReadElementString()));
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static byte[] ArrayAdvance_Copier(byte[] bytes, int size)
			{
				// Right-aligns the number in size bytes, with leading zeros.
				byte[] result = new byte[size];
				Array.Copy(bytes, 0, result, size - bytes.Length, bytes.Length);
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool VerifySignature(byte[] hash, byte[] signature, DigestAlgorithm algorithm)
			{
				// Builds the block that PadForSignature pads this hash to and compares it with the
				// signature opened by the public key.
				byte[] prefix = new byte[0];
				if (algorithm == DigestAlgorithm.Sha1)
				{
					prefix = DigestInfoPrefixB;
				}
				else if (algorithm != DigestAlgorithm.None)
				{
					prefix = (byte[])DigestInfoPrefixA.Clone();
					prefix[13] = (byte)algorithm;
				}
				int cbPS = keySizeBytes - 3 - prefix.Length - hash.Length;
				if (cbPS < 8)
				{
					return false;
				}
				byte[] expected = new byte[keySizeBytes];
				expected[1] = 1;
				for (int i = 0; i < cbPS; i++)
				{
					expected[i + 2] = 0xFF;
				}
				Array.Copy(prefix, 0, expected, cbPS + 3, prefix.Length);
				Array.Copy(hash, 0, expected, cbPS + 3 + prefix.Length, hash.Length);
				byte[] actual = RawPublicOperation(signature);
				for (int i = 0; i < keySizeBytes; i++)
				{
					if (actual[i] != expected[i])
					{
						return false;
					}
				}
				return true;
			}
		}
	}
}
