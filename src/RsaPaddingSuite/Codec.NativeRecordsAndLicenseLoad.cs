/*
 * Declares native interop record layouts and, in the nested LicenseInfo class, the routines that
 * turn stored bytes or files into license and settings fields. Each loader copies its input into a
 * MemoryStream, runs it through Codec.DecryptStream, rewinds the decoded bytes into a second
 * stream and parses that as a HardwareInfo document. ApplyDocument or LoadSettings then copies
 * named rows onto fields, with each row guarded so that a missing or malformed value either keeps
 * or defaults the field. ReadLicense adds a signed mode that checks a payload against another
 * LicenseInfo's key before reading it. Several entry points first consult
 * ResourceStrings.StringLookup.IsFlagSet and skip their work depending on the answer.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		/// <summary>
		/// Pairs two callback delegates with a module handle. No code in this class builds or reads
		/// an instance.
		/// </summary>
		private struct NativeCallRecord
		{
			public Codec.HandleProviderCallback HandleProvider;

			public Codec.CallTableCallback CallTable;

			public IntPtr ModuleHandle;
		}

		/// <summary>
		/// With sequential layout, the fields are marshaled in declared order: a pointer-sized
		/// handle, then two inline 16-character buffers, then an int.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct NativeHandleRecord
		{
			public IntPtr Handle;

			public Codec.FixedString16 Name;

			public Codec.FixedString16 Path;

			public int Flags;
		}

		/// <summary>
		/// Wraps one string so it marshals as a fixed 16-character inline buffer rather than as a
		/// pointer. The wrapping lets NativeHandleRecord embed two such buffers.
		/// </summary>
		internal struct FixedString16
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string Value;
		}

		/// <summary>
		/// The Unicode charset makes FileName and ShortName inline buffers of 260 and 132 UTF-16
		/// characters. The five NativeHandleRecord fields are embedded by value in declared order,
		/// and IsFlagged marshals as a 4-byte Win32 BOOL.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct NativeEntryRecord
		{
			public IntPtr Size;

			public int Id;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string FileName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string ShortName;

			public uint Attributes;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Tag;

			public int Depth;

			public uint LowPart;

			public uint HighPart;

			public IntPtr Cookie;

			public Codec.NativeHandleRecord Primary;

			public Codec.NativeHandleRecord Secondary;

			public Codec.NativeHandleRecord Tertiary;

			[MarshalAs(UnmanagedType.Bool)]
			public bool IsFlagged;

			public Codec.NativeHandleRecord Quaternary;

			public Codec.NativeHandleRecord Quinary;

			public int Left;

			public int Right;
		}

		/// <summary>
		/// Pack = 1 removes all padding, so Offset starts directly after the two single-byte
		/// fields, at an unaligned position. The Ansi charset makes Symbol and Marker marshal as
		/// one byte each.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
		private struct NativeFlagsRecord
		{
			public uint Code;

			public uint Flags;

			public char Symbol;

			public char Marker;

			public byte Kind;

			public byte Tier;

			public uint Offset;

			public uint Length;

			public uint Checksum;

			public uint Stamp;

			public Codec.ExtentRecord Extent;

			public uint Capacity;

			public IntPtr Pointer;
		}

		// Field types of the native records above, which nothing fills.
		internal delegate IntPtr HandleProviderCallback();

		internal delegate IntPtr CallTableCallback();

		/// <summary>
		/// Has no fields. Its only use is as the type of NativeFlagsRecord.Extent.
		/// </summary>
		internal struct ExtentRecord
		{
		}

		internal sealed partial class LicenseInfo
		{
			/// <summary>
			/// Reads license state from one section of the document. Unlike ApplyDocument, a
			/// missing row here usually assigns a default rather than keeping the old value.
			/// Missing rows give true for IsTrialAllowed, IsActivationAllowed, ShowReminder and
			/// UseDefaultKey, Trial_Days for Mode, 1 for Level and MaxRuns, 5 for GraceDays, and
			/// false for the remaining flags.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void LoadSettings(Codec.HardwareInfo document)
			{
				// When this flag is set, nothing is read and every field keeps its prior value.
				if (ResourceStrings.StringLookup.IsFlagSet(268))
				{
					return;
				}
				// If the section is absent, each guarded read below falls into its catch and takes
				// its default. The Key.SetValue call and the KeyBytes decode are outside any try
				// block, so failures there propagate to the caller.
				Codec.HardwareEntry entry = document.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(29712));
				try
				{
					// IsPaused changes only when its row is present and non-empty, so a missing
					// row keeps the old value. A value bool.Parse rejects, such as "yes", sets it
					// to false; bool.Parse accepts "True" or "false" in any case, with surrounding
					// whitespace.
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(29748)) != null && entry.GetValue(ResourceStrings.StringLookup.GetString(29790)).Length > 0)
					{
						this.IsPaused = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(29832)));
					}
				}
				catch
				{
					this.IsPaused = false;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(29874)) != null)
					{
						// The value is read as a four-digit year, two-digit month and two-digit
						// day. A value shorter than eight characters, or one with a month of 13,
						// throws, and the empty catch leaves IssueDate unchanged.
						string s = entry.GetValue(ResourceStrings.StringLookup.GetString(29934)).Substring(0, 4);
						string s2 = entry.GetValue(ResourceStrings.StringLookup.GetString(29994)).Substring(4, 2);
						string s3 = entry.GetValue(ResourceStrings.StringLookup.GetString(30054)).Substring(6, 2);
						this.IssueDate = new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3));
					}
				}
				catch
				{
				}
				this.Key.SetValue(entry.GetValue(ResourceStrings.StringLookup.GetString(30114)));
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30136)) != null)
					{
						this.IsBlocked = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30186)));
					}
					else
					{
						this.IsBlocked = false;
					}
				}
				catch
				{
					this.IsBlocked = false;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30236)) != null)
					{
						this.IsRegistered = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30274)));
					}
					else
					{
						this.IsRegistered = false;
					}
				}
				catch
				{
					this.IsRegistered = false;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30312)) != null)
					{
						this.IsTrialAllowed = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30350)));
					}
					else
					{
						this.IsTrialAllowed = true;
					}
				}
				catch
				{
					this.IsTrialAllowed = true;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30388)) != null)
					{
						this.IsActivationAllowed = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30430)));
					}
					else
					{
						this.IsActivationAllowed = true;
					}
				}
				catch
				{
					this.IsActivationAllowed = true;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30472)) != null)
					{
						this.ShowReminder = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30510)));
					}
					else
					{
						this.ShowReminder = true;
					}
				}
				catch
				{
					this.ShowReminder = true;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30548)) != null)
					{
						this.IsTrial = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30602)));
					}
					else
					{
						this.IsTrial = false;
					}
				}
				catch
				{
					this.IsTrial = false;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30656)) != null)
					{
						// Enum.Parse is case-sensitive and also accepts numeric text, so a number
						// outside the defined values still produces a LicenseMode.
						this.Mode = (LicenseTypes.LicenseMode)Enum.Parse(typeof(LicenseTypes.LicenseMode), entry.GetValue(ResourceStrings.StringLookup.GetString(30706)));
					}
					else
					{
						this.Mode = LicenseTypes.LicenseMode.Trial_Days;
					}
				}
				catch
				{
					this.Mode = LicenseTypes.LicenseMode.Trial_Days;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30756)) != null)
					{
						// Non-numeric text makes Convert.ToInt32 throw FormatException, and Level
						// falls back to 1.
						this.Level = Convert.ToInt32(entry.GetValue(ResourceStrings.StringLookup.GetString(30806)));
					}
					else
					{
						this.Level = 1;
					}
				}
				catch
				{
					this.Level = 1;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30856)) != null)
					{
						this.IsOffline = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(30918)));
					}
					else
					{
						this.IsOffline = false;
					}
				}
				catch
				{
					this.IsOffline = false;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(30980)) != null)
					{
						this.UseDefaultKey = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(31052)));
					}
					else
					{
						this.UseDefaultKey = true;
					}
				}
				catch
				{
					this.UseDefaultKey = true;
				}
				// KeyBytes comes from a Base64 row only when UseDefaultKey ended up false. A
				// missing row passes null to Convert.FromBase64String, which throws
				// ArgumentNullException out of LoadSettings.
				if (!this.UseDefaultKey)
				{
					this.KeyBytes = Convert.FromBase64String(entry.GetValue(ResourceStrings.StringLookup.GetString(31124)));
				}
				else
				{
					this.KeyBytes = new Codec.LicenseKey().ToBytes();
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(31172)) != null)
					{
						this.IsLocked = bool.Parse(entry.GetValue(ResourceStrings.StringLookup.GetString(31252)));
					}
					else
					{
						this.IsLocked = false;
					}
				}
				catch
				{
					this.IsLocked = false;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(31332)) != null)
					{
						this.MaxRuns = Convert.ToInt32(entry.GetValue(ResourceStrings.StringLookup.GetString(31380)));
					}
					else
					{
						this.MaxRuns = 1;
					}
				}
				catch
				{
					this.MaxRuns = 1;
				}
				try
				{
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(31428)) != null)
					{
						this.GraceDays = Convert.ToInt32(entry.GetValue(ResourceStrings.StringLookup.GetString(31486)));
					}
					else
					{
						this.GraceDays = 5;
					}
				}
				catch
				{
					this.GraceDays = 5;
				}
				try
				{
					// A missing row stores null here. The empty string is used only when the
					// lookup throws.
					this.Message = entry.GetValue(ResourceStrings.StringLookup.GetString(31544));
				}
				catch
				{
					this.Message = "";
				}
				try
				{
					// Document is reset first, so a missing or malformed row leaves it null rather
					// than holding a previously loaded document.
					this.Document = null;
					if (entry.GetValue(ResourceStrings.StringLookup.GetString(31588)) != null)
					{
						string text = entry.GetValue(ResourceStrings.StringLookup.GetString(31628));
						// Each three-digit decimal group becomes one byte, so "072101" gives {72,
						// 101}. Integer division drops a trailing one or two characters: seven
						// characters yield two bytes. A group above 255 makes Convert.ToByte
						// throw, and Document stays null.
						byte[] array = new byte[text.Length / 3];
						for (int i = 0; i < array.Length; i++)
						{
							string s4 = text.Substring(i * 3, 3);
							array[i] = Convert.ToByte(s4);
						}
						MemoryStream memoryStream = new MemoryStream();
						memoryStream.Write(array, 0, array.Length);
						// The stream is rewound so HardwareInfo parses from the first byte.
						memoryStream.Position = 0L;
						this.Document = new Codec.HardwareInfo(memoryStream);
					}
				}
				catch
				{
				}
				try
				{
					// Properties is cleared before the value is read. If the row is missing, Split
					// throws and the collection is left empty.
					this.Properties.Clear();
					string[] array2 = entry.GetValue(ResourceStrings.StringLookup.GetString(31668)).Split(new char[]
					{
						'|'
					});
					// Parts alternate key and value, and a lone trailing part is ignored: "a|b|c"
					// gives one pair. An exception partway through keeps the pairs already added.
					for (int i = 0; i < array2.Length / 2; i++)
					{
						this.Properties.Add(array2[i * 2].Replace(ResourceStrings.StringLookup.GetString(31726), ResourceStrings.StringLookup.GetString(31742)).Replace(ResourceStrings.StringLookup.GetString(31748), ResourceStrings.StringLookup.GetString(31764)), array2[i * 2 + 1].Replace(ResourceStrings.StringLookup.GetString(31770), ResourceStrings.StringLookup.GetString(31786)).Replace(ResourceStrings.StringLookup.GetString(31792), ResourceStrings.StringLookup.GetString(31808)));
					}
				}
				catch
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void LoadFromBytes(byte[] data)
			{
				// Decodes an in-memory blob and applies it through ApplyDocument. Unlike the other
				// loaders, it checks no flag and rebases no paths.
				MemoryStream memoryStream = new MemoryStream();
				memoryStream.Write(data, 0, data.Length);
				Codec codec = new Codec();
				// DecryptStream reads the encoded bytes written above. Its output is copied into a second
				// stream and rewound before being parsed as a document.
				byte[] array = codec.DecryptStream(memoryStream, true);
				MemoryStream memoryStream2 = new MemoryStream(array.Length);
				memoryStream2.Position = 0L;
				memoryStream2.Write(array, 0, array.Length);
				memoryStream2.Position = 0L;
				Codec.HardwareInfo document = new Codec.HardwareInfo(memoryStream2);
				// The second stream is closed before ApplyDocument runs, so the HardwareInfo
				// constructor must have consumed it completely.
				memoryStream2.Close();
				this.ApplyDocument(document);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void LoadFromFile(string path)
			{
				// This loader does its work only when its flag is set. LoadSettings,
				// LoadFromBuffer and InitFromPath instead return when their flag is set.
				if (ResourceStrings.StringLookup.IsFlagSet(272))
				{
					FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
					fileStream.Position = 0L;
					byte[] array = new byte[fileStream.Length];
					fileStream.Read(array, 0, array.Length);
					fileStream.Close();
					MemoryStream memoryStream = new MemoryStream();
					memoryStream.Write(array, 0, array.Length);
					Codec codec = new Codec();
					byte[] array2 = codec.DecryptStream(memoryStream, true);
					MemoryStream memoryStream2 = new MemoryStream(array2.Length);
					memoryStream2.Position = 0L;
					memoryStream2.Write(array2, 0, array2.Length);
					memoryStream2.Position = 0L;
					Codec.HardwareInfo document = new Codec.HardwareInfo(memoryStream2);
					memoryStream2.Close();
					this.ApplyDocument(document);
					// After the rows are applied, each non-empty path field is rebased against the
					// license file's own path via ResolvePath. Empty paths stay empty. These six
					// fields must be non-null at this point, since Length is read directly.
					if (this.ApplicationPath.Length > 0)
					{
						this.ApplicationPath = this.ResolvePath(path, this.ApplicationPath);
					}
					if (this.DataPath.Length > 0)
					{
						this.DataPath = this.ResolvePath(path, this.DataPath);
					}
					if (this.ConfigPath.Length > 0)
					{
						this.ConfigPath = this.ResolvePath(path, this.ConfigPath);
					}
					if (this.LogPath.Length > 0)
					{
						this.LogPath = this.ResolvePath(path, this.LogPath);
					}
					if (this.BackupPath.Length > 0)
					{
						this.BackupPath = this.ResolvePath(path, this.BackupPath);
					}
					if (this.TempPath.Length > 0)
					{
						this.TempPath = this.ResolvePath(path, this.TempPath);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void LoadFromBuffer(byte[] buffer)
			{
				// A set flag skips decoding entirely, and all fields keep their values.
				if (ResourceStrings.StringLookup.IsFlagSet(276))
				{
					return;
				}
				MemoryStream memoryStream = new MemoryStream();
				memoryStream.Write(buffer, 0, buffer.Length);
				Codec codec = new Codec();
				byte[] array = codec.DecryptStream(memoryStream, true);
				MemoryStream memoryStream2 = new MemoryStream(array.Length);
				memoryStream2.Position = 0L;
				memoryStream2.Write(array, 0, array.Length);
				memoryStream2.Position = 0L;
				Codec.HardwareInfo document = new Codec.HardwareInfo(memoryStream2);
				memoryStream2.Close();
				this.ApplyDocument(document);
			}

			/// <summary>
			/// Does nothing unless flag 280 is set. Unprotected data is read with LoadSettings
			/// rather than ApplyDocument, so it uses LoadSettings' defaults for missing rows.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ReadLicense(byte[] data, bool isProtected, Codec.LicenseInfo signer)
			{
				if (ResourceStrings.StringLookup.IsFlagSet(280))
				{
					// In protected mode the outer document wraps a payload and its signature. Only
					// a payload that verifies against signer's key is read.
					if (isProtected)
					{
						MemoryStream memoryStream = new MemoryStream();
						memoryStream.Write(data, 0, data.Length);
						Codec codec = new Codec();
						byte[] array = codec.DecryptStream(memoryStream, true);
						MemoryStream memoryStream2 = new MemoryStream(array.Length);
						memoryStream2.Position = 0L;
						memoryStream2.Write(array, 0, array.Length);
						memoryStream2.Position = 0L;
						Codec.HardwareInfo document = new Codec.HardwareInfo(memoryStream2);
						memoryStream2.Close();
						// The payload and signature rows are Base64. A missing or malformed row
						// throws out of ReadLicense, and ReadLicenseFile and TryReadLicense catch
						// that and reset Key.
						Codec.HardwareEntry entry = document.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(31814));
						byte[] payload = Convert.FromBase64String(entry.GetValue(ResourceStrings.StringLookup.GetString(31862)));
						byte[] signature = Convert.FromBase64String(entry.GetValue(ResourceStrings.StringLookup.GetString(31892)));
						// The verification key comes from signer, which may be this same instance
						// or another one.
						if (Codec.LicenseKey.Verify(signer.Key.GetItems(), payload, signature))
						{
							// The verified payload is read again with isProtected set to false, so the inner
							// call goes straight to LoadSettings and cannot recurse a second time.
							this.ReadLicense(payload, false, signer);
						}
						else
						{
							// On a failed check only Key is reset. Its old items are cleared
							// before the replacement, and every other field keeps its previous
							// value.
							if (this.Key != null && this.Key.GetItems() != null)
							{
								this.Key.GetItems().Clear();
							}
							this.Key = new Codec.LicenseKey();
						}
						// The inner call ends by setting IsProtected to false, and this assignment
						// then sets it back to true, so a verified protected read finishes with
						// IsProtected true.
						this.IsProtected = isProtected;
						return;
					}
					MemoryStream memoryStream3 = new MemoryStream();
					memoryStream3.Write(data, 0, data.Length);
					Codec codec2 = new Codec();
					byte[] array4 = codec2.DecryptStream(memoryStream3, true);
					MemoryStream memoryStream4 = new MemoryStream(array4.Length);
					memoryStream4.Position = 0L;
					memoryStream4.Write(array4, 0, array4.Length);
					memoryStream4.Position = 0L;
					Codec.HardwareInfo document2 = new Codec.HardwareInfo(memoryStream4);
					memoryStream4.Close();
					this.LoadSettings(document2);
					this.IsProtected = isProtected;
				}
			}

			/// <summary>
			/// Runs the same decode pipeline as the loaders but returns the parsed document without
			/// applying it to any field.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Codec.HardwareInfo DecodeDocument(byte[] data)
			{
				MemoryStream memoryStream = new MemoryStream();
				memoryStream.Write(data, 0, data.Length);
				Codec codec = new Codec();
				byte[] array = codec.DecryptStream(memoryStream, true);
				MemoryStream memoryStream2 = new MemoryStream(array.Length);
				memoryStream2.Position = 0L;
				memoryStream2.Write(array, 0, array.Length);
				memoryStream2.Position = 0L;
				Codec.HardwareInfo result = new Codec.HardwareInfo(memoryStream2);
				return result;
			}

			/// <summary>
			/// Any failure while opening, reading, decoding or verifying resets only Key. Fields
			/// that LoadSettings had already assigned before the failure stay as set.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ReadLicenseFile(string path, bool isProtected, Codec.LicenseInfo signer)
			{
				try
				{
					FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
					fileStream.Position = 0L;
					byte[] array = new byte[fileStream.Length];
					fileStream.Read(array, 0, array.Length);
					fileStream.Close();
					this.ReadLicense(array, isProtected, signer);
				}
				catch
				{
					if (this.Key != null && this.Key.GetItems() != null)
					{
						this.Key.GetItems().Clear();
					}
					this.Key = new Codec.LicenseKey();
				}
			}

			/// <summary>
			/// Wraps ReadLicense for in-memory data and resets Key on any exception, as
			/// ReadLicenseFile does for files.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void TryReadLicense(byte[] data, bool isProtected, Codec.LicenseInfo signer)
			{
				try
				{
					this.ReadLicense(data, isProtected, signer);
				}
				catch
				{
					if (this.Key != null && this.Key.GetItems() != null)
					{
						this.Key.GetItems().Clear();
					}
					this.Key = new Codec.LicenseKey();
				}
			}

			/// <summary>
			/// Reads the whole file and decodes it through DecodeDocument. Unlike ReadLicenseFile,
			/// it lets exceptions reach the caller.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Codec.HardwareInfo OpenDocument(string path)
			{
				FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
				fileStream.Position = 0L;
				byte[] array = new byte[fileStream.Length];
				fileStream.Read(array, 0, array.Length);
				fileStream.Close();
				return this.DecodeDocument(array);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void InitFromPath(string path)
			{
				// A set flag skips loading and path rebasing alike.
				if (ResourceStrings.StringLookup.IsFlagSet(284))
				{
					return;
				}
				// Here the path is passed straight to HardwareInfo with no DecryptStream step, so the
				// file is expected to be unencoded. The same path is then used as the base for
				// resolving the stored paths.
				this.ApplyDocument(new Codec.HardwareInfo(path));
				if (this.ApplicationPath.Length > 0)
				{
					this.ApplicationPath = this.ResolvePath(path, this.ApplicationPath);
				}
				if (this.DataPath.Length > 0)
				{
					this.DataPath = this.ResolvePath(path, this.DataPath);
				}
				if (this.ConfigPath.Length > 0)
				{
					this.ConfigPath = this.ResolvePath(path, this.ConfigPath);
				}
				if (this.LogPath.Length > 0)
				{
					this.LogPath = this.ResolvePath(path, this.LogPath);
				}
				if (this.BackupPath.Length > 0)
				{
					this.BackupPath = this.ResolvePath(path, this.BackupPath);
				}
				if (this.TempPath.Length > 0)
				{
					this.TempPath = this.ResolvePath(path, this.TempPath);
				}
			}

			/// <summary>
			/// Reads back the rows that BuildReport(false, false) writes. As in LoadSettings, a row
			/// that is missing or does not parse leaves its field as it was.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ApplyDocument(Codec.HardwareInfo document)
			{
				// Rows come from three sections, each picked by SelectEntry in turn. A missing
				// section makes every ReadRow for it a no-op, because the resulting exception is
				// swallowed.
				Codec.HardwareEntry entry = document.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(12772));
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
					// Unlike in LoadSettings, this Key.SetValue call is guarded, so a bad or
					// missing row leaves Key as it was.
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
				// The second section holds state that LoadSettings also reads, such as
				// IsRegistered and Mode. Here, though, a missing row keeps the current value
				// instead of applying LoadSettings' defaults.
				entry = document.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(15772));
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
				entry = document.GetRoot().SelectEntry(ResourceStrings.StringLookup.GetString(18054));
				ReadRow(entry, 18072, ParseText, ref Caption);
				ReadRow(entry, 18106, ParseText, ref Subtitle);
				ReadRow(entry, 18148, ParseText, ref Font);
				ReadRow(entry, 18198, ParseText, ref Encoding);
				ReadRow(entry, 18238, ParseText, ref Culture);
				ReadRow(entry, 18360, ParseText, ref TimeZone);
				ReadRow(entry, 18412, ParseText, ref Template);
				ReadRow(entry, 18460, ParseText, ref Theme);
				// The two color fields go through Codec.KeyFormatter.DigitsToColor as their
				// converter. As with every other row, any exception it throws is swallowed.
				ReadRow(entry, 18524, Codec.KeyFormatter.DigitsToColor, ref ForeColor);
				ReadRow(entry, 18584, Codec.KeyFormatter.DigitsToColor, ref BackColor);
				ReadRow(entry, 18640, ParseText, ref Message);
			}

			/// <summary>
			/// T is inferred from the field, so bool.Parse, Convert.ToInt32 and the local parsers
			/// all convert as Converter&lt;string, T&gt;. The field is assigned only after parse
			/// returns. For example, "abc" read with Convert.ToInt32 throws FormatException and
			/// leaves Priority unchanged.
			/// </summary>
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

			/// <summary>
			/// An identity converter that lets string fields share ReadRow. Null text never reaches
			/// it, because ReadRow checks for null first.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private static string ParseText(string text)
			{
				return text;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static LicenseTypes.LicenseMode ParseMode(string text)
			{
				// Enum.Parse is case-sensitive and accepts numeric text, including values that no
				// LicenseMode member defines.
				return (LicenseTypes.LicenseMode)Enum.Parse(typeof(LicenseTypes.LicenseMode), text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static DateTime ParseDate(string text)
			{
				// "yyyymmdd", as LoadSettings reads IssueDate.
				return new DateTime(Convert.ToInt32(text.Substring(0, 4)), Convert.ToInt32(text.Substring(4, 2)), Convert.ToInt32(text.Substring(6, 2)));
			}

			/// <summary>
			/// Only LoadSettings assigns this field, with true when its row is missing or
			/// unparsable. ApplyDocument never reads it.
			/// </summary>
			public bool IsActivationAllowed;
		}
	}
}
