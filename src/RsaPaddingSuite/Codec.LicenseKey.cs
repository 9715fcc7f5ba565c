/*
 * Turns a licence key into stored forms and into a PaddedRsaKey for SHA-1 signing and checking.
 * ToBytes writes the parts as Base64 values of a HardwareInfo document; ToString,
 * GetEncryptedBytes and ToCompressedBytes are each built from that output. SetValue undoes
 * ToString and keeps only the eight known part names. Sign, Verify and GetSigningKey all go
 * through ToRsaKey, which sizes the key from the modulus length.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace RsaPaddingSuite.LicenseTypes
{
	internal enum LicenseMode
	{
		Trial_Days
	}
}

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		/// <summary>
		/// The licence's RSA key pair, as named parts (byte arrays) in an OrderedTable. A new key
		/// is empty; SetValue reads the parts back from the form ToString writes.
		/// </summary>
		internal sealed class LicenseKey
		{
			/// <summary>
			/// SetValue looks up only these names, in this order. Any other name in the text is
			/// dropped, and the table comes out in this order whatever order the text used.
			/// </summary>
			private static readonly string[] PartNames = { "Modulus", "Exponent", "P", "Q", "DP", "DQ", "InverseQ", "D" };

			private OrderedTable items;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public LicenseKey()
			{
				items = new OrderedTable();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public OrderedTable GetItems()
			{
				return items;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ToBytes()
			{
				// The parts as a saved document, each in Base64; not encrypted.
				HardwareInfo document = new HardwareInfo();
				IDictionaryEnumerator enumerator = (IDictionaryEnumerator)items.GetEnumerator();
				while (enumerator.MoveNext())
				{
					document.GetRoot().AddValue((string)enumerator.Key, Convert.ToBase64String((byte[])enumerator.Value), "");
				}
				MemoryStream stream = new MemoryStream();
				// Save writes the bytes straight into this stream and flushes it, so ToArray sees
				// them without disposing the writer.
				StreamWriter writer = new StreamWriter(stream);
				document.Save(writer);
				return stream.ToArray();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				// Each byte of ToBytes as three decimal digits.
				byte[] bytes = ToBytes();
				string text = "";
				for (int i = 0; i < bytes.Length; i++)
				{
					// Example: bytes 60 and 7 give "060007". The text is always three times as
					// long as the ToBytes output.
					text += bytes[i].ToString("000");
				}
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetValue(string text)
			{
				// Integer division drops one or two trailing characters. A group that is not
				// digits throws FormatException, and a group above 255, such as "300", throws
				// OverflowException.
				byte[] bytes = new byte[text.Length / 3];
				for (int i = 0; i < bytes.Length; i++)
				{
					bytes[i] = Convert.ToByte(text.Substring(i * 3, 3));
				}
				HardwareEntry root = new HardwareInfo(new MemoryStream(bytes)).GetRoot();
				// Parsing comes first, so text that is not a document throws before this line and
				// the current parts stay in place.
				items.Clear();
				foreach (string name in PartNames)
				{
					if (root.GetValue(name) != null)
					{
						items.Add(name, Convert.FromBase64String(root.GetValue(name)));
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] GetEncryptedBytes()
			{
				Codec codec = new Codec();
				return codec.EncryptBuffer(ToBytes(), true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string ToCompressedBytes()
			{
				// ToBytes compressed with GZip, in Base64.
				byte[] bytes = ToBytes();
				MemoryStream stream = new MemoryStream();
				// The GZip stream is closed before ToArray, so its final block is in the buffer.
				using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
				{
					zip.Write(bytes, 0, bytes.Length);
				}
				return Convert.ToBase64String(stream.ToArray());
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PaddedRsaKey GetSigningKey()
			{
				return ToRsaKey(items);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static byte[] Sign(PaddedRsaKey signingKey, byte[] data)
			{
				// The data is hashed with SHA-1 here, and Verify hashes the same way. Both sides
				// must therefore be given the raw data, not a hash.
				return signingKey.PadForSignature(SHA1.Create().ComputeHash(data), DigestAlgorithm.Sha1);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static bool Verify(OrderedTable items, byte[] data, byte[] signature)
			{
				// A key without its public part verifies nothing.
				if (!items.Contains("Modulus") || !items.Contains("Exponent"))
				{
					return false;
				}
				// Parts missing from the table are read as null by ToRsaKey, so a table with only
				// the public parts can still verify.
				return ToRsaKey(items).VerifySignature(SHA1.Create().ComputeHash(data), signature, DigestAlgorithm.Sha1);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static PaddedRsaKey ToRsaKey(OrderedTable items)
			{
				RSAParameters parameters = new RSAParameters();
				parameters.Modulus = (byte[])items["Modulus"];
				parameters.Exponent = (byte[])items["Exponent"];
				parameters.P = (byte[])items["P"];
				parameters.Q = (byte[])items["Q"];
				parameters.DP = (byte[])items["DP"];
				parameters.DQ = (byte[])items["DQ"];
				parameters.InverseQ = (byte[])items["InverseQ"];
				parameters.D = (byte[])items["D"];
				// The key size in bits is eight times the modulus byte count; for example, 128
				// bytes give 1024.
				PaddedRsaKey key = new PaddedRsaKey(parameters.Modulus.Length * 8);
				key.ImportParameters(parameters);
				return key;
			}
		}
	}
}
