/*
 * Encrypts and decrypts strings with AES using a key and IV held in static fields, passing
 * ciphertext as Base64 text. Encrypt writes the text through a CryptoStream into memory, and
 * Decrypt reads it back through the reverse chain. A round trip only works with the same key, IV
 * and default mode and padding. Both methods catch every exception, log its message under
 * Config.MyLog_Path and return null, so callers must test for null.
 */
using RenvaZa;
using RenvaZa.Log;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RenvaZa.StringEncry
{
    public class StringEncryptorHelper
    {
        /// <summary>
        /// Aes requires the key to encode to 16, 24 or 32 bytes and the IV to exactly 16; any other
        /// length throws when these are assigned, which ends in the null return.
        /// </summary>
        private static readonly byte[] IV = Encoding.UTF8.GetBytes("YOUR_AES_IV_16BY"); // 16 bytes for AES-128
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B"); // 16 bytes for AES-128
        public static string Decrypt(string cipherText)
        {
            try
            {
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Key;
                    aesAlg.IV = IV;

                    // Null or malformed Base64 throws here and is caught below.
                    using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // A wrong key or altered ciphertext usually fails on padding
                                // during this read.
                                return srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, $"StringEncryptorHelper-Decrypt 方法失败，出错信息：{ex.Message}");
                return null;
            }
        }

        public static string Encrypt(string plainText)
        {
            try
            {
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Key;
                    aesAlg.IV = IV;

                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                // Writing a null or empty string writes nothing, and padding still
                                // emits one 16-byte block, which becomes 24 Base64 characters.
                                swEncrypt.Write(plainText);
                            }
                        }
                        // The array is read only after the CryptoStream is disposed, because
                        // disposal flushes the final padded block; ToArray still works on the
                        // closed MemoryStream.
                        return Convert.ToBase64String(msEncrypt.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, $"StringEncryptorHelper-Encrypt 方法失败，出错信息：{ex.Message}");
                return null;
            }
        }
    }
}
