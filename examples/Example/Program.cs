// A short tour of the licensing library: a licence saved as a report and opened again, the
// licence check refusing, a SHA-256 and an RSA padding round trip.
using System;
using System.IO;
using System.Security.Cryptography;
using RsaPaddingSuite;

/// <summary>
/// Every step in this tour writes its outcome to the console.
/// </summary>
static class Program
{
    static void Main()
    {
        string path = Path.Combine(Path.GetTempPath(), "licence-report.xml");
        Codec.LicenseInfo licence = new Codec.LicenseInfo();
        // The angle brackets and the ampersand have to survive saving and reopening, and the
        // reopened description printed below shows whether they did.
        licence.Description = "Site licence <A&B> | 2 seats";
        licence.MaxRuns = 20;
        licence.IsRegistered = true;
        licence.Properties["Customer"] = "Example Ltd";
        licence.SaveRelocated(path, false);
        Codec.LicenseInfo opened = new Codec.LicenseInfo();
        opened.InitFromPath(path);
        Console.WriteLine("Reopened: " + opened.Description + ", MaxRuns " + opened.MaxRuns + ", registered " + opened.IsRegistered + ", customer " + opened.Properties["Customer"]);

        Codec.LicenseKey emptyKey = new Codec.LicenseKey();
        Console.WriteLine("Signature check with an empty key: " + Codec.LicenseKey.Verify(emptyKey.GetItems(), new byte[] { 1, 2, 3 }, new byte[128]));

        Console.WriteLine("SHA-256 of \"abc\" (UTF-16): " + Codec.ComputeSha256Base64("abc"));

        // A new 1024-bit key pair is made on every run. It is exported with its private part so
        // the same PaddedRsaKey can remove the padding it added.
        RSAParameters parameters = new RSACryptoServiceProvider(1024).ExportParameters(true);
        Codec.PaddedRsaKey key = new Codec.PaddedRsaKey(1024);
        key.ImportParameters(parameters);
        byte[] secret = System.Text.Encoding.UTF8.GetBytes("padded secret");
        byte[] cipher = key.PadForEncryption(secret, false);
        Console.WriteLine("RSA round trip: " + System.Text.Encoding.UTF8.GetString(key.UnpadFromEncryption(cipher, false)) + " (" + cipher.Length + " cipher bytes)");
        // The digest has to come from the same algorithm that is named to PadForSignature and
        // VerifySignature. Here all three use SHA-1.
        byte[] hash = SHA1.Create().ComputeHash(secret);
        Console.WriteLine("Signature verifies: " + key.VerifySignature(hash, key.PadForSignature(hash, Codec.DigestAlgorithm.Sha1), Codec.DigestAlgorithm.Sha1));
    }
}
