// Stand-in for the maker's WELVAVEX.Common.Utilities.Helpers library, which no registry serves.
// Credentials are sealed with AES-GCM under a random key kept in the user's own application data,
// so the viewer and the scanner of one Windows account can open what the other sealed.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace WELVAVEX.Common.Utilities.Helpers
{
    public static class EncryptionHelper
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private static readonly string KeyPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ScanWin", "credentials.key");

        /// <summary>
        /// Returns base64 text of nonce, tag and the sealed "user name, line break, password".
        /// </summary>
        public static string EncryptCredentials(NetworkCredential credential)
        {
            byte[] plain = Encoding.UTF8.GetBytes(credential.UserName + "\n" + credential.Password);
            byte[] sealedData = new byte[NonceSize + TagSize + plain.Length];
            Span<byte> nonce = sealedData.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);

            using (var aes = new AesGcm(Key(), TagSize))
                aes.Encrypt(nonce, plain, sealedData.AsSpan(NonceSize + TagSize), sealedData.AsSpan(NonceSize, TagSize));

            return Convert.ToBase64String(sealedData);
        }

        /// <summary>
        /// Throws on any string that EncryptCredentials did not give under this user's key.
        /// </summary>
        public static NetworkCredential DecryptCredentials(string encrypted)
        {
            byte[] sealedData = Convert.FromBase64String(encrypted);
            if (sealedData.Length < NonceSize + TagSize)
                throw new CryptographicException("Not an encrypted credential.");

            byte[] plain = new byte[sealedData.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(Key(), TagSize))
                aes.Decrypt(sealedData.AsSpan(0, NonceSize), sealedData.AsSpan(NonceSize + TagSize),
                    sealedData.AsSpan(NonceSize, TagSize), plain);

            // The user name holds no line break; the password may.
            string[] parts = Encoding.UTF8.GetString(plain).Split('\n', 2);
            return new NetworkCredential(parts[0], parts[1]);
        }

        /// <summary>
        /// Made on first use. The key is written aside and moved into place, so a reader never sees
        /// half a key; when another process got there first, its key is kept.
        /// </summary>
        private static byte[] Key()
        {
            if (!File.Exists(KeyPath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(KeyPath));
                string temporary = KeyPath + "." + Guid.NewGuid().ToString("N");
                File.WriteAllBytes(temporary, RandomNumberGenerator.GetBytes(32));
                try
                {
                    File.Move(temporary, KeyPath);
                }
                catch (IOException)
                {
                    File.Delete(temporary);
                }
            }

            return File.ReadAllBytes(KeyPath);
        }
    }
}
