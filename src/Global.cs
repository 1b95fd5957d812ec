/*
 * Encrypts and decrypts text with Triple DES under a key derived from a password string, and reads
 * application settings and connection strings, decrypting them when the configuration enables it.
 * Both configuration readers check the same Common_EncDec and Common_EncKey settings and pass the
 * stored text to DecryptString, so stored values must be Base64 produced by EncryptString with
 * that same key.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace EncDecLib
{
    public class Global
    {
        public static string EncryptString(string source, string key)
        {
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(key, null);
            // Each GetBytes call continues the derived byte stream, so taking the 24 key bytes
            // before the 8 IV bytes is what lets DecryptString, which does the same, reproduce the
            // identical key.
            byte[] keyBytes = passwordDeriveBytes.GetBytes(24);
            byte[] ivBytes = passwordDeriveBytes.GetBytes(8);
            byte[] sourceBytes = Encoding.GetEncoding("GB2312").GetBytes(source);
            TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            tripleDESCryptoServiceProvider.IV = ivBytes;
            tripleDESCryptoServiceProvider.Key = keyBytes;
            tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
            // Zero padding fills the last 8-byte block with zero bytes; for example, a 3-byte
            // GB2312 input becomes 8 bytes of ciphertext, which is 12 Base64 characters.
            tripleDESCryptoServiceProvider.Padding = PaddingMode.Zeros;
            ICryptoTransform cryptoTransform = tripleDESCryptoServiceProvider.CreateEncryptor();
            byte[] encrypted = cryptoTransform.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
            return Convert.ToBase64String(encrypted);
        }

        public static string DecryptString(string chipertext, string key)
        {
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(key, null);
            byte[] keyBytes = passwordDeriveBytes.GetBytes(24);
            byte[] ivBytes = passwordDeriveBytes.GetBytes(8);
            byte[] encrypted = Convert.FromBase64String(chipertext);
            TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            tripleDESCryptoServiceProvider.IV = ivBytes;
            tripleDESCryptoServiceProvider.Key = keyBytes;
            tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
            tripleDESCryptoServiceProvider.Padding = PaddingMode.Zeros;
            ICryptoTransform cryptoTransform = tripleDESCryptoServiceProvider.CreateDecryptor();
            byte[] decrypted = cryptoTransform.TransformFinalBlock(encrypted, 0, encrypted.Length);
            string plainText = Encoding.GetEncoding("GB2312").GetString(decrypted);
            // Strips the zero padding after GB2312 decoding; every NUL character is removed,
            // including any that were in the original text.
            return plainText.Replace("\0", "");
        }
    }

    public class DBConfigHelp
    {
        public static string GetAppSettings(string DBConnName)
        {
            string value = ConfigurationManager.AppSettings[DBConnName];
            string encDec = ConfigurationManager.AppSettings["Common_EncDec"];
            string encKey = ConfigurationManager.AppSettings["Common_EncKey"];
            // Decryption runs only when Common_EncDec is exactly "true", compared
            // case-sensitively, and a key is set; otherwise the raw value is returned, which is
            // null for a missing name.
            bool decrypt = encDec == "true" && !string.IsNullOrEmpty(encKey);
            string result;
            if (decrypt)
            {
                result = Global.DecryptString(value, encKey);
            }
            else
            {
                result = value;
            }
            return result;
        }

        public static string GetConnectionStrings(string DBConnName)
        {
            // The value comes from the connectionStrings section rather than appSettings; the same
            // switch and key then decide whether it is decrypted.
            string connectionString = ConfigurationManager.ConnectionStrings[DBConnName].ConnectionString;
            string encDec = ConfigurationManager.AppSettings["Common_EncDec"];
            string encKey = ConfigurationManager.AppSettings["Common_EncKey"];
            bool decrypt = encDec == "true" && !string.IsNullOrEmpty(encKey);
            string result;
            if (decrypt)
            {
                result = Global.DecryptString(connectionString, encKey);
            }
            else
            {
                result = connectionString;
            }
            return result;
        }
    }
}
