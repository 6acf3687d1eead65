/*
 * Encrypts and decrypts strings with AES and passes the ciphertext around as Base64 text. The
 * string methods turn text into UTF-8 bytes and pass them to private byte methods, which derive
 * the key and IV from a fixed passphrase and salt. Failures become an empty string, unless a
 * caller passes useTry false to Decrypt. Instance() hands out a single shared object.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace EVDEFEN.Commons.Core.CriptographyControl
{
    public class Criptography
    {
        /// <summary>
        /// Created on the first Instance() call and returned by every later one.
        /// </summary>
        private static Criptography _instance;
        public static Criptography Instance()
        {
            if (_instance == null)
                _instance = new Criptography();

            return _instance;
        }

        public void DecryptFile(string fileName)
        {
        }

        public void EncryptFile(string fileName)
        {
        }


        private bool IsNull(string input)
        {
            if (String.IsNullOrEmpty(input))
                return true;
            return false;
        }

        public string Encrypt(string input)
        {
            if (IsNull(input))
                return string.Empty;
            try
            {
                // Null or empty input returns an empty string before any encryption runs. Any
                // exception also yields an empty string, so callers cannot tell a failure from
                // empty input.
                return Convert.ToBase64String(Encrypt(System.Text.Encoding.UTF8.GetBytes(input)));
            }
            catch
            {
                return string.Empty;
            }
        }

        public string Decrypt(string input)
        {
            if (IsNull(input))
                return string.Empty;
            try
            {
                return System.Text.Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(input)));
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// With useTry false, bad Base64 or a key mismatch throws to the caller instead of
        /// returning an empty string.
        /// </summary>
        public string Decrypt(string input, bool useTry)
        {
            if (useTry == true)
                return Decrypt(input);
            else
                return System.Text.Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(input)));
        }

        private byte[] Encrypt(byte[] input)
        {
            // Encrypt and Decrypt must derive bytes from the same passphrase and salt in the same
            // order, key first and then IV. Otherwise existing ciphertext can no longer be read.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes("PASSPHRASE_PLACEHOLDER"
                , new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            MemoryStream ms = new MemoryStream();

            Aes aes = new AesManaged();
            // AesManaged defaults to a 256-bit key and a 128-bit block, so this takes 32 bytes for
            // the key and the next 16 for the IV.
            aes.Key = pdb.GetBytes(aes.KeySize / 8);
            aes.IV = pdb.GetBytes(aes.BlockSize / 8);

            CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            // Closing flushes the final padded block into the memory stream, and ToArray still
            // works after the close; reading before Close would miss that block.
            cs.Close();

            return ms.ToArray();
        }

        private byte[] Decrypt(byte[] input)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes("PASSPHRASE_PLACEHOLDER"
                , new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            MemoryStream ms = new MemoryStream();

            Aes aes = new AesManaged();
            aes.Key = pdb.GetBytes(aes.KeySize / 8);
            aes.IV = pdb.GetBytes(aes.BlockSize / 8);

            // Uses the same key and IV derivation as Encrypt, run through a decryptor. A wrong key
            // or corrupted input normally throws at Close, when the padding is checked.
            CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            cs.Close();

            return ms.ToArray();
        }
    }
}
