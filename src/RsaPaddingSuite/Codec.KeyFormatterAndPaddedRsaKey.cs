/*
 * Builds grouped identifier strings from system fingerprints, and implements RSA with PKCS#1 v1.5
 * type 1 (signature) and type 2 (encryption) padding over a BigNumber type. KeyFormatter's
 * grouped-key methods and GetKeyId all follow the same path: hash a fingerprint text with SHA-256,
 * reset the shared Codec.Encoder and encode the text, format the encoded elements followed by the
 * hash bytes, then cut the first 20 characters into five groups of four joined by looked-up
 * separators. PaddedRsaKey gets its key from FromXmlString or ImportParameters. Every padding
 * method ends in RawPublicOperation or RawPrivateOperation, which demand exactly keySizeBytes
 * bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;

namespace RsaPaddingSuite
{
    internal sealed partial class Codec
    {
        internal partial class KeyFormatter
        {
            /// <summary>
            /// Takes the fingerprint from Codec.BuildFingerprintV1, and its body runs only while
            /// flag 72 is clear. The joined text must have at least 20 characters, or Substring
            /// throws ArgumentOutOfRangeException. The result is 20 characters in five groups of
            /// four with four separators between them.
            /// </summary>
            internal static string BuildGroupedKeyA(bool first, bool second, bool third, bool fourth)
            {
                string cUID = null;
                if (ResourceStrings.StringLookup.IsFlagSet(72)) { }
                else
                {
                    cUID = Codec.BuildFingerprintV1(first, second, third, fourth);
                    var sha256 = Codec.ComputeSha256Bytes(cUID);
                    // Codec.Encoder is shared by all three grouped-key methods and GetKeyId, and
                    // each one resets it right before encoding.
                    Codec.Encoder.Reset();
                    var _cuid_64b = Codec.Encoder.Encode(cUID);
                    // The fingerprint text is no longer needed once it has been hashed and
                    // encoded, so the variable is reused to build the digits.
                    cUID = "";

                    // Encoded elements come first and SHA-256 bytes after them, so the first 20
                    // characters come mostly from the encoding whenever that part is long enough.
                    for (int i = 0; i < _cuid_64b.Length; i++)
                        cUID += _cuid_64b[i].ToString(ResourceStrings.StringLookup.GetString(7812));
                    for (int i = 0; i < sha256.Length; i++)
                        cUID += sha256[i].ToString(ResourceStrings.StringLookup.GetString(7820));
                }
                cUID = cUID.Substring(0, 20);
                // For example, "ABCDEFGHIJKLMNOPQRST" becomes "ABCD", s1, "EFGH", s2, "IJKL", s3,
                // "MNOP", s4, "QRST", where s1 to s4 are the four looked-up strings.
                cUID = cUID.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7828) +
                       cUID.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7834) +
                       cUID.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7840) +
                       cUID.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7846) +
                       cUID.Substring(16, 4);
                return cUID;
            }

            /// <summary>
            /// Follows the same steps as BuildGroupedKeyA, but uses Codec.BuildFingerprintV2, flag
            /// 76 and its own format and separator strings.
            /// </summary>
            internal static string BuildGroupedKeyB(bool first, bool second, bool third, bool fourth)
            {
                string cUID = null;
                if (ResourceStrings.StringLookup.IsFlagSet(76)) { }
                else
                {
                    cUID = Codec.BuildFingerprintV2(first, second, third, fourth);
                    var sha256 = Codec.ComputeSha256Bytes(cUID);
                    Codec.Encoder.Reset();
                    var _cuid_64b = Codec.Encoder.Encode(cUID);
                    cUID = "";
                    for (int i = 0; i < _cuid_64b.Length; i++)
                        cUID += _cuid_64b[i].ToString(ResourceStrings.StringLookup.GetString(7852));
                    for (int i = 0; i < sha256.Length; i++)
                        cUID += sha256[i].ToString(ResourceStrings.StringLookup.GetString(7860));
                }
                cUID = cUID.Substring(0, 20);
                cUID = cUID.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7868) +
                       cUID.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7874) +
                       cUID.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7880) +
                       cUID.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7886) +
                       cUID.Substring(16, 4);
                return cUID;
            }

            /// <summary>
            /// Follows the same steps as BuildGroupedKeyA, but uses Codec.BuildFingerprintV3, flag
            /// 80 and its own format and separator strings.
            /// </summary>
            internal static string BuildGroupedKeyC(bool first, bool second, bool third, bool fourth)
            {
                string cUID = null;
                if (ResourceStrings.StringLookup.IsFlagSet(80)) { }
                else
                {
                    cUID = Codec.BuildFingerprintV3(first, second, third, fourth);
                    var sha256 = Codec.ComputeSha256Bytes(cUID);
                    Codec.Encoder.Reset();
                    var _cuid_64b = Codec.Encoder.Encode(cUID);
                    cUID = "";

                    for (int i = 0; i < _cuid_64b.Length; i++)
                        cUID += _cuid_64b[i].ToString(ResourceStrings.StringLookup.GetString(7892));
                    for (int i = 0; i < sha256.Length; i++)
                        cUID += sha256[i].ToString(ResourceStrings.StringLookup.GetString(7900));
                }
                cUID = cUID.Substring(0, 20);
                cUID = cUID.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7908) +
                       cUID.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7914) +
                       cUID.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7920) +
                       cUID.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7926) +
                       cUID.Substring(16, 4);
                return cUID;
            }

            /// <summary>
            /// The class holds only static members, and the private constructor stops instances
            /// from being created.
            /// </summary>
            private KeyFormatter()
            {
            }

            /// <summary>
            /// Concatenates the red, green and blue bytes, each formatted with its own looked-up
            /// format string.
            /// </summary>
            public static string ColorToDigits(System.Drawing.Color color)
            {
                return color.R.ToString(ResourceStrings.StringLookup.GetString(7932))
                   + color.G.ToString(ResourceStrings.StringLookup.GetString(7940))
                   + color.B.ToString(ResourceStrings.StringLookup.GetString(7948));
            }

            /// <summary>
            /// Reads three decimal fields of three characters from a string of at least nine
            /// characters; for example, "255010000" gives R 255, G 10, B 0, with alpha 255. A field
            /// above 255 throws OverflowException, and a shorter string throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public static System.Drawing.Color DigitsToColor(string digits)
            {
                return System.Drawing.Color.FromArgb(
                   Convert.ToByte(digits.Substring(0, 3)),
                   Convert.ToByte(digits.Substring(3, 3)),
                   Convert.ToByte(digits.Substring(6, 3)));
            }

            public static void DrawIconOrigin(System.Drawing.Icon icon, System.Drawing.Graphics graphics)
            {
                // Draws the icon at its own size, with its top-left corner at the top-left of the
                // graphics surface.
                graphics.DrawIcon(icon, 0, 0);
            }

            /// <summary>
            /// Computes the identifier once and then returns the stored value on later calls. It
            /// uses Codec.BuildSystemInfoText(true, true, true, false) and a reversed SHA-256 in
            /// place of the fingerprint and plain hash that the grouped-key methods use.
            /// </summary>
            public static string GetKeyId()
            {
                // An empty cache means nothing has been computed yet; the static constructor sets
                // it to "".
                if (CachedKeyId.Length > 0)
                    return CachedKeyId;
                try
                {
                    string UID = Codec.BuildSystemInfoText(true, true, true, false);
                    var sha256 = Codec.ComputeReversedSha256(UID);
                    Codec.Encoder.Reset();
                    var _UID_64B = Codec.Encoder.Encode(UID);
                    UID = "";
                    for (int i = 0; i < _UID_64B.Length; i++)
                        UID += _UID_64B[i].ToString(ResourceStrings.StringLookup.GetString(7956));
                    for (int i = 0; i < sha256.Length; i++)
                        UID += sha256[i].ToString(ResourceStrings.StringLookup.GetString(7964));

                    UID = UID.Substring(0, 20);
                    UID = UID.Substring(0, 4) + ResourceStrings.StringLookup.GetString(7972) +
                          UID.Substring(4, 4) + ResourceStrings.StringLookup.GetString(7978) +
                          UID.Substring(8, 4) + ResourceStrings.StringLookup.GetString(7984) +
                          UID.Substring(12, 4) + ResourceStrings.StringLookup.GetString(7990) +
                          UID.Substring(16, 4);
                    CachedKeyId = UID;
                }
                catch { CachedKeyId = ResourceStrings.StringLookup.GetString(7996); }
                return CachedKeyId;
            }

            /// <summary>
            /// Starts CachedKeyId empty so that the first call to GetKeyId computes it, and sets
            /// the initial values of the four flags.
            /// </summary>
            static KeyFormatter()
            {
                CachedKeyId = "";
                IsFirstPassEnabled = true;
                FormatDone = true;
                HashDone = true;
                IsFallbackDisabled = false;
            }
        }

        /// <summary>
        /// The digest of a PKCS#1 v1.5 signature. The value of Md2, Md4 and Md5 is the byte that
        /// PadForSignature writes into their DigestInfo.
        /// </summary>
        internal enum DigestAlgorithm
        {
            /// <summary>
            /// The value is 0, and PadForSignature uses it for a raw hash with no DigestInfo.
            /// </summary>
            None,
            Md2 = 2,
            Md4 = 4,
            Md5 = 5,
            /// <summary>
            /// Takes the value after Md5, which is 6; this value is never written into a block.
            /// </summary>
            Sha1
        }

        /// <summary>
        /// Holds an RSA key as BigNumber parts and does textbook modular exponentiation on blocks
        /// that have already been padded. A block is always keySizeBytes long and must be
        /// numerically smaller than the modulus.
        /// </summary>
        internal class PaddedRsaKey : System.Security.Cryptography.RSA
        {
            /// <summary>
            /// Goes into byte 1 of a padded block; PadForSignature writes it and VerifySignature
            /// expects it.
            /// </summary>
            private const int SignatureBlockType = 1;
            /// <summary>
            /// Goes into byte 1 of a padded block; PadForEncryption writes it and
            /// UnpadFromEncryption checks it.
            /// </summary>
            private const int EncryptionBlockType = 2;

            /// <summary>
            /// Set once in the static constructor and never changed afterwards; VerifySignature
            /// clones it before writing byte 13.
            /// </summary>
            private static byte[] DigestInfoPrefixA;
            private static byte[] DigestInfoPrefixB;

            /// <summary>
            /// The block length that every raw operation demands; both padding layouts are measured
            /// against it.
            /// </summary>
            private int keySizeBytes;
            /// <summary>
            /// These stay null until FromXmlString or ImportParameters fills them; a public-only
            /// key leaves the private parts null.
            /// </summary>
            private BigNumber modulus, exponent, primeP, primeQ;
            private BigNumber exponentP, exponentQ, inverseQ, privateExponent;

            public PaddedRsaKey()
            {
                // 128 bytes matches a 1024-bit modulus.
                keySizeBytes = 128;
            }

            public PaddedRsaKey(int bitSize)
            {
                // Integer division truncates, so 2048 gives 256, while 1020 gives 127.
                keySizeBytes = bitSize / 8;
            }

            /// <summary>
            /// Reads a key element by element and stores the Base64 content of each recognised tag
            /// in its field. Tags it does not recognise are skipped.
            /// </summary>
            public override void FromXmlString(string xmlString)
            {
                System.IO.StringReader sr = new System.IO.StringReader(xmlString);
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(sr);
                // With no resolver, the reader does not fetch external resources named in the XML.
                reader.XmlResolver = null;
                // Clears every part first, so any part missing from the XML ends up null instead
                // of keeping a value from an earlier key.
                modulus = exponent = primeP = primeQ = exponentP = exponentQ = inverseQ = privateExponent = null;

                while (true)
                {
                    var nodeType = reader.MoveToContent();
                    switch (nodeType)
                    {
                        // The reader has reached the end of the input, so parsing is complete.
                        case System.Xml.XmlNodeType.None:
                            return;
                        case System.Xml.XmlNodeType.Element:
                            string name = reader.Name;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8048), ref modulus))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8066), ref exponent))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8086), ref primeP))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8092), ref primeQ))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8098), ref exponentP))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8106), ref exponentQ))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8114), ref inverseQ))
                                continue;
                            if (TryReadBigNumber(reader, name, ResourceStrings.StringLookup.GetString(8134), ref privateExponent))
                                continue;
                            // Skips an element that is not recognised, such as the root element,
                            // and then goes on to the next node.
                            reader.ReadString();
                            continue;
                        // The break only leaves the switch statement, so the loop continues with
                        // the next node.
                        case System.Xml.XmlNodeType.EndElement:
                            reader.ReadEndElement();
                            break;
                        default:
                            // Any other node at this point rejects the whole document.
                            throw new ArgumentException();
                    }
                }
            }

            /// <summary>
            /// When includePrivateParameters is true, all six private parts must already be set.
            /// </summary>
            public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters)
            {
                System.Security.Cryptography.RSAParameters parameters = new System.Security.Cryptography.RSAParameters();

                parameters.Modulus = modulus.GetBytes();
                parameters.Exponent = exponent.GetBytes();

                if (includePrivateParameters)
                {
                    parameters.P = primeP.GetBytes();
                    parameters.Q = primeQ.GetBytes();
                    parameters.DP = exponentP.GetBytes();
                    parameters.DQ = exponentQ.GetBytes();
                    parameters.InverseQ = inverseQ.GetBytes();
                    parameters.D = privateExponent.GetBytes();
                }

                return parameters;
            }

            public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters)
            {
                // The key is replaced only while flag 84 is set; otherwise the call leaves every
                // part as it was.
                if (ResourceStrings.StringLookup.IsFlagSet(84))
                {
                    modulus = new BigNumber(parameters.Modulus);
                    exponent = new BigNumber(parameters.Exponent);
                    // Each optional private array gives a null part when it is absent, which makes
                    // a public-only key.
                    primeP = !object.ReferenceEquals(parameters.P, null) ? new BigNumber(parameters.P) : null;
                    primeQ = !object.ReferenceEquals(parameters.Q, null) ? new BigNumber(parameters.Q) : null;
                    exponentP = !object.ReferenceEquals(parameters.DP, null) ? new BigNumber(parameters.DP) : null;
                    exponentQ = !object.ReferenceEquals(parameters.DQ, null) ? new BigNumber(parameters.DQ) : null;
                    inverseQ = !object.ReferenceEquals(parameters.InverseQ, null) ? new BigNumber(parameters.InverseQ) : null;
                    privateExponent = !object.ReferenceEquals(parameters.D, null) ? new BigNumber(parameters.D) : null;
                }
            }

            /// <summary>
            /// Like RSA.EncryptValue()/DecryptValue(), but the intermediate data is already with padding
            /// </summary>
            public byte[] RawPublicOperation(byte[] data)
            {
                // The block must already be padded to exactly the key size; a shorter value is not
                // widened here.
                if (data.Length != keySizeBytes)
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8140));

                if (object.ReferenceEquals(modulus, null))
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8212));

                BigNumber temp = new BigNumber(data);
                // RSA works modulo n, so a block equal to or greater than the modulus cannot be
                // recovered and is rejected.
                if (temp >= modulus)
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8238));

                temp = temp.ModPow(exponent, modulus);

                byte[] output = temp.GetBytes();
                // Fills with leading zeros up to keySizeBytes whenever GetBytes returns fewer
                // bytes than that.
                return AlignRight(output, keySizeBytes);
            }

            /// <summary>
            /// Like RSA.EncryptValue()/DecryptValue(), but the intermediate data is already with padding
            /// </summary>
            public byte[] RawPrivateOperation(byte[] data)
            {
                if (data.Length != keySizeBytes)
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8284));

                // Needs the private exponent d; a key loaded with only the modulus and exponent
                // fails here.
                if (object.ReferenceEquals(privateExponent, null))
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8356));

                BigNumber temp = new BigNumber(data);
                if (temp >= modulus)
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8398));

                temp = temp.ModPow(privateExponent, modulus);

                byte[] output = temp.GetBytes();
                // Right-aligns the result just as RawPublicOperation does, so both directions
                // always return keySizeBytes bytes.
                return AlignRight(output, keySizeBytes);
            }

            /// <summary>
            /// Checks that p times q equals n, and that e shares no factor with (p − 1)(q − 1). For
            /// example, p = 61, q = 53, n = 3233 and e = 17 give 60 × 52 = 3120, and gcd(17, 3120)
            /// = 1, so the result is true.
            /// </summary>
            public bool IsValidKey()
            {
                if ((primeP * primeQ) != modulus)
                    return false;

                // The variable q holds p − 1, q1 holds q − 1, and q2 is their product.
                BigNumber q = primeP - (BigNumber)1, q1 = primeQ - (BigNumber)1, q2 = q * q1;
                BigNumber test = exponent.Gcd(q2);
                if (test != 1u)
                    return false;

                return true;
            }

            /// <summary>
            /// Builds the block 00 02 PS 00 data and encrypts it with the public key; OAEP is
            /// refused. The data may be at most keySizeBytes − 11 bytes long, which is 117 for 128,
            /// so that PS has at least 8 bytes.
            /// </summary>
            public byte[] PadForEncryption(byte[] rgb, bool fOAEP)
            {
                int cbData = 0, cbPS = 0;
                byte[] ed = null, ps = null;
                int i = 0;
                if (ResourceStrings.StringLookup.IsFlagSet(88)) { }
                else
                {
                    if (fOAEP == true)
                        throw new ArgumentException(ResourceStrings.StringLookup.GetString(8444));
                    cbData = rgb.Length;
                    // The three subtracted bytes are the leading 00, the block type and the 00
                    // separator; for example, a 128-byte key with 20 bytes of data gives cbPS =
                    // 105.
                    cbPS = keySizeBytes - 3 - cbData;
                    if (cbPS < 8)
                        throw new ArgumentException(ResourceStrings.StringLookup.GetString(8514));
                    ed = new byte[keySizeBytes];
                    ed[0] = 0x00;
                    ed[1] = EncryptionBlockType;

                    ps = new byte[cbPS];
                    // The padding must be random, so it is filled from the cryptographic random
                    // generator.
                    RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

                    rng.GetBytes(ps);
                }
                // PS must contain no zero byte, because the unpadding code finds the data by
                // looking for the first zero after byte 2. A zero at index i is replaced by i, and
                // the byte at index 0 (and at every multiple of 256) is set to 1. For example, a
                // zero at index 5 becomes 5.
                for (; i < cbPS; i++)
                {
                    if (ps[i] == 0)
                    {
                        ps[i] = (byte)i;
                    }
                    if ((byte)i == 0)
                    {
                        ps[i] = 0x01;
                    }
                }
                Array.Copy(ps, 0, ed, 2, cbPS);
                // This single zero separates the padding from the data.
                ed[cbPS + 2] = 0x00;
                Array.Copy(rgb, 0, ed, cbPS + 3, cbData);
                // The encrypted output is keySizeBytes long because RawPublicOperation
                // right-aligns it.
                return RawPublicOperation(ed);  // second stage, encryption
            }

            /// <summary>
            /// Decrypts the block with the private key, checks the 00 02 header, and returns
            /// everything after the first zero byte found from index 2 on.
            /// </summary>
            public byte[] UnpadFromEncryption(byte[] rgb, bool fOAEP)
            {
                byte[] decoded = null;
                int length = 0, index = 0;
                if (!ResourceStrings.StringLookup.IsFlagSet(92))
                {
                    if (fOAEP == true)
                        throw new ArgumentException(ResourceStrings.StringLookup.GetString(8546));
                    decoded = RawPrivateOperation(rgb);

                    if (decoded[0] != 0 || decoded[1] != EncryptionBlockType)
                        throw new ArgumentException(ResourceStrings.StringLookup.GetString(8616));

                    length = decoded.Length;
                    index = 2;
                    // The search stops before the last byte so that at least one byte of data is
                    // left after the separator.
                    while (index < length - 1 && decoded[index] != 0)
                        index++;
                    // A block with no separator before the last byte is rejected.
                    if (index >= length - 1)
                        throw new ArgumentException(ResourceStrings.StringLookup.GetString(8666));
                }
                // Steps past the separator itself; for example, with 128 bytes and the zero at
                // index 100, the data is bytes 101 to 127, which is 27 bytes.
                index++;
                int resultLength = length - index;
                byte[] result = new byte[resultLength];

                Array.Copy(decoded, index, result, 0, resultLength);
                return result;
            }

            /// <summary>
            /// Compares the OID case-insensitively with the OIDs that CryptoConfig maps from two
            /// looked-up names. The first match gives Md5 and the second gives Sha1; any other OID
            /// throws ArgumentException.
            /// </summary>
            public DigestAlgorithm ResolveAlgorithm(string oid)
            {
                DigestAlgorithm algorithm;
                if (string.Compare(oid, System.Security.Cryptography.CryptoConfig.MapNameToOID(ResourceStrings.StringLookup.GetString(8700))
                    , true) == 0)
                    algorithm = DigestAlgorithm.Md5;
                else if (string.Compare(oid, System.Security.Cryptography.CryptoConfig.MapNameToOID(ResourceStrings.StringLookup.GetString(8710))
                    , true) == 0)
                    algorithm = DigestAlgorithm.Sha1;
                else
                    throw new ArgumentException(ResourceStrings.StringLookup.GetString(8722));
                return algorithm;
            }

            /// <summary>
            /// Despite the name, this returns the finished signature, because PadForSignature also
            /// applies the private key.
            /// </summary>
            public byte[] SignHash(byte[] hash, string hashAlgorithmOid)
            {
                DigestAlgorithm algorithm = ResolveAlgorithm(hashAlgorithmOid);
                return PadForSignature(hash, algorithm);
            }

            /// <summary>
            /// Builds the block 00 01 FF…FF 00 DigestInfo hash and signs it with the private key.
            /// MD digests must be 16 bytes and SHA-1 digests 20 bytes, while None takes the hash as
            /// it is.
            /// </summary>
            public byte[] PadForSignature(byte[] hash, DigestAlgorithm algorithm)
            {
                int cbHash = 0, cbPS = 0;
                byte[] padded = null;
                int i = 0;
                if (ResourceStrings.StringLookup.IsFlagSet(96)) { }
                else
                {
                    cbHash = hash.Length;
                    cbPS = 0;
                    switch (algorithm)
                    {
                        case DigestAlgorithm.None:
                            cbPS = keySizeBytes - 3 - cbHash;
                            break;
                        case DigestAlgorithm.Md2:
                        case DigestAlgorithm.Md4:
                        case DigestAlgorithm.Md5:
                            if (cbHash != 16)
                                throw new ArgumentException(ResourceStrings.StringLookup.GetString(8778));
                            // 34 is an 18-byte DigestInfo plus a 16-byte hash; for a 128-byte key
                            // this gives cbPS = 91.
                            cbPS = keySizeBytes - 3 - 34;
                            break;
                        case DigestAlgorithm.Sha1:
                            if (cbHash != 20)
                                throw new ArgumentException(ResourceStrings.StringLookup.GetString(8846));
                            // 35 is a 15-byte DigestInfo plus a 20-byte hash; for a 128-byte key
                            // this gives cbPS = 90.
                            cbPS = keySizeBytes - 3 - 35;
                            break;
                    }

                    // PKCS#1 v1.5 requires at least eight bytes of padding, so the key must be
                    // large enough for the DigestInfo and hash together.
                    if (cbPS < 8)
                        throw new ArgumentException(ResourceStrings.StringLookup.GetString(8916));
                    padded = new byte[keySizeBytes];
                    padded[0] = 0;
                    padded[1] = SignatureBlockType;
                }
                for (; i < cbPS; i++)
                    padded[i + 2] = 0xFF;
                padded[cbPS + 2] = 0;
                switch (algorithm)
                {
                    case DigestAlgorithm.None:
                        Array.Copy(hash, 0, padded, cbPS + 3, cbHash);
                        break;
                    case DigestAlgorithm.Md2:
                    case DigestAlgorithm.Md4:
                    case DigestAlgorithm.Md5:
                        Array.Copy(DigestInfoPrefixA, 0, padded, cbPS + 3, 18);
                        // Offset 13 of the copied DigestInfo holds the algorithm byte, which is
                        // the enum value.
                        padded[cbPS + 3 + 13] = (byte)algorithm;
                        Array.Copy(hash, 0, padded, cbPS + 3 + 18, cbHash);
                        break;
                    case DigestAlgorithm.Sha1:
                        Array.Copy(DigestInfoPrefixB, 0, padded, cbPS + 3, 15);
                        Array.Copy(hash, 0, padded, cbPS + 3 + 15, cbHash);
                        break;
                }

                return RawPrivateOperation(padded);
            }

            /// <summary>
            /// Resolves the OID just as SignHash does, so any algorithm other than the two it
            /// accepts throws instead of returning false.
            /// </summary>
            public bool VerifyHash(byte[] hash, string hashAlgorithmOid, byte[] signature)
            {
                DigestAlgorithm algorithm = ResolveAlgorithm(hashAlgorithmOid);
                return VerifySignature(hash, signature, algorithm);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static PaddedRsaKey()
            {
                // DigestInfo of MD5; PadForSignature writes the algorithm into byte 13 for MD2
                // and MD4.
                DigestInfoPrefixA = new byte[] { 0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x05, 0x05, 0x00, 0x04, 0x10 };
                // DigestInfo of SHA-1.
                DigestInfoPrefixB = new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2B, 0x0E, 0x03, 0x02, 0x1A, 0x05, 0x00, 0x04, 0x14 };
            }

            /// <summary>
            /// Returns false without moving the reader when the name does not match, which lets
            /// FromXmlString try the next tag.
            /// </summary>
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
            private static byte[] AlignRight(byte[] bytes, int size)
            {
                // Right-aligns the number in size bytes, with leading zeros.
                byte[] result = new byte[size];
                // The result is shorter than size only by the leading zeros; bytes longer than
                // size do not fit in the result.
                Array.Copy(bytes, 0, result, size - bytes.Length, bytes.Length);
                return result;
            }

            /// <summary>
            /// Unlike PadForSignature, this does not check the hash length against the algorithm,
            /// because the padding length is taken from the hash that is passed in.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool VerifySignature(byte[] hash, byte[] signature, DigestAlgorithm algorithm)
            {
                // Builds the block that PadForSignature pads this hash to and compares it with the
                // signature opened by the public key.
                byte[] prefix = new byte[0];
                if (algorithm == DigestAlgorithm.Sha1)
                {
                    // The SHA-1 prefix is used without a copy because nothing writes to it.
                    prefix = DigestInfoPrefixB;
                }
                else if (algorithm != DigestAlgorithm.None)
                {
                    // Clones the prefix so that writing the algorithm byte does not change the
                    // shared static array.
                    prefix = (byte[])DigestInfoPrefixA.Clone();
                    prefix[13] = (byte)algorithm;
                }
                // For example, SHA-1 with a 128-byte key gives 128 − 3 − 15 − 20 = 90.
                int cbPS = keySizeBytes - 3 - prefix.Length - hash.Length;
                if (cbPS < 8)
                {
                    // A key too small for this hash returns false here, while PadForSignature
                    // throws for the same case.
                    return false;
                }
                byte[] expected = new byte[keySizeBytes];
                // Bytes 0 and cbPS + 2 stay at their default of zero, which matches the leading
                // zero and the separator in PadForSignature.
                expected[1] = SignatureBlockType;
                for (int i = 0; i < cbPS; i++)
                {
                    expected[i + 2] = 0xFF;
                }
                Array.Copy(prefix, 0, expected, cbPS + 3, prefix.Length);
                Array.Copy(hash, 0, expected, cbPS + 3 + prefix.Length, hash.Length);
                // A signature of the wrong length, or one numerically at or above the modulus,
                // throws ArgumentException instead of returning false.
                byte[] actual = RawPublicOperation(signature);
                // Compares the whole block and returns false at the first byte that differs.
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
