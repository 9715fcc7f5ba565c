/*
 * Builds machine-bound identifiers and short keys from WMI hardware data, and wraps the Codec
 * stream ciphers in string encodings. Three query methods each read the first non-empty value from
 * one WMI class. Their cached getters feed BuildMachineId, which joins the three parts with
 * looked-up separators, while CollectHardwareInfo gathers a separate snapshot of several entries.
 * The encode and decode helpers copy bytes into a MemoryStream rewound to position zero, pass it
 * to a Codec cipher method and turn the output into decimal, Base64 or character text.
 * KeyFormatter hashes and encodes a fingerprint string and cuts the result into five groups of
 * four characters.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string BuildMachineId()
		{
			// The joined identifier is computed at most once per process. MachineIdReady is set
			// even when a query throws, so a failed attempt is never retried and the cache keeps
			// the empty value set by the static constructor.
			if (!MachineIdReady)
			{
				try
				{
					// Order is board, then processor, then disk, with a looked-up separator
					// between each pair. Each part comes from its cached getter, so the WMI
					// queries behind it run only on their first use.
					MachineIdCache = GetBoardSerial() + ResourceStrings.StringLookup.GetString(6416) + GetProcessorId() + ResourceStrings.StringLookup.GetString(6422) + GetDiskSerial();
				}
				catch
				{
				}
				MachineIdReady = true;
			}
			if (MachineIdCache == string.Empty)
			{
				MachineIdCache = "";
			}
			return MachineIdCache;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetBoardSerial()
		{
			// Same caching pattern as the other two getters: the ready flag, not the cached value,
			// decides whether to query. An empty result is therefore cached too and not asked for
			// again.
			if (!BoardSerialReady)
			{
				BoardSerialCache = QueryBoardSerial();
				BoardSerialReady = true;
			}
			return BoardSerialCache;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryBoardSerial()
		{
			// The outer try covers creating the WMI class and enumerating its instances. Any
			// failure there yields an empty string rather than an exception.
			try
			{
				string result = string.Empty;
				ManagementClass managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(6428));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject managementObject in instances)
				{
					// A per-instance try means one instance whose properties throw is skipped, and
					// the remaining instances are still examined.
					try
					{
						// Two separate looked-up names are checked here, one for the property's
						// presence and one for a non-null value, before a third name is read. The
						// result == string.Empty test stops a found value from being overwritten.
						if (managementObject.Properties[ResourceStrings.StringLookup.GetString(6462)] != null && (managementObject.Properties[ResourceStrings.StringLookup.GetString(6480)].Value != null && result == string.Empty))
						{
							result = managementObject.Properties[ResourceStrings.StringLookup.GetString(6498)].Value.ToString();
							// An empty value does not end the search; the loop moves on to the
							// next instance. A non-empty value stops it at once, so the first
							// instance with data wins.
							if (result.Length == 0)
							{
								result = string.Empty;
							}
							else
							{
								break;
							}
						}
					}
					catch
					{
					}
				}
				if (result == string.Empty)
				{
					result = "";
				}
				return result;
			}
			catch
			{
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetProcessorId()
		{
			if (!ProcessorIdReady)
			{
				ProcessorIdCache = QueryProcessorId();
				ProcessorIdReady = true;
			}
			return ProcessorIdCache;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryProcessorId()
		{
			// Mirrors QueryBoardSerial against a different looked-up WMI class and property names.
			// It returns the first non-empty value, or an empty string when none is found or WMI
			// fails.
			try
			{
				string result = string.Empty;
				ManagementClass managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(6516));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject managementObject in instances)
				{
					try
					{
						if (result == string.Empty && (managementObject.Properties[ResourceStrings.StringLookup.GetString(6550)] != null && managementObject.Properties[ResourceStrings.StringLookup.GetString(6578)].Value != null))
						{
							result = managementObject.Properties[ResourceStrings.StringLookup.GetString(6606)].Value.ToString();
							// Empty values keep the search going; the first non-empty value breaks
							// out of the loop.
							if (result.Length == 0)
							{
								result = string.Empty;
							}
							else
							{
								break;
							}
						}
					}
					catch
					{
					}
				}
				if (result == string.Empty)
				{
					result = "";
				}
				return result;
			}
			catch
			{
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetDiskSerial()
		{
			if (!DiskSerialReady)
			{
				DiskSerialCache = QueryDiskSerial();
				DiskSerialReady = true;
			}
			return DiskSerialCache;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryDiskSerial()
		{
			// Same structure as the other two queries: the first non-empty property value among
			// the instances, or an empty string on any outer failure.
			try
			{
				string result = string.Empty;
				ManagementClass managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(6634));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject managementObject in instances)
				{
					try
					{
						if (result == string.Empty && (managementObject.Properties[ResourceStrings.StringLookup.GetString(6668)] != null && managementObject.Properties[ResourceStrings.StringLookup.GetString(6696)].Value != null))
						{
							result = managementObject.Properties[ResourceStrings.StringLookup.GetString(6724)].Value.ToString();
							if (result.Length == 0)
							{
								result = string.Empty;
							}
							else
							{
								break;
							}
						}
					}
					catch
					{
					}
				}
				if (result == string.Empty)
				{
					result = "";
				}
				return result;
			}
			catch
			{
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static HardwareInfo CollectHardwareInfo()
		{
			// Three independent WMI lookups follow, each wrapped in its own try, so a failure in
			// one still lets the later ones add their entries. Entries are appended in query
			// order.
			HardwareInfo hardwareInfo = new HardwareInfo();
			ManagementObjectCollection managementObjectCollection = null;
			ManagementClass managementClass = null;
			HardwareEntry entry;
			try
			{
				managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(6752));
				managementObjectCollection = managementClass.GetInstances();
				// Only the first instance is used, because the loop ends with a break after adding
				// one entry. If there are no instances, no entry is added for this class.
				foreach (ManagementObject managementObject in managementObjectCollection)
				{
					entry = new HardwareEntry(ResourceStrings.StringLookup.GetString(6776));
					// Every looked-up field is always added, using an empty string when the WMI
					// value is null. The entry therefore has the same three values whatever the
					// data.
					if (managementObject.Properties[ResourceStrings.StringLookup.GetString(6788)].Value != null)
					{
						entry.AddValue(ResourceStrings.StringLookup.GetString(6816), managementObject.Properties[ResourceStrings.StringLookup.GetString(6844)].Value.ToString(), "");
					}
					else
					{
						entry.AddValue(ResourceStrings.StringLookup.GetString(6872), "", "");
					}
					if (managementObject.Properties[ResourceStrings.StringLookup.GetString(6900)].Value != null)
					{
						entry.AddValue(ResourceStrings.StringLookup.GetString(6918), managementObject.Properties[ResourceStrings.StringLookup.GetString(6936)].Value.ToString(), "");
					}
					else
					{
						entry.AddValue(ResourceStrings.StringLookup.GetString(6954), "", "");
					}
					if (managementObject.Properties[ResourceStrings.StringLookup.GetString(6972)].Value != null)
					{
						entry.AddValue(ResourceStrings.StringLookup.GetString(7010), managementObject.Properties[ResourceStrings.StringLookup.GetString(7048)].Value.ToString(), "");
					}
					else
					{
						entry.AddValue(ResourceStrings.StringLookup.GetString(7086), "", "");
					}
					hardwareInfo.GetEntries().Add(entry);
					break;
				}
			}
			catch
			{
			}
			try
			{
				managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(7124));
				managementObjectCollection = managementClass.GetInstances();
				foreach (ManagementObject managementObject2 in managementObjectCollection)
				{
					// The second entry carries a single value, again empty when the property is
					// null.
					HardwareEntry entry2 = new HardwareEntry(ResourceStrings.StringLookup.GetString(7158));
					if (managementObject2.Properties[ResourceStrings.StringLookup.GetString(7172)].Value != null)
					{
						entry2.AddValue(ResourceStrings.StringLookup.GetString(7200), managementObject2.Properties[ResourceStrings.StringLookup.GetString(7228)].Value.ToString(), "");
					}
					else
					{
						entry2.AddValue(ResourceStrings.StringLookup.GetString(7256), "", "");
					}
					hardwareInfo.GetEntries().Add(entry2);
					break;
				}
			}
			catch
			{
			}
			try
			{
				managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(7284));
				managementObjectCollection = managementClass.GetInstances();
				foreach (ManagementObject managementObject3 in managementObjectCollection)
				{
					// The third entry carries three values, with the same rule of an empty string
					// in place of null.
					HardwareEntry entry3 = new HardwareEntry(ResourceStrings.StringLookup.GetString(7318));
					if (managementObject3.Properties[ResourceStrings.StringLookup.GetString(7340)].Value != null)
					{
						entry3.AddValue(ResourceStrings.StringLookup.GetString(7368), managementObject3.Properties[ResourceStrings.StringLookup.GetString(7396)].Value.ToString(), "");
					}
					else
					{
						entry3.AddValue(ResourceStrings.StringLookup.GetString(7424), "", "");
					}
					if (managementObject3.Properties[ResourceStrings.StringLookup.GetString(7452)].Value != null)
					{
						entry3.AddValue(ResourceStrings.StringLookup.GetString(7464), managementObject3.Properties[ResourceStrings.StringLookup.GetString(7476)].Value.ToString(), "");
					}
					else
					{
						entry3.AddValue(ResourceStrings.StringLookup.GetString(7488), "", "");
					}
					if (managementObject3.Properties[ResourceStrings.StringLookup.GetString(7500)].Value != null)
					{
						entry3.AddValue(ResourceStrings.StringLookup.GetString(7526), managementObject3.Properties[ResourceStrings.StringLookup.GetString(7552)].Value.ToString(), "");
					}
					else
					{
						entry3.AddValue(ResourceStrings.StringLookup.GetString(7578), "", "");
					}
					hardwareInfo.GetEntries().Add(entry3);
					break;
				}
			}
			catch
			{
			}
			return hardwareInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToHexString()
		{
			// Each byte of the report is formatted with one looked-up format string and appended
			// in order. The result length is the byte count times the width of that format.
			byte[] array = BuildHardwareReport();
			string text = "";
			for (int i = 0; i < array.Length; i++)
			{
				text += array[i].ToString(ResourceStrings.StringLookup.GetString(7604));
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EncodeDate(DateTime date)
		{
			// Packs the date into four bytes: two pieces of the formatted year, then month and
			// day. With a format that yields four digits, a year such as 1987 becomes bytes 19 and
			// 87. Month and day fit a byte directly.
			byte[] array = new byte[4];
			array[0] = Convert.ToByte(date.Year.ToString(ResourceStrings.StringLookup.GetString(7612)).Substring(0, 2));
			array[1] = Convert.ToByte(date.Year.ToString(ResourceStrings.StringLookup.GetString(7620)).Substring(2, 2));
			array[2] = Convert.ToByte(date.Month);
			array[3] = Convert.ToByte(date.Day);
			// The packed bytes are encrypted and written as decimal text by EncodeBytes.
			return EncodeBytes(array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime DecodeDate(string str)
		{
			byte[] array = default;
			MemoryStream memoryStream = default;
			// The input is read as consecutive three-character groups, each parsed as a decimal
			// byte. A trailing group shorter than three characters is dropped by the integer
			// division.
			if (!ResourceStrings.StringLookup.IsFlagSet(44))
			{
				array = new byte[str.Length / 3];
				for (int num = 0; num < str.Length / 3; num++)
				{
					array[num] = Convert.ToByte(str.Substring(num * 3, 3));
				}
				memoryStream = new MemoryStream();
			}
			memoryStream.Write(array, 0, array.Length);
			memoryStream.Position = 0L;
			Codec codec = new Codec();
			// After decryption, the first two bytes are formatted, joined and parsed back into the
			// year, as the inverse of EncodeDate. Bytes 2 and 3 are used as month and day, so the
			// DateTime constructor throws if they are out of range.
			array = codec.DecryptStream(memoryStream, true);
			DateTime result = new DateTime(Convert.ToInt32(array[0].ToString(ResourceStrings.StringLookup.GetString(7628)) + array[1].ToString(ResourceStrings.StringLookup.GetString(7636))), array[2], array[3]);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BytesToDecimalString(byte[] bytearray)
		{
			// Concatenates every byte in order using a looked-up format. Each call allocates a new
			// string, so cost grows with the square of the array length.
			string text = "";
			for (int i = 0; i < bytearray.Length; i++)
			{
				text += bytearray[i].ToString(ResourceStrings.StringLookup.GetString(7644));
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EncodeBytes(byte[] bytearray)
		{
			// The stream must be rewound to position 0 after writing, or the cipher would read
			// from the end and see no data.
			MemoryStream memoryStream = new MemoryStream();
			memoryStream.Write(bytearray, 0, bytearray.Length);
			memoryStream.Position = 0L;
			Codec codec = new Codec();
			return BytesToDecimalString(codec.EncryptStream(memoryStream, true));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EncryptAndEncode(string str, byte[] IV)
		{
			// Each character is narrowed with Convert.ToByte, which throws OverflowException for
			// any character above 255. Only Latin-1 text is accepted.
			byte[] array = new byte[str.Length];
			int num;
			for (num = 0; num < str.Length; num++)
			{
				array[num] = Convert.ToByte(str[num]);
			}
			MemoryStream memoryStream = new MemoryStream();
			memoryStream.Write(array, 0, array.Length);
			memoryStream.Position = 0L;
			Codec codec = new Codec();
			// This is encrypted twice: first with the caller's IV key, then Base64-encoded, and
			// the Base64 text passed through EncodeString, which encrypts again with the default
			// cipher and returns decimal text.
			byte[] inArray = codec.EncryptStreamWithKey(memoryStream, IV, true);
			return EncodeString(Convert.ToBase64String(inArray));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EncryptToBase64(string str, byte[] IV)
		{
			// Like EncryptAndEncode but stops after the keyed encryption, returning plain Base64.
			// DecryptFromBase64 reverses this form.
			byte[] array = new byte[str.Length];
			int num;
			for (num = 0; num < str.Length; num++)
			{
				array[num] = Convert.ToByte(str[num]);
			}
			MemoryStream memoryStream = new MemoryStream();
			memoryStream.Write(array, 0, array.Length);
			memoryStream.Position = 0L;
			Codec codec = new Codec();
			byte[] inArray = codec.EncryptStreamWithKey(memoryStream, IV, true);
			return Convert.ToBase64String(inArray);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecryptFromBase64(string str, byte[] IV)
		{
			// Convert.FromBase64String throws FormatException on malformed input. Each decrypted
			// byte is widened straight to a char, which mirrors the byte narrowing in
			// EncryptToBase64.
			byte[] array = Convert.FromBase64String(str);
			MemoryStream memoryStream = new MemoryStream();
			memoryStream.Write(array, 0, array.Length);
			memoryStream.Position = 0L;
			Codec codec = new Codec();
			byte[] array2 = codec.DecryptStreamWithKey(memoryStream, IV, true);
			string text = "";
			for (int i = 0; i < array2.Length; i++)
			{
				text = text + (char)array2[i];
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EncodeString(string str)
		{
			// Narrows every character to a byte, throwing for characters above 255, then hands the
			// bytes to EncodeBytes.
			byte[] array = new byte[str.Length];
			for (int i = 0; i < str.Length; i++)
			{
				array[i] = Convert.ToByte(str[i]);
			}
			return EncodeBytes(array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeText(string str)
		{
			byte[] array;
			MemoryStream memoryStream = default;
			// Parses three-character decimal groups into bytes, decrypts them, and maps each byte
			// back to a character. It is the reverse of EncodeString when fed that method's
			// output.
			if (!ResourceStrings.StringLookup.IsFlagSet(48))
			{
				array = new byte[str.Length / 3];
				for (int num = 0; num < str.Length / 3; num++)
				{
					array[num] = Convert.ToByte(str.Substring(num * 3, 3));
				}
				memoryStream = new MemoryStream();
				memoryStream.Write(array, 0, array.Length);
				memoryStream.Position = 0L;
			}
			Codec codec = new Codec();
			array = codec.DecryptStream(memoryStream, true);
			string text = "";
			for (int i = 0; i < array.Length; i++)
			{
				text += Convert.ToChar(array[i]);
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Codec()
		{
			// A static constructor runs once, before the first use of Codec. It initializes
			// Bootstrap first, then clears every cache and ready flag, so each getter queries on
			// its first call.
			if (!ResourceStrings.StringLookup.IsFlagSet(52))
			{
				Bootstrap.Initializer.Initialize();
				CachedValue1 = "";
				CachedValid1 = false;
				CachedValue2 = "";
				CachedValid2 = false;
				CachedValue3 = "";
				CachedValid3 = false;
				CachedValue4 = "";
				CachedValid4 = false;
				CachedValue5 = "";
				CachedValid5 = false;
				CachedValue6 = "";
				CachedValid6 = false;
				CachedValue7 = "";
				CachedValid7 = false;
				CachedValue8 = "";
				CachedValid8 = false;
				CachedValue9 = "";
				CachedValid9 = false;
				MachineIdCache = "";
				MachineIdReady = false;
				BoardSerialCache = "";
				BoardSerialReady = false;
				ProcessorIdCache = "";
				ProcessorIdReady = false;
				DiskSerialCache = "";
				DiskSerialReady = false;
			}
		}

		internal partial class KeyFormatter
		{
			internal static string CachedKeyId;

			internal static bool IsFirstPassEnabled;

			internal static bool FormatDone;

			internal static bool HashDone;

			internal static bool IsFallbackDisabled;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string ComputeKeyDefault(bool first, bool second, bool third, bool fourth)
			{
				string text = default;
				byte[] array;
				byte[] array2;
				int num;
				int num2;
				if (!ResourceStrings.StringLookup.IsFlagSet(56))
				{
					// A fingerprint string built from the four flags is both hashed and encoded.
					// The encoded bytes are written first and the hash bytes after them, each with
					// a looked-up format.
					text = Codec.BuildFingerprintV1(first, second, third, fourth);
					array = Codec.ComputeSha256Bytes(text);
					// Codec.Encoder is reached through the type, so it is shared by every caller.
					// It is reset here before each Encode call.
					Codec.Encoder.Reset();
					array2 = Codec.Encoder.Encode(text);
					text = "";
					for (num = 0; num < array2.Length; num++)
					{
						text += array2[num].ToString(ResourceStrings.StringLookup.GetString(7652));
					}
					for (num2 = 0; num2 < array.Length; num2++)
					{
						text += array[num2].ToString(ResourceStrings.StringLookup.GetString(7660));
					}
				}
				// The built text must have at least 20 characters, or Substring throws
				// ArgumentOutOfRangeException. Only those first 20 characters reach the key.
				text = text.Substring(0, 20);
				// Splits the 20 characters into five groups of four with looked-up separators
				// between them. For example, ABCDEFGHIJKLMNOPQRST becomes ABCD, EFGH, IJKL, MNOP
				// and QRST, joined by those separators.
				text = text.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7668) + text.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7674) + text.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7680) + text.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7686) + text.Substring(16, 4);
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string ComputeKeyAlt(bool first, bool second, bool third, bool fourth)
			{
				string text = default;
				byte[] array;
				byte[] array2;
				int num;
				int num2;
				if (!ResourceStrings.StringLookup.IsFlagSet(60))
				{
					// Same pipeline as ComputeKeyDefault, but the fingerprint comes from
					// BuildFingerprintV2 and the formats and separators are looked up separately.
					text = Codec.BuildFingerprintV2(first, second, third, fourth);
					array = Codec.ComputeSha256Bytes(text);
					Codec.Encoder.Reset();
					array2 = Codec.Encoder.Encode(text);
					text = "";
					for (num = 0; num < array2.Length; num++)
					{
						text += array2[num].ToString(ResourceStrings.StringLookup.GetString(7692));
					}
					for (num2 = 0; num2 < array.Length; num2++)
					{
						text += array[num2].ToString(ResourceStrings.StringLookup.GetString(7700));
					}
				}
				text = text.Substring(0, 20);
				text = text.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7708) + text.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7714) + text.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7720) + text.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7726) + text.Substring(16, 4);
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string ComputeKeyThird(bool first, bool second, bool third, bool fourth)
			{
				string text = default;
				byte[] array;
				byte[] array2;
				int num;
				int num2;
				if (!ResourceStrings.StringLookup.IsFlagSet(64))
				{
					// Same pipeline again over BuildFingerprintV3: encoded bytes then hash bytes,
					// the first 20 characters, and five groups of four.
					text = Codec.BuildFingerprintV3(first, second, third, fourth);
					array = Codec.ComputeSha256Bytes(text);
					Codec.Encoder.Reset();
					array2 = Codec.Encoder.Encode(text);
					text = "";
					for (num = 0; num < array2.Length; num++)
					{
						text += array2[num].ToString(ResourceStrings.StringLookup.GetString(7732));
					}
					for (num2 = 0; num2 < array.Length; num2++)
					{
						text += array[num2].ToString(ResourceStrings.StringLookup.GetString(7740));
					}
				}
				text = text.Substring(0, 20);
				text = text.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7748) + text.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7754) + text.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7760) + text.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7766) + text.Substring(16, 4);
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string ComputeKeyDirect(bool first, bool second, bool third, bool fourth)
			{
				// Delegates entirely to BuildHashedFingerprintV1 with the same four flags, with no
				// trimming or grouping here.
				return Codec.BuildHashedFingerprintV1(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string ComputeKeyFromBytes(bool first, bool second, bool third, bool fourth)
			{
				// Delegates entirely to BuildHashedFingerprintV2. Its output is returned as is.
				return Codec.BuildHashedFingerprintV2(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string ComputeKeyAlternate(bool first, bool second, bool third, bool fourth)
			{
				string text = default;
				byte[] array;
				byte[] array2;
				int num;
				int num2;
				if (!ResourceStrings.StringLookup.IsFlagSet(68))
				{
					// Uses the same fingerprint as ComputeKeyDefault, but its hash bytes come from
					// ComputeReversedSha256. Any difference from that key lies in the hash part
					// only.
					text = Codec.BuildFingerprintV1(first, second, third, fourth);
					array = Codec.ComputeReversedSha256(text);
					Codec.Encoder.Reset();
					array2 = Codec.Encoder.Encode(text);
					text = "";
					for (num = 0; num < array2.Length; num++)
					{
						text += array2[num].ToString(ResourceStrings.StringLookup.GetString(7772));
					}
					for (num2 = 0; num2 < array.Length; num2++)
					{
						text += array[num2].ToString(ResourceStrings.StringLookup.GetString(7780));
					}
				}
				// The same 20-character precondition and the five-by-four grouping apply as in the
				// other formatting methods.
				text = text.Substring(0, 20);
				text = text.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7788) + text.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7794) + text.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7800) + text.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7806) + text.Substring(16, 4);
				return text;
			}
		}
	}
}
