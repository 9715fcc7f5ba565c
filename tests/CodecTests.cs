/*
 * xUnit tests for Codec: OrderedTable order and consistency, SHA-256 of UTF-16 text, PaddedRsaKey
 * raw operations, padding and signatures, AES against RijndaelManaged, the document round trip,
 * the licence report round trip and the licence signature check. The RSA tests each draw a fresh
 * 1024-bit key through NewParameters and NewKey, and every 128-byte size in them follows from that
 * length. Tests that touch the disk use a temporary file or folder and remove it in finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using RsaPaddingSuite;
using Xunit;

namespace Tests
{
    public class CodecTests
    {
        [Fact]
        public void OrderedTableKeepsInsertionOrderThroughAddSetInsertAndRemove()
        {
            Codec.OrderedTable table = new Codec.OrderedTable();
            table.Add("a", 1);
            table.Add("b", 2);
            table["c"] = 3;
            table["a"] = 10;
            table.Insert(1, "d", 4);
            table.Remove("b");
            // Trace: Add a, b gives a,b. Setting c gives a,b,c. Setting a to 10 keeps its place,
            // still a,b,c. Insert at 1 gives a,d,b,c. Removing b leaves a,d,c, with values 10,4,3.
            Assert.Equal(new object[] { "a", "d", "c" }, table.Keys.Cast<object>());
            Assert.Equal(new object[] { 10, 4, 3 }, table.Values.Cast<object>());
            Assert.Equal(4, table["d"]);
        }

        [Fact]
        public void OrderedTableKeepsItsTwoStoresInStep()
        {
            Codec.OrderedTable table = new Codec.OrderedTable();
            table.Add("a", 1);
            table.Add("b", 2);
            // Adding or inserting an existing key throws, and position 3 is past the end of a
            // two-item table. None of these calls may leave one store changed without the other.
            Assert.Throws<ArgumentException>(() => table.Add("a", 9));
            Assert.Throws<ArgumentException>(() => table.Insert(0, "b", 9));
            Assert.Throws<ArgumentOutOfRangeException>(() => table.Insert(3, "c", 9));
            // Removing a key that is absent is ignored; the count stays 2.
            table.Remove("missing");
            Assert.Equal(2, table.Count);
            // Setting by position must show up when the same item is read by key.
            table.SetValueAt(1, 20);
            Assert.Equal(20, table["b"]);
            table.RemoveAt(0);
            Assert.False(table.Contains("a"));
            Assert.Equal(new object[] { "b" }, table.Keys.Cast<object>());
        }

        [Fact]
        public void Sha256OfTextHashesItsUtf16Bytes()
        {
            byte[] bytes = Encoding.Unicode.GetBytes("licence");
            byte[] expected = SHA256.Create().ComputeHash(bytes);
            Assert.Equal(expected, Codec.ComputeSha256Bytes("licence"));
            Assert.Equal(Convert.ToBase64String(expected), Codec.ComputeSha256Base64("licence"));
            // The whole UTF-16 byte array is reversed, not the characters. The 14 bytes of
            // "licence" therefore start with a zero byte after reversal.
            Array.Reverse(bytes);
            Assert.Equal(SHA256.Create().ComputeHash(bytes), Codec.ComputeReversedSha256("licence"));
        }

        static RSAParameters NewParameters()
        {
            return new RSACryptoServiceProvider(1024).ExportParameters(true);
        }

        static Codec.PaddedRsaKey NewKey(RSAParameters parameters)
        {
            Codec.PaddedRsaKey key = new Codec.PaddedRsaKey(1024);
            key.ImportParameters(parameters);
            return key;
        }

        [Fact]
        public void RsaKeyImportsExportsAndChecksItsParameters()
        {
            RSAParameters parameters = NewParameters();
            Codec.PaddedRsaKey key = NewKey(parameters);
            RSAParameters exported = key.ExportParameters(false);
            Assert.Equal(parameters.Modulus, exported.Modulus);
            Assert.Equal(parameters.Exponent, exported.Exponent);
            Assert.Null(exported.D);
            Assert.True(key.IsValidKey());
            parameters.P = parameters.Q;
            Assert.False(NewKey(parameters).IsValidKey());
        }

        [Fact]
        public void RsaRawOperationsInvertEachOtherAndRefuseBadInput()
        {
            RSAParameters parameters = NewParameters();
            Codec.PaddedRsaKey key = NewKey(parameters);
            // 127 zero bytes followed by 42 make a small value below any 128-byte modulus. The
            // round trip must return all 128 bytes, leading zeros included.
            byte[] block = new byte[128];
            block[127] = 42;
            Assert.Equal(block, key.RawPrivateOperation(key.RawPublicOperation(block)));
            // Refused inputs: a block one byte short, a value equal to the modulus rather than
            // below it, and a key that never had parameters imported.
            Assert.Throws<ArgumentException>(() => key.RawPublicOperation(new byte[127]));
            Assert.Throws<ArgumentException>(() => key.RawPublicOperation(parameters.Modulus));
            Assert.Throws<ArgumentException>(() => new Codec.PaddedRsaKey(1024).RawPublicOperation(block));
            // With D removed the private operation throws, even though P, Q and the CRT parts are
            // still present.
            parameters.D = null;
            Assert.Throws<ArgumentException>(() => NewKey(parameters).RawPrivateOperation(block));
        }

        [Fact]
        public void RsaEncryptionPaddingRoundTrips()
        {
            Codec.PaddedRsaKey key = NewKey(NewParameters());
            byte[] secret = Encoding.UTF8.GetBytes("secret");
            byte[] cipher = key.PadForEncryption(secret, false);
            // The cipher text is as long as the 1024-bit modulus, 128 bytes.
            Assert.Equal(128, cipher.Length);
            Assert.Equal(secret, key.UnpadFromEncryption(cipher, false));
            // A 118-byte message in a 128-byte block is refused, because the padding needs more
            // than the 10 bytes left.
            Assert.Throws<ArgumentException>(() => key.PadForEncryption(new byte[118], false));
        }

        [Fact]
        public void RsaSignatureVerifiesForItsHashOnly()
        {
            Codec.PaddedRsaKey key = NewKey(NewParameters());
            byte[] hash = SHA1.Create().ComputeHash(new byte[] { 1, 2, 3 });
            byte[] md5 = MD5.Create().ComputeHash(new byte[] { 1, 2, 3 });
            byte[] signature = key.PadForSignature(hash, Codec.DigestAlgorithm.Sha1);
            Assert.True(key.VerifySignature(hash, signature, Codec.DigestAlgorithm.Sha1));
            Assert.True(key.VerifySignature(md5, key.PadForSignature(md5, Codec.DigestAlgorithm.Md5), Codec.DigestAlgorithm.Md5));
            // Same signature, but the hash of different data, so the check must fail.
            Assert.False(key.VerifySignature(SHA1.Create().ComputeHash(new byte[] { 1, 2, 4 }), signature, Codec.DigestAlgorithm.Sha1));
            // Padded under the Md2 identifier but checked as Md5. The algorithm is part of the
            // check, not only the hash bytes.
            Assert.False(key.VerifySignature(md5, key.PadForSignature(md5, Codec.DigestAlgorithm.Md2), Codec.DigestAlgorithm.Md5));
            // Flipping one bit of the signature must make it fail.
            signature[5] ^= 1;
            Assert.False(key.VerifySignature(hash, signature, Codec.DigestAlgorithm.Sha1));
        }

        [Fact]
        public void EncryptBytesGivesWhatRijndaelDecrypts()
        {
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            // A 16-byte key means AES-128. The 21 data bytes pad to 32 under the decryptor's
            // default CBC mode and PKCS7 padding, so EncryptBytes has to match those defaults.
            byte[] iv = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();
            byte[] data = Encoding.UTF8.GetBytes("twenty-one bytes long");
            byte[] cipher = new Codec().EncryptBytes(data, iv, key);
            ICryptoTransform decryptor = new RijndaelManaged().CreateDecryptor(key, iv);
            Assert.Equal(data, decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        [Fact]
        public void EncryptedTextThatDoesNotDecryptIsRefusedNotReturnedAsText()
        {
            string path = Path.GetTempFileName();
            try
            {
                // Five bytes cannot be whole cipher blocks, so decryption must fail with a
                // CryptographicException rather than return garbled text.
                File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });
                Assert.ThrowsAny<CryptographicException>(() => new Codec().LoadDecryptedText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DocumentReadsBackEntriesAndValuesInOrder()
        {
            Codec.HardwareInfo document = new Codec.HardwareInfo();
            Codec.HardwareEntry entry = new Codec.HardwareEntry("first");
            // Markup, entity text, a pipe, a tab and a carriage return must survive. An XML reader
            // turns a raw carriage return into a line feed, so this also checks that the writer
            // escapes it.
            entry.AddValue("b", "<a href=\"x\">&amp;</a> | \t\r", "");
            // An empty value with an empty note; Write then omits the Note attribute.
            entry.AddValue("a", "", "");
            Codec.HardwareEntry child = new Codec.HardwareEntry("child");
            // A value of spaces only reads back only because the reader keeps whitespace.
            child.AddValue("c", "  ", "");
            entry.AddChild(child);
            document.GetEntries().Add(entry);
            document.GetEntries().Add(new Codec.HardwareEntry("second"));
            MemoryStream stream = new MemoryStream();
            // The writer is never disposed; Save flushes the bytes into the stream itself, and the
            // position is rewound before reading.
            document.Save(new StreamWriter(stream));
            stream.Position = 0;
            Codec.HardwareInfo read = new Codec.HardwareInfo(stream);
            Assert.Equal(2, read.GetEntries().Count);
            Codec.HardwareEntry first = read.GetEntries()[0];
            // SelectEntry must return the very object held in the entry list, not a copy.
            Assert.Same(first, read.GetRoot().SelectEntry("first"));
            Assert.Equal("<a href=\"x\">&amp;</a> | \t\r", first.GetValue("b"));
            Assert.Equal("", first.GetValue("a"));
            Assert.Null(first.GetValue("missing"));
            Assert.Equal("  ", first.SelectEntry("child").GetValue("c"));
            Assert.NotNull(read.GetRoot().SelectEntry("second"));
        }

        [Fact]
        public void LicenceSavedAsAReportOpensWithItsFields()
        {
            string dir = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Codec.LicenseInfo licence = new Codec.LicenseInfo();
                licence.Description = "Site <A&B> | \"2\"";
                licence.DataPath = Path.Combine(dir, "data.db");
                licence.IsRegistered = true;
                licence.IsTrialAllowed = false;
                licence.MaxRuns = 20;
                // A negative priority checks that signed numbers survive the report.
                licence.Priority = -3;
                licence.Properties["Customer"] = "Example Ltd";
                licence.Properties["Seats"] = "2";
                // A raw key part that includes 255 checks that the key's bytes round trip through
                // the report.
                licence.Key.GetItems().Add("Modulus", new byte[] { 1, 2, 255 });
                licence.SaveRelocated(Path.Combine(dir, "licence.xml"), false);

                Codec.LicenseInfo opened = new Codec.LicenseInfo();
                opened.InitFromPath(Path.Combine(dir, "licence.xml"));
                Assert.Equal(licence.Description, opened.Description);
                Assert.Equal(licence.DataPath, opened.DataPath);
                Assert.True(opened.IsRegistered);
                Assert.False(opened.IsTrialAllowed);
                Assert.Equal(20, opened.MaxRuns);
                Assert.Equal(-3, opened.Priority);
                Assert.Equal("Example Ltd", opened.Properties["Customer"]);
                Assert.Equal("2", opened.Properties["Seats"]);
                Assert.Equal(new byte[] { 1, 2, 255 }, (byte[])opened.Key.GetItems()["Modulus"]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LicenceCheckRefusesAnEmptyKeyAndASignatureOfAnotherPayload()
        {
            byte[] payload = Encoding.UTF8.GetBytes("licence payload");
            // An empty key has no public part, so Verify is false whatever the data and signature.
            Assert.False(Codec.LicenseKey.Verify(new Codec.LicenseKey().GetItems(), payload, new byte[128]));

            RSAParameters parameters = NewParameters();
            Codec.LicenseKey key = new Codec.LicenseKey();
            // Modulus, Exponent and D are enough for GetSigningKey; ToRsaKey leaves the other
            // parts null. The signature covers a different payload, so the check must fail.
            key.GetItems().Add("Modulus", parameters.Modulus);
            key.GetItems().Add("Exponent", parameters.Exponent);
            key.GetItems().Add("D", parameters.D);
            byte[] signature = Codec.LicenseKey.Sign(key.GetSigningKey(), Encoding.UTF8.GetBytes("another payload"));
            Assert.False(Codec.LicenseKey.Verify(key.GetItems(), payload, signature));
        }
    }
}
