/*
 * Turns this license object's state into a Codec.HardwareInfo holding three Codec.HardwareEntry
 * groups, added in that order. Each row pairs a label, looked up by number from
 * ResourceStrings.StringLookup, with a value that is mostly the ToString() of one property. The
 * two flags change only how the license key row is written; every other row is built the same way
 * on each call.
 */
using System;
using System.Text;
using System.Management;
using System.Net.Sockets;
using System.IO.Ports;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Data;
using System.Runtime.CompilerServices;
namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		internal sealed partial class LicenseInfo
		{
			/// <summary>
			/// Builds the report in three passes, each filling one entry and adding it to the
			/// result before the next starts. NoInlining keeps the JIT from inlining this method
			/// into its callers. Any reference-typed property read through ToString() here must be
			/// non-null, or the call throws a NullReferenceException partway through and no report
			/// is returned.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Codec.HardwareInfo BuildReport
			(bool encryptedKey,
			bool compressedKey)
			{
				// The result starts empty and only gains entries through GetEntries().Add, so a
				// caller sees all three groups or, on an exception, nothing.
				Codec.HardwareInfo result = new Codec.HardwareInfo();
				// The constructor's string is this group's heading, looked up the same way as
				// every row label below.
				Codec.HardwareEntry entry = new Codec.HardwareEntry(ResourceStrings.StringLookup.GetString(12772));
				// Every AddValue call in this method passes an empty third argument, so only the
				// label and value differ from row to row.
				entry.AddValue(ResourceStrings.StringLookup.GetString(12808), this.IsEnabled.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(12870), this.Debug.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(12926), this.IsProtected.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(12958), this.Silent.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(12998), this.DataPath.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13034), this.ConfigPath.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13054), this.LogPath.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13074), this.Description.ToString(), "");
				// This row and the next carry a label but an empty value. They keep a fixed place
				// in the group without reading any property.
				entry.AddValue(ResourceStrings.StringLookup.GetString(13102), "", "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13170), "", "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13250), this.Printable.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13292), this.Centered.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13332), this.Encrypted.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13376), this.Signed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13414), this.Hidden.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13488), this.ReadOnly.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13538), this.Archived.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13576), this.Locked.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13622), this.Shared.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13658), this.Temporary.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13696), this.Visible.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13742), this.Sealed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13780), this.Indexed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13816), this.Cached.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13858), this.Mirrored.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13896), this.Validated.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13928), this.Migrated.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(13960), this.Exported.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14036), this.Numbered.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14100), this.Imported.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14150), this.Published.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14214), this.Approved.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14282), this.Priority.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14362), this.Pinned.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14458), this.Rotated.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14544), this.Bordered.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14596), this.Compressed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14648), this.Starred.ToString(), "");
				// Here and in the next row the value is a second looked-up string rather than a
				// property, so these two rows read the same on every call.
				entry.AddValue(ResourceStrings.StringLookup.GetString(14710), ResourceStrings.StringLookup.GetString(14772), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14786), ResourceStrings.StringLookup.GetString(14842), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14854), this.Gridded.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(14946), this.Source.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15016), this.Header.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15070), this.Prefix.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15096), this.ApplicationPath.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15136), this.Separator.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15176), this.BackupPath.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15244), this.TempPath.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15294), this.Scaled.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15354), this.Shaded.ToString(), "");
				// There are three ways to write the license key. With encryptedKey set, the key's encrypted
				// bytes are each formatted and joined with no separator. With it clear and compressedKey set,
				// the compressed form is used. With both clear, the key's ToString() is used.
				// Exactly one key row is ever added.
				if (encryptedKey)
				{
					// The text is built up byte by byte, so an empty encrypted byte array leaves
					// it empty and the key row still gets added with an empty value.
					string text = "";
					// GetEncryptedBytes() is called again in the loop bound and in the index on
					// each pass. It must return the same bytes on every call for the joined text
					// to match one key.
					for (int i = 0; i < this.Key.GetEncryptedBytes().Length; i++)
					{
						// Each byte is formatted with the same looked-up format string and
						// appended with nothing between bytes. The row's width therefore depends
						// on that format and on the byte count.
						text += this.Key.GetEncryptedBytes()[i].ToString(ResourceStrings.StringLookup.GetString(15394));
					}
					// The key row is added at this point, so it sits between the fixed rows above
					// and the Footer row below whichever branch runs.
					entry.AddValue(ResourceStrings.StringLookup.GetString(15402), text.ToString(), "");
				}
				else
				{
					if (compressedKey)
					{
						// ToCompressedBytes() is passed to AddValue directly, with no per-byte
						// formatting like the encrypted branch uses.
						entry.AddValue(ResourceStrings.StringLookup.GetString(15424), this.Key.ToCompressedBytes(), "");
					}
					else
					{
						// This is the fallback when neither flag is set.
						entry.AddValue(ResourceStrings.StringLookup.GetString(15446), this.Key.ToString(), "");
					}
				}
				// The Footer and Label rows come after the key row in every branch, so the key
				// row's position within the group doesn't depend on the flags.
				entry.AddValue(ResourceStrings.StringLookup.GetString(15468), this.Footer.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15510), this.Label.ToString(), "");
				// The loop collects all of Properties into one row value. An empty dictionary
				// leaves it empty and the row is still added.
				string properties = "";
				// Pairs come in the dictionary enumerator's order, so the order of pairs in the
				// text follows that enumerator, not insertion or sort order.
				System.Collections.IDictionaryEnumerator enumerator = this.Properties.GetEnumerator();
				while (enumerator.MoveNext())
				{
					// Each pass concatenates five pieces: the text so far, the escaped key, a
					// looked-up separator, the escaped value and a looked-up terminator. The pairs
					// are appended one after another.
					string[] parts = new string[5];
					parts[0] = properties;
					// The key gets two Replace passes in sequence, so the second one also sees
					// whatever the first produced. The value goes through the same treatment two
					// lines down.
					parts[1] = enumerator.Key.ToString().Replace(ResourceStrings.StringLookup.GetString(15538), ResourceStrings.StringLookup.GetString(15544)).Replace(ResourceStrings.StringLookup.GetString(15560), ResourceStrings.StringLookup.GetString(15566));
					parts[2] = ResourceStrings.StringLookup.GetString(15582);
					// A null value in the dictionary makes Value.ToString() throw here.
					parts[3] = enumerator.Value.ToString().Replace(ResourceStrings.StringLookup.GetString(15588), ResourceStrings.StringLookup.GetString(15594)).Replace(ResourceStrings.StringLookup.GetString(15610), ResourceStrings.StringLookup.GetString(15616));
					parts[4] = ResourceStrings.StringLookup.GetString(15632);
					// string.Concat builds a fresh string on every pass. The text grows by one
					// pair each time through the loop.
					properties = string.Concat(parts);
				}
				// This last Replace runs over the whole joined text, including the separators and
				// terminators added in the loop, not just the keys and values.
				properties = properties.Replace(ResourceStrings.StringLookup.GetString(15638), ResourceStrings.StringLookup.GetString(15644));
				// The joined properties text goes in as a single row, so however many pairs there
				// are, the group gains exactly one row here.
				entry.AddValue(ResourceStrings.StringLookup.GetString(15650), properties, "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15708), this.Logged.ToString(), "");
				// The first group is added to the result before the variable is pointed at a new
				// entry. Moving this line below the reassignment would drop the first group and
				// add the second group twice.
				result.GetEntries().Add(entry);
				// The second group starts here. Its rows are added to the new entry only.
				entry = new Codec.HardwareEntry(ResourceStrings.StringLookup.GetString(15772));
				entry.AddValue(ResourceStrings.StringLookup.GetString(15802), this.Justified.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15852), this.Collapsed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15902), this.Wrapped.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(15954), this.Aligned.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16006), this.Expanded.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16068), this.Italic.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16136), this.Underline.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16200), this.Strikethrough.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16266), this.Filtered.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16352), this.Modified.ToString(), "");
				// This row's value is always the ToString() of the constant false, whatever the
				// object's state.
				entry.AddValue(ResourceStrings.StringLookup.GetString(16410), false.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16454), this.IsRegistered.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16492), this.IsTrialAllowed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16530), this.IsExpired.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16572), this.ShowReminder.ToString(), "");
				// This row reads Modified again, so it always shows the same value as the row ten
				// lines above.
				entry.AddValue(ResourceStrings.StringLookup.GetString(16610), this.Modified.ToString(), "");
				// The date is built from year, month and day, each formatted with its own
				// looked-up format string and joined with no separator. The three parts must keep
				// this order.
				entry.AddValue(ResourceStrings.StringLookup.GetString(16652), this.CreatedOn.Year.ToString(ResourceStrings.StringLookup.GetString(16712)) + this.CreatedOn.Month.ToString(ResourceStrings.StringLookup.GetString(16720)) + this.CreatedOn.Day.ToString(ResourceStrings.StringLookup.GetString(16728)), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16736), this.Tagged.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16784), this.Pending.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16840), this.Closed.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16914), this.Layout.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(16958), this.Columns.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17002), this.Rows.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17044), this.Width.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17096), this.Height.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17164), this.MaxRuns.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17212), this.GraceDays.ToString(), "");
				// A second row built from CreatedOn, using a separate set of format strings. It
				// can differ from the earlier CreatedOn row only if those strings differ.
				entry.AddValue(ResourceStrings.StringLookup.GetString(17270), this.CreatedOn.Year.ToString(ResourceStrings.StringLookup.GetString(17314)) + this.CreatedOn.Month.ToString(ResourceStrings.StringLookup.GetString(17322)) + this.CreatedOn.Day.ToString(ResourceStrings.StringLookup.GetString(17330)), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17338), this.Bold.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17412), this.Notes.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17498), this.IsOffline.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17560), this.UseDefaultKey.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17632), this.IsLocked.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17712), this.IsBlocked.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17762), this.IsTrial.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17816), this.Mode.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17866), this.Level.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(17916), this.IsPaused.ToString(), "");
				// IssueDate is formatted in the same year, month, day pattern, closing the second
				// group.
				entry.AddValue(ResourceStrings.StringLookup.GetString(17980), this.IssueDate.Year.ToString(ResourceStrings.StringLookup.GetString(18030)) + this.IssueDate.Month.ToString(ResourceStrings.StringLookup.GetString(18038)) + this.IssueDate.Day.ToString(ResourceStrings.StringLookup.GetString(18046)), "");
				// The second group is added before the variable is reused for the third.
				result.GetEntries().Add(entry);
				// The third group covers the rows from Caption through Message.
				entry = new Codec.HardwareEntry(ResourceStrings.StringLookup.GetString(18054));
				entry.AddValue(ResourceStrings.StringLookup.GetString(18072), this.Caption.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18106), this.Subtitle.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18148), this.Font.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18198), this.Encoding.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18238), this.Culture.ToString(), "");
				// Like the two empty rows in the first group, this row has a label and an empty
				// value.
				entry.AddValue(ResourceStrings.StringLookup.GetString(18288), "", "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18360), this.TimeZone.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18412), this.Template.ToString(), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18460), this.Theme.ToString(), "");
				// Both colour rows go through Codec.KeyFormatter.ColorToDigits rather than
				// ToString(), so their text comes from that method.
				entry.AddValue(ResourceStrings.StringLookup.GetString(18524), Codec.KeyFormatter.ColorToDigits(this.ForeColor), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18584), Codec.KeyFormatter.ColorToDigits(this.BackColor), "");
				entry.AddValue(ResourceStrings.StringLookup.GetString(18640), this.Message.ToString(), "");
				// The third group is added last, leaving the result with three entries in order.
				result.GetEntries().Add(entry);
				// The same HardwareInfo that collected all three groups is returned.
				return result;
			}
		}
	}
}
