/*
 * Turns a license object into several serialized forms and writes them to files. ToNode gathers
 * the license's settings as named values in one entry of a new HardwareInfo document. ToBytes and
 * the other byte producers then save a document through a StreamWriter into a MemoryStream and
 * pass the stream to Codec.EncryptStream. The variants differ only in their source: ToNode,
 * BuildReport with different flags, a data-plus-signature entry, or an entry wrapping earlier
 * output with Salt. The file writers create or overwrite the target path, and SaveRelocated
 * rewrites six path properties relative to the destination for the length of one save.
 */
using System;
using System.Collections;
using System.IO;
using System.Management;
using System.Security.Principal;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace RsaPaddingSuite
{
    internal sealed partial class Codec
    {
        internal sealed partial class LicenseInfo
        {
            /// <summary>
            /// Builds a new HardwareInfo whose root gets one HardwareEntry, filled from the current
            /// properties in a fixed order, each with an empty third argument. Calling it has one
            /// side effect on the instance: KeyBytes is reassigned partway through, so every caller
            /// of ToBytes triggers that assignment too.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public HardwareInfo ToNode()
            {
                HardwareInfo document = new HardwareInfo();
                HardwareEntry settings = new HardwareEntry(ResourceStrings.StringLookup.GetString(18684));
                string keyDigits = "";
                // Key.ToBytes() is evaluated in the loop test and again in the body, so a key of n
                // bytes leads to 2n+1 calls. Each byte is formatted with a format string from the
                // lookup table and appended to keyDigits.
                for (int i = 0; i < Key.ToBytes().Length; i++)
                {
                    keyDigits += Key.ToBytes()[i].ToString(ResourceStrings.StringLookup.GetString(18720));
                }
                settings.AddValue(ResourceStrings.StringLookup.GetString(18728), keyDigits, "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(18750), IsPaused.ToString(), "");
                // Year, month and day are each formatted with their own lookup format and joined
                // with no separator. The stored date therefore has no delimiter, and only those
                // format strings fix where one field ends and the next begins.
                settings.AddValue(ResourceStrings.StringLookup.GetString(18792), IssueDate.Year.ToString(ResourceStrings.StringLookup.GetString(18852)) + IssueDate.Month.ToString(ResourceStrings.StringLookup.GetString(18860)) + IssueDate.Day.ToString(ResourceStrings.StringLookup.GetString(18868)), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(18876), IsBlocked.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(18926), IsRegistered.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(18964), IsTrialAllowed.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19002), IsActivationAllowed.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19044), ShowReminder.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19082), IsTrial.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19136), Mode.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19186), Level.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19236), IsOffline.ToString(), "");
                // KeyBytes is set from a newly constructed LicenseKey before being base64-encoded.
                // After ToNode returns, the instance holds that new value.
                KeyBytes = new LicenseKey().ToBytes();
                settings.AddValue(ResourceStrings.StringLookup.GetString(19298), Convert.ToBase64String(KeyBytes), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19346), UseDefaultKey.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19418), IsLocked.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19498), MaxRuns.ToString(), "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19546), GraceDays.ToString(), "");
                // The instance property Document is saved here, not the local document under
                // construction. Its bytes are hex-formatted one at a time into documentHex and
                // stored as a single value.
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                Document.Save(writer);
                byte[] documentBytes = stream.ToArray();
                string documentHex = "";
                for (int index = 0; index < documentBytes.Length; index++)
                {
                    documentHex += documentBytes[index].ToString(ResourceStrings.StringLookup.GetString(19604));
                }
                writer.Close();
                stream.Close();
                settings.AddValue(ResourceStrings.StringLookup.GetString(19612), documentHex, "");
                settings.AddValue(ResourceStrings.StringLookup.GetString(19652), Message, "");
                string custom = "";
                // Each Properties entry becomes key, separator, value and terminator, all built
                // from lookup strings. Both key and value first pass through two replacements.
                // ToString is called on every key and value, so a null value throws
                // NullReferenceException. An empty Properties leaves custom as an empty string,
                // which is still added.
                foreach (DictionaryEntry entry in Properties)
                {
                    custom += entry.Key.ToString().Replace(ResourceStrings.StringLookup.GetString(19696), ResourceStrings.StringLookup.GetString(19702)).Replace(ResourceStrings.StringLookup.GetString(19718), ResourceStrings.StringLookup.GetString(19724)) + ResourceStrings.StringLookup.GetString(19740) + entry.Value.ToString().Replace(ResourceStrings.StringLookup.GetString(19746), ResourceStrings.StringLookup.GetString(19752)).Replace(ResourceStrings.StringLookup.GetString(19768), ResourceStrings.StringLookup.GetString(19774)) + ResourceStrings.StringLookup.GetString(19790);
                }
                // This replacement runs over the whole joined string after the loop. It can
                // therefore also change the separators and terminators added inside the loop, not
                // only the keys and values.
                custom = custom.Replace(ResourceStrings.StringLookup.GetString(19796), ResourceStrings.StringLookup.GetString(19802));
                settings.AddValue(ResourceStrings.StringLookup.GetString(19808), custom, "");
                document.GetRoot().AddChild(settings);
                return document;
            }
            
            /// <summary>
            /// Follows the same save-and-encrypt sequence as ToBytes, but its source is
            /// BuildReport(false, false) instead of ToNode. ToSecureBytes and ToPortableBytes
            /// differ from it only by setting the first or the second BuildReport argument to true.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ToCompressedBytes()
            {
                HardwareInfo document = BuildReport(false, false);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                return codec.EncryptStream(stream, true);
            }

            /// <summary>
            /// Uses BuildReport(true, false) as its source; the rest matches ToCompressedBytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ToSecureBytes()
            {
                HardwareInfo document = BuildReport(true, false);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                return codec.EncryptStream(stream, true);
            }
            /// <summary>
            /// Uses BuildReport(false, true) as its source; the rest matches ToCompressedBytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ToPortableBytes()
            {
                HardwareInfo document = BuildReport(false, true);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                return codec.EncryptStream(stream, true);
            }
          
            /// <summary>
            /// Produces the base serialized form: ToNode's document is saved into memory and passed
            /// to EncryptStream with true. GetEncryptedBytes, SaveAs and ExportFile all start from
            /// this output.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ToBytes()
            {
                HardwareInfo document = ToNode();
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                return codec.EncryptStream(stream, true);
            }

            /// <summary>
            /// Unprotected licenses get the ToBytes output unchanged. Protected ones get a further
            /// layer: the ToBytes output is signed, then stored with its signature as two base64
            /// values of a new entry. That entry is saved and encrypted again with true, so the
            /// signed data ends up two encryption layers deep.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] GetEncryptedBytes()
            {
                if (!IsProtected)
                {
                    return ToBytes();
                }
                byte[] data = ToBytes();
                // The signature is computed over the already encrypted ToBytes output, not over
                // the unencrypted node.
                byte[] signature = LicenseKey.Sign(Key.GetSigningKey(), data);
                HardwareInfo document = new HardwareInfo();
                HardwareEntry entry = new HardwareEntry(ResourceStrings.StringLookup.GetString(19866));
                entry.AddValue(ResourceStrings.StringLookup.GetString(19914), Convert.ToBase64String(data), "");
                entry.AddValue(ResourceStrings.StringLookup.GetString(19944), Convert.ToBase64String(signature), "");
                document.GetRoot().AddChild(entry);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                byte[] result = codec.EncryptStream(stream, true);
                writer.Close();
                return result;
            }

            /// <summary>
            /// Static form of the save-and-encrypt sequence for a document the caller supplies.
            /// Save is called on document directly, so a null argument throws.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static byte[] SerializeNode(HardwareInfo document)
            {
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                return codec.EncryptStream(stream, true);
            }

            /// <summary>
            /// The file holds the ToBytes output inside a WrapBytes entry, which makes two
            /// EncryptStream passes: the inner one with true, the outer one with false.
            /// FileMode.Create truncates any existing file at path.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SaveAs(string path)
            {
                byte[] data = ToBytes();
                //Encrypt again
                data = WrapBytes(data);
                FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                file.Write(data, 0, data.Length);
                file.Close();
            }
            
            /// <summary>
            /// Stores the given bytes and the instance's Salt as two base64 values of a new entry,
            /// then saves and encrypts it. It is the only method here that passes false to
            /// EncryptStream. A null Salt makes Convert.ToBase64String throw ArgumentNullException
            /// before anything is encrypted.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] WrapBytes(byte[] data)
            {
                HardwareInfo document = new HardwareInfo();
                HardwareEntry entry = new HardwareEntry(ResourceStrings.StringLookup.GetString(19982));
                entry.AddValue(ResourceStrings.StringLookup.GetString(20030), Convert.ToBase64String(data), "");
                entry.AddValue(ResourceStrings.StringLookup.GetString(20060), Convert.ToBase64String(Salt), "");
                document.GetRoot().AddChild(entry);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.Save(writer);
                Codec codec = new Codec();
                return codec.EncryptStream(stream, false);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ExportFile(string path)
            {
                // If IsFlagSet(256) is not true, the method returns silently and writes no file.
                if (ResourceStrings.StringLookup.IsFlagSet(256) != true)
                {
                    return;
                }
                // Once the flag check passes, this repeats GetEncryptedBytes inline, so the
                // written file matches what that method returns for the same state.
                if (IsProtected)
                {
                    byte[] data = ToBytes();
                    byte[] signature = LicenseKey.Sign(Key.GetSigningKey(), data);
                    HardwareInfo document = new HardwareInfo();
                    HardwareEntry entry = new HardwareEntry(ResourceStrings.StringLookup.GetString(20098));
                    entry.AddValue(ResourceStrings.StringLookup.GetString(20146), Convert.ToBase64String(data), "");
                    entry.AddValue(ResourceStrings.StringLookup.GetString(20176), Convert.ToBase64String(signature), "");
                    document.GetRoot().AddChild(entry);
                    MemoryStream stream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(stream);
                    document.Save(writer);
                    Codec codec = new Codec();
                    byte[] result = codec.EncryptStream(stream, true);
                    writer.Close();
                    // The file is opened only after signing and encryption have finished, so an
                    // exception while building the bytes leaves any existing file at path
                    // untouched.
                    FileStream signedFile = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                    signedFile.Write(result, 0, result.Length);
                    signedFile.Close();
                }
                else
                {
                    byte[] bytes = ToBytes();
                    FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                    file.Write(bytes, 0, bytes.Length);
                    file.Close();
                }
            }
            /// <summary>
            /// Writes the ToCompressedBytes output with no flag check and no signing, overwriting
            /// any existing file at path.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void WriteCompressedFile(string path)
            {
                byte[] bytes = ToCompressedBytes();
                FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                file.Write(bytes, 0, bytes.Length);
                file.Close();
            }
            /// <summary>
            /// Returns path relative to basePath's directory when a case-insensitive substring
            /// match succeeds; otherwise, or on any exception, path comes back unchanged. Two
            /// lookup strings are removed from path only for the test, and the match uses IndexOf,
            /// so it is not a prefix test.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string MakeRelativePath(string basePath, string path)
            {
                try
                {
                    // Path.GetDirectoryName returns null for a root such as C:\, and the
                    // NullReferenceException from ToUpper then falls into the catch, which returns
                    // path as given.
                    if ((Path.GetDirectoryName(path.Replace(ResourceStrings.StringLookup.GetString(20214), "").Replace(ResourceStrings.StringLookup.GetString(20220), "")).ToUpper() + ResourceStrings.StringLookup.GetString(20226)).IndexOf((Path.GetDirectoryName(basePath) + ResourceStrings.StringLookup.GetString(20232)).ToUpper()) >= 0)
                    {
                        // The cut is applied to the original path, not the one with strings
                        // removed, and Trim strips backslashes at both ends. For example, with
                        // basePath C:\Lic\app.lic, the directory C:\Lic is 6 characters. A matched
                        // path C:\Lic\data\x.bin becomes \data\x.bin after the cut and data\x.bin
                        // after the trim.
                        return path.Substring(Path.GetDirectoryName(basePath).Length).Trim('\\');
                    }
                    else
                    {
                        return path;
                    }

                }
                catch
                {
                    return path;
                }
            }
            /// <summary>
            /// Counterpart to MakeRelativePath. A path starting with '&lt;' is returned as is, a
            /// path not rooted after two lookup removals is joined under basePath's directory, and
            /// a rooted path passes through. A null path skips the first test, throws in Replace,
            /// and the catch returns null.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string ResolvePath(string basePath, string path)
            {
                try
                {
                    if (path != null && path.Length > 0 && path[0] == '<')
                    {
                        return path;
                    }
                    if (!Path.IsPathRooted(path.Replace(ResourceStrings.StringLookup.GetString(20238), "").Replace(ResourceStrings.StringLookup.GetString(20244), "")))
                    {
                        // The join uses the original path with a single backslash. With basePath
                        // C:\Lic\app.lic and path data\x.bin, the result is C:\Lic\data\x.bin.
                        return Path.GetDirectoryName(basePath) + '\\' + path;
                    }
                    else
                    {
                        return path;
                    }

                }
                catch
                {
                    return path;
                }
            }
            /// <summary>
            /// Saves with six path properties rewritten relative to the destination file, then puts
            /// back the values captured at the start.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SaveRelocated(string path, bool compressed)
            {
                // When IsFlagSet(260) is true, the method returns before any path is rewritten, so
                // nothing is written and no state changes.
                if (ResourceStrings.StringLookup.IsFlagSet(260) == true)
                {
                    return;
                }
                string applicationPath = this.ApplicationPath;
                string dataPath = this.DataPath;
                string configPath = this.ConfigPath;
                string logPath = this.LogPath;
                string backupPath = this.BackupPath;
                // TempPath is trimmed before it is captured, so the trimmed value is what gets
                // restored at the end. The other five paths are restored exactly as they were.
                this.TempPath = this.TempPath.Trim();
                string tempPath = this.TempPath;
                // Only non-empty paths are rewritten, and a null property throws on Length. No
                // try/finally surrounds the rewrite and save, so an exception from here to the
                // save leaves the properties holding their rewritten values.
                if (ApplicationPath.Length > 0)
                {
                    ApplicationPath = this.MakeRelativePath(path, ApplicationPath);
                }
                if (DataPath.Length > 0)
                {
                    DataPath = this.MakeRelativePath(path, DataPath);
                }
                if (ConfigPath.Length > 0)
                {
                    ConfigPath = this.MakeRelativePath(path, ConfigPath);
                }
                if (LogPath.Length > 0)
                {
                    LogPath = this.MakeRelativePath(path, LogPath);
                }
                if (TempPath.Length > 0)
                {
                    TempPath = this.MakeRelativePath(path, TempPath);
                }
                if (BackupPath.Length > 0)
                {
                    BackupPath = this.MakeRelativePath(path, BackupPath);
                }
                // Uncompressed output is BuildReport(false, false) written through SaveToFile,
                // with no EncryptStream call in this method. Compressed output goes through
                // ToCompressedBytes, which encrypts that same report.
                if (compressed == false)
                {
                    this.BuildReport(false, false).SaveToFile(path);
                }
                else
                {
                    byte[] bytes = this.ToCompressedBytes();
                    FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                    file.Write(bytes, 0, bytes.Length);
                    file.Close();
                }
                // Restoration comes after both save branches, so each save sees the rewritten
                // paths while the object keeps its original paths once the call returns.
                this.ApplicationPath = applicationPath;
                this.DataPath = dataPath;
                this.BackupPath = backupPath;
                this.TempPath = tempPath;
                this.ConfigPath = configPath;
                this.LogPath = logPath;
            }
        }
    }
}
