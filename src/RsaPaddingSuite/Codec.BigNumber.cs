/*
 * Wraps System.Numerics.BigInteger as a number that PaddedRsaKey can build from and turn back into
 * big-endian bytes. The byte constructor reverses the input and appends a zero byte, so BigInteger
 * never reads it as negative. GetBytes reverses the value back and trims surplus high zero bytes.
 * The arithmetic, ModPow, Gcd and the conversions each return a new instance, and the private
 * field is set only in constructors, so a BigNumber never changes once built.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		/// <summary>
		/// An unsigned integer for PaddedRsaKey, read from and written to big-endian bytes.
		/// </summary>
		internal sealed class BigNumber
		{
			/// <summary>
			/// The only state; it is assigned only in the two constructors.
			/// </summary>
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
				// Example: bytes {0x01, 0x00} become little {0x00, 0x01, 0x00}, which is 256. An
				// empty array leaves little as {0}, which is zero.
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
				// Example: 128 comes from ToByteArray as {0x80, 0x00}, where the 0x00 is the sign
				// byte; the loop trims it, giving {0x80}. 256 comes as {0x00, 0x01}, has no
				// trailing zero, and is reversed to {0x01, 0x00}.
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
				// The difference is not clamped, so if b is larger than a the result is negative.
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
				// Two nulls compare equal. One null against a non-null value compares unequal.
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
				// A null BigNumber is never equal to any uint, 0 included.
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
				// Any other type, or null, becomes null through the as cast, and this non-null
				// instance is then unequal to it.
				return this == (obj as BigNumber);
			}

			public override int GetHashCode()
			{
				// Hashes the wrapped value, so numbers that compare equal also hash alike.
				return value.GetHashCode();
			}
		}
	}
}
