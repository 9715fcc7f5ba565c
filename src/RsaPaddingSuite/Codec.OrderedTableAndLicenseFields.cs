/*
 * Defines an insertion-ordered dictionary, its enumerator and a holder of license fields.
 * OrderedTable keeps every pair twice: in a Hashtable for lookup by key and in an ArrayList of
 * DictionaryEntry for order. Each method that changes the table updates both stores so that they
 * hold the same keys. OrderedTableEnumerator reads that same ArrayList directly, not a snapshot of
 * it. LicenseInfo is a plain field holder whose constructor fills the strings with empty values,
 * draws a random salt and sets the license defaults.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		internal sealed class OrderedTable : IDictionary, ICollection, IEnumerable
		{
			/// <summary>
			/// Serves lookups by key and rejects duplicate or null keys on Add and Insert.
			/// </summary>
			private Hashtable hashtable;

			/// <summary>
			/// Holds DictionaryEntry items in insertion order; Count, Keys, Values, the index
			/// methods and enumeration all read this list.
			/// </summary>
			private ArrayList entries;

			public int Count
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return entries.Count;
				}
			}

			public bool IsFixedSize
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			public bool IsReadOnly
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public object GetValueAt(int index)
			{
				// There is no range check here; an index out of range makes the ArrayList throw
				// ArgumentOutOfRangeException.
				return ((DictionaryEntry)entries[index]).Value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetValueAt(int index, object value)
			{
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				// The key is kept and a new entry is stored, because DictionaryEntry is a struct
				// and the copy read from the list cannot be changed in place.
				object key = ((DictionaryEntry)entries[index]).Key;
				entries[index] = new DictionaryEntry(key, value);
				// The Hashtable gets the same value so that a lookup by key agrees with the entry
				// at this index.
				hashtable[key] = value;
			}

			public object this[object key]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// A missing key returns null, as Hashtable does, rather than throwing.
					return hashtable[key];
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					if (hashtable.Contains(key))
					{
						hashtable[key] = value;
						// IndexOf scans the list, so replacing a value costs time in proportion to
						// Count; the entry keeps its position.
						entries[this.IndexOf(key)] = new DictionaryEntry(key, value);
					}
					else
					{
						// A new key is appended at the end, as with Add.
						Add(key, value);
					}
				}
			}

			public ICollection Keys
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Keys and Values build a new list on each call, in insertion order, so
					// changing that list leaves the table as it is.
					ArrayList arrayList = new ArrayList();
					int i = 0;
					while (i < entries.Count)
					{
						arrayList.Add(((DictionaryEntry)entries[i]).Key);
						i++;
					}
					return arrayList;
				}
			}

			public ICollection Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					ArrayList arrayList = new ArrayList();
					int i = 0;
					while (i < entries.Count)
					{
						arrayList.Add(((DictionaryEntry)entries[i]).Value);
						i++;
					}
					return arrayList;
				}
			}

			public object SyncRoot
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Add(object key, object value)
			{
				// The Hashtable is filled first: a duplicate or null key makes it throw before the
				// list is touched, so the two stores stay in step.
				hashtable.Add(key, value);
				entries.Add(new DictionaryEntry(key, value));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Clear()
			{
				hashtable.Clear();
				entries.Clear();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool Contains(object key)
			{
				return hashtable.Contains(key);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyTo(Array array, int index)
			{
				// Copies the DictionaryEntry values in insertion order.
				entries.CopyTo(array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyEntriesTo(DictionaryEntry[] array, int index)
			{
				entries.CopyTo(array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Insert(int index, object key, object value)
			{
				// An index equal to Count appends; with three entries, index 3 places the pair
				// last.
				if (index > Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				// A duplicate key throws here, before the list changes.
				hashtable.Add(key, value);
				entries.Insert(index, new DictionaryEntry(key, value));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Remove(object key)
			{
				// A key that is not present changes nothing: Hashtable.Remove ignores it and
				// IndexOf returns -1.
				hashtable.Remove(key);
				int index = this.IndexOf(key);
				if (index >= 0)
				{
					entries.RemoveAt(index);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void RemoveAt(int index)
			{
				if (index >= Count)
				{
					throw new ArgumentOutOfRangeException("\n");
				}
				// The key is read from the entry before the entry is removed, so that the matching
				// Hashtable entry can be dropped too.
				hashtable.Remove(((DictionaryEntry)entries[index]).Key);
				entries.RemoveAt(index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IEnumerator GetEnumerator()
			{
				// Each call makes a new enumerator at position -1 over the live list, so MoveNext
				// must succeed before the first read.
				return new OrderedTableEnumerator(entries);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			IDictionaryEnumerator IDictionary.GetEnumerator()
			{
				return new OrderedTableEnumerator(entries);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new OrderedTableEnumerator(entries);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private int IndexOf(object key)
			{
				for (int i = 0; i < entries.Count; i++)
				{
					// A linear scan using Equals on the stored key; at most one entry can match,
					// since the Hashtable refuses duplicate keys.
					if (((DictionaryEntry)entries[i]).Key.Equals(key))
					{
						return i;
					}
				}
				return -1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public OrderedTable()
			{
				hashtable = new Hashtable();
				entries = new ArrayList();
			}
		}

		internal sealed class OrderedTableEnumerator : IDictionaryEnumerator, IEnumerator
		{
			private int position;

			private ArrayList entries;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal OrderedTableEnumerator(ArrayList list)
			{
				// -1 places the enumerator before the first entry, so Current and Entry throw
				// until MoveNext returns true.
				position = -1;
				entries = list;
			}

			object IEnumerator.Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// This also throws once MoveNext has returned false, when position has reached
					// Count.
					if (position < 0 || position >= entries.Count)
					{
						throw new InvalidOperationException();
					}
					return entries[position];
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public DictionaryEntry GetEntry()
			{
				if (position < 0 || position >= entries.Count)
				{
					throw new InvalidOperationException();
				}
				return (DictionaryEntry)entries[position];
			}

			public DictionaryEntry Entry
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.GetEntry();
				}
			}

			public object Key
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return Entry.Key;
				}
			}

			public object Value
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return Entry.Value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MoveNext()
			{
				// position keeps rising on each call past the end, so later calls keep returning
				// false until Reset sets it back to -1.
				position++;
				if (position >= entries.Count)
				{
					return false;
				}
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Reset()
			{
				position = -1;
			}
		}

		internal sealed partial class LicenseInfo
		{
			public bool IsEnabled;

			public bool Debug;

			public bool IsProtected;

			public bool Silent;

			public string DataPath;

			public string ConfigPath;

			public string LogPath;

			public string Description;

			public bool Compressed;

			public string Source;

			public bool Encrypted;

			public bool Signed;

			public bool Hidden;

			public bool ReadOnly;

			public bool Archived;

			public bool Locked;

			public bool Shared;

			public bool Temporary;

			public bool Visible;

			public bool Sealed;

			public bool Indexed;

			public bool Cached;

			public bool Mirrored;

			public bool Validated;

			public bool Migrated;

			public bool Exported;

			public bool Imported;

			public bool Published;

			public bool Approved;

			public int Priority;

			public bool Pinned;

			public bool Starred;

			public string BackupPath;

			public string TempPath;

			public bool Printable;

			public bool Centered;

			public bool Numbered;

			public bool Scaled;

			public bool Rotated;

			public bool Bordered;

			public bool Gridded;

			public bool Shaded;

			internal LicenseKey Key;

			public string Footer;

			public string Header;

			public string Prefix;

			public string ApplicationPath;

			public string Separator;

			public string Label;

			public bool Wrapped;

			public bool Aligned;

			public bool Justified;

			public bool Collapsed;

			public bool Expanded;

			public bool Filtered;

			public bool Modified;

			public DateTime CreatedOn;

			public string Notes;

			public bool IsActivated;

			public bool IsRegistered;

			public bool IsTrialAllowed;

			public bool IsExpired;

			public bool ShowReminder;

			public bool Pending;

			public bool Closed;

			public int Width;

			public int Height;

			public bool Tagged;

			public LicenseTypes.LicenseMode Layout;

			public int Columns;

			public int Rows;

			public int MaxRuns;

			public int GraceDays;

			public bool Bold;

			public string Caption;

			public string Subtitle;

			public bool Italic;

			public bool Underline;

			public bool Strikethrough;

			public string Font;

			public string Encoding;

			public string Culture;

			public string TimeZone;

			public string Template;

			public string Theme;

			public Color ForeColor;

			public Color BackColor;

			public bool IsOffline;

			public bool UseDefaultKey;

			public byte[] KeyBytes;

			public bool IsLocked;

			public bool IsBlocked;

			public HardwareInfo Document;

			public string Message;

			public bool IsPaused;

			public DateTime IssueDate;

			public bool IsTrial;

			public LicenseTypes.LicenseMode Mode;

			public int Level;

			public Hashtable Properties;

			public bool Logged;

			internal byte[] Salt;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public LicenseInfo()
			{
				// Every string field starts as an empty string rather than null.
				DataPath = ConfigPath = LogPath = Description = Source = BackupPath = TempPath = "";
				Footer = Header = Prefix = ApplicationPath = Separator = Label = Notes = "";
				Caption = Subtitle = Font = Encoding = Culture = TimeZone = Template = Theme = Message = "";
				Properties = new Hashtable();
				Key = new LicenseKey();
				Document = new HardwareInfo();
				// Each new instance gets its own 16 random bytes from the cryptographic generator.
				Salt = new byte[16];
				new RNGCryptoServiceProvider().GetBytes(Salt);
				CreatedOn = IssueDate = DateTime.Today;
				// The same defaults that LoadSettings falls back to.
				IsTrialAllowed = IsActivationAllowed = ShowReminder = true;
				Mode = Layout = LicenseTypes.LicenseMode.Trial_Days;
				Level = 1;
				UseDefaultKey = true;
				// KeyBytes comes from a second, fresh LicenseKey, not from the Key instance set
				// above.
				KeyBytes = new LicenseKey().ToBytes();
				MaxRuns = 1;
				GraceDays = 5;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ClearKey()
			{
				// Clear runs only when a key is set and GetItems returns a non-null value.
				// Otherwise nothing happens.
				if (Key != null && Key.GetItems() != null)
				{
					Key.GetItems().Clear();
				}
			}
		}
	}
}
