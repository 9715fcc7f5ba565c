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
					text += bytes[i].ToString("000");
				}
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetValue(string text)
			{
				byte[] bytes = new byte[text.Length / 3];
				for (int i = 0; i < bytes.Length; i++)
				{
					bytes[i] = Convert.ToByte(text.Substring(i * 3, 3));
				}
				HardwareEntry root = new HardwareInfo(new MemoryStream(bytes)).GetRoot();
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
				PaddedRsaKey key = new PaddedRsaKey(parameters.Modulus.Length * 8);
				key.ImportParameters(parameters);
				return key;
			}
		}

		internal sealed partial class LicenseInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public LicenseInfo()
			{
				DataPath = ConfigPath = LogPath = Description = Source = BackupPath = TempPath = "";
				Footer = Header = Prefix = ApplicationPath = Separator = Label = Notes = "";
				Caption = Subtitle = Font = Encoding = Culture = TimeZone = Template = Theme = Message = "";
				Properties = new Hashtable();
				Key = new LicenseKey();
				Document = new HardwareInfo();
				Salt = new byte[16];
				new RNGCryptoServiceProvider().GetBytes(Salt);
				CreatedOn = IssueDate = DateTime.Today;
				// The same defaults that LoadSettings falls back to.
				IsTrialAllowed = IsActivationAllowed = ShowReminder = true;
				Mode = Layout = LicenseTypes.LicenseMode.Trial_Days;
				Level = 1;
				UseDefaultKey = true;
				KeyBytes = new LicenseKey().ToBytes();
				MaxRuns = 1;
				GraceDays = 5;
			}

			/// <summary>
			/// Reads back the rows that BuildReport(false, false) writes. As in LoadSettings, a row
			/// that is missing or does not parse leaves its field as it was.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ApplyDocument(Codec.HardwareInfo e)
			{
				Codec.HardwareEntry entry = e.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(12772));
				ReadRow(entry, 12808, bool.Parse, ref IsEnabled);
				ReadRow(entry, 12870, bool.Parse, ref Debug);
				ReadRow(entry, 12926, bool.Parse, ref IsProtected);
				ReadRow(entry, 12958, bool.Parse, ref Silent);
				ReadRow(entry, 12998, ParseText, ref DataPath);
				ReadRow(entry, 13034, ParseText, ref ConfigPath);
				ReadRow(entry, 13054, ParseText, ref LogPath);
				ReadRow(entry, 13074, ParseText, ref Description);
				ReadRow(entry, 13250, bool.Parse, ref Printable);
				ReadRow(entry, 13292, bool.Parse, ref Centered);
				ReadRow(entry, 13332, bool.Parse, ref Encrypted);
				ReadRow(entry, 13376, bool.Parse, ref Signed);
				ReadRow(entry, 13414, bool.Parse, ref Hidden);
				ReadRow(entry, 13488, bool.Parse, ref ReadOnly);
				ReadRow(entry, 13538, bool.Parse, ref Archived);
				ReadRow(entry, 13576, bool.Parse, ref Locked);
				ReadRow(entry, 13622, bool.Parse, ref Shared);
				ReadRow(entry, 13658, bool.Parse, ref Temporary);
				ReadRow(entry, 13696, bool.Parse, ref Visible);
				ReadRow(entry, 13742, bool.Parse, ref Sealed);
				ReadRow(entry, 13780, bool.Parse, ref Indexed);
				ReadRow(entry, 13816, bool.Parse, ref Cached);
				ReadRow(entry, 13858, bool.Parse, ref Mirrored);
				ReadRow(entry, 13896, bool.Parse, ref Validated);
				ReadRow(entry, 13928, bool.Parse, ref Migrated);
				ReadRow(entry, 13960, bool.Parse, ref Exported);
				ReadRow(entry, 14036, bool.Parse, ref Numbered);
				ReadRow(entry, 14100, bool.Parse, ref Imported);
				ReadRow(entry, 14150, bool.Parse, ref Published);
				ReadRow(entry, 14214, bool.Parse, ref Approved);
				ReadRow(entry, 14282, Convert.ToInt32, ref Priority);
				ReadRow(entry, 14362, bool.Parse, ref Pinned);
				ReadRow(entry, 14458, bool.Parse, ref Rotated);
				ReadRow(entry, 14544, bool.Parse, ref Bordered);
				ReadRow(entry, 14596, bool.Parse, ref Compressed);
				ReadRow(entry, 14648, bool.Parse, ref Starred);
				ReadRow(entry, 14854, bool.Parse, ref Gridded);
				ReadRow(entry, 14946, ParseText, ref Source);
				ReadRow(entry, 15016, ParseText, ref Header);
				ReadRow(entry, 15070, ParseText, ref Prefix);
				ReadRow(entry, 15096, ParseText, ref ApplicationPath);
				ReadRow(entry, 15136, ParseText, ref Separator);
				ReadRow(entry, 15176, ParseText, ref BackupPath);
				ReadRow(entry, 15244, ParseText, ref TempPath);
				ReadRow(entry, 15294, bool.Parse, ref Scaled);
				ReadRow(entry, 15354, bool.Parse, ref Shaded);
				try
				{
					this.Key.SetValue(entry.GetValue(ResourceStrings.StringLookup.GetString(15446)));
				}
				catch
				{
				}
				ReadRow(entry, 15468, ParseText, ref Footer);
				ReadRow(entry, 15510, ParseText, ref Label);
				try
				{
					// The escapes of BuildReport are undone in reverse order. Pairs are split at
					// the separator and the terminator alike, so an odd last part is ignored.
					string properties = entry.GetValue(ResourceStrings.StringLookup.GetString(15650)).Replace(ResourceStrings.StringLookup.GetString(15644), ResourceStrings.StringLookup.GetString(15638));
					string[] parts = properties.Split(new string[] { ResourceStrings.StringLookup.GetString(15582), ResourceStrings.StringLookup.GetString(15632) }, StringSplitOptions.None);
					this.Properties.Clear();
					for (int i = 0; i < parts.Length / 2; i++)
					{
						this.Properties.Add(parts[i * 2].Replace(ResourceStrings.StringLookup.GetString(15566), ResourceStrings.StringLookup.GetString(15560)).Replace(ResourceStrings.StringLookup.GetString(15544), ResourceStrings.StringLookup.GetString(15538)), parts[i * 2 + 1].Replace(ResourceStrings.StringLookup.GetString(15616), ResourceStrings.StringLookup.GetString(15610)).Replace(ResourceStrings.StringLookup.GetString(15594), ResourceStrings.StringLookup.GetString(15588)));
					}
				}
				catch
				{
				}
				ReadRow(entry, 15708, bool.Parse, ref Logged);
				entry = e.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(15772));
				ReadRow(entry, 15802, bool.Parse, ref Justified);
				ReadRow(entry, 15852, bool.Parse, ref Collapsed);
				ReadRow(entry, 15902, bool.Parse, ref Wrapped);
				ReadRow(entry, 15954, bool.Parse, ref Aligned);
				ReadRow(entry, 16006, bool.Parse, ref Expanded);
				ReadRow(entry, 16068, bool.Parse, ref Italic);
				ReadRow(entry, 16136, bool.Parse, ref Underline);
				ReadRow(entry, 16200, bool.Parse, ref Strikethrough);
				ReadRow(entry, 16266, bool.Parse, ref Filtered);
				ReadRow(entry, 16352, bool.Parse, ref Modified);
				ReadRow(entry, 16454, bool.Parse, ref IsRegistered);
				ReadRow(entry, 16492, bool.Parse, ref IsTrialAllowed);
				ReadRow(entry, 16530, bool.Parse, ref IsExpired);
				ReadRow(entry, 16572, bool.Parse, ref ShowReminder);
				ReadRow(entry, 16652, ParseDate, ref CreatedOn);
				ReadRow(entry, 16736, bool.Parse, ref Tagged);
				ReadRow(entry, 16784, bool.Parse, ref Pending);
				ReadRow(entry, 16840, bool.Parse, ref Closed);
				ReadRow(entry, 16914, ParseMode, ref Layout);
				ReadRow(entry, 16958, Convert.ToInt32, ref Columns);
				ReadRow(entry, 17002, Convert.ToInt32, ref Rows);
				ReadRow(entry, 17044, Convert.ToInt32, ref Width);
				ReadRow(entry, 17096, Convert.ToInt32, ref Height);
				ReadRow(entry, 17164, Convert.ToInt32, ref MaxRuns);
				ReadRow(entry, 17212, Convert.ToInt32, ref GraceDays);
				ReadRow(entry, 17338, bool.Parse, ref Bold);
				ReadRow(entry, 17412, ParseText, ref Notes);
				ReadRow(entry, 17498, bool.Parse, ref IsOffline);
				ReadRow(entry, 17560, bool.Parse, ref UseDefaultKey);
				ReadRow(entry, 17632, bool.Parse, ref IsLocked);
				ReadRow(entry, 17712, bool.Parse, ref IsBlocked);
				ReadRow(entry, 17762, bool.Parse, ref IsTrial);
				ReadRow(entry, 17816, ParseMode, ref Mode);
				ReadRow(entry, 17866, Convert.ToInt32, ref Level);
				ReadRow(entry, 17916, bool.Parse, ref IsPaused);
				ReadRow(entry, 17980, ParseDate, ref IssueDate);
				entry = e.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(18054));
				ReadRow(entry, 18072, ParseText, ref Caption);
				ReadRow(entry, 18106, ParseText, ref Subtitle);
				ReadRow(entry, 18148, ParseText, ref Font);
				ReadRow(entry, 18198, ParseText, ref Encoding);
				ReadRow(entry, 18238, ParseText, ref Culture);
				ReadRow(entry, 18360, ParseText, ref TimeZone);
				ReadRow(entry, 18412, ParseText, ref Template);
				ReadRow(entry, 18460, ParseText, ref Theme);
				ReadRow(entry, 18524, Codec.KeyFormatter.DigitsToColor, ref ForeColor);
				ReadRow(entry, 18584, Codec.KeyFormatter.DigitsToColor, ref BackColor);
				ReadRow(entry, 18640, ParseText, ref Message);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static void ReadRow<T>(Codec.HardwareEntry entry, int id, Converter<string, T> parse, ref T field)
			{
				try
				{
					// A missing section (entry null) throws here too.
					string text = entry.GetValue(ResourceStrings.StringLookup.GetString(id));
					if (text != null)
					{
						field = parse(text);
					}
				}
				catch
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static string ParseText(string text)
			{
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static LicenseTypes.LicenseMode ParseMode(string text)
			{
				return (LicenseTypes.LicenseMode)Enum.Parse(typeof(LicenseTypes.LicenseMode), text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static DateTime ParseDate(string text)
			{
				// "yyyymmdd", as LoadSettings reads IssueDate.
				return new DateTime(Convert.ToInt32(text.Substring(0, 4)), Convert.ToInt32(text.Substring(4, 2)), Convert.ToInt32(text.Substring(6, 2)));
			}
		}
	}
}
