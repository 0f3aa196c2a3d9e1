/*
 * Stores one set of VersionOne credentials in a single file. Save turns them into JSON, encrypts
 * the text with Rijndael in CBC mode and writes it as Base64, and GetPassword reverses those
 * steps. Both calls pass the same pass phrase, salt, hash name, iteration count, IV string and key
 * size. Changing any of these on one side leaves files written with the old values unreadable, and
 * GetPassword then returns null. GetPassword also returns null when the file is missing. Clear
 * deletes the file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace SubVersionOne
{
    /// <summary>
    /// Utility class for saving and retrieving encrypted password
    /// </summary>
    static class PasswordManager
    {
        private static readonly string PASS_PHRASE = "{PASS-PHRASE-PLACEHOLDER}";   // can be any string
        private static readonly string SALT_VALUE = "{SALT-VALUE-PLACEHOLDER}";		 // can be any string
        private static readonly string HASH = "SHA1";									 // can be "MD5"

        public static bool PasswordExists()
        {
            return File.Exists(LocalStorageProvider.PasswordStorageFile);
        }
        public static void Save(VersionOneCredentials credentials)
        {
           
            var serialized = JsonConvert.SerializeObject(credentials);
            // Uses 2 derivation iterations and a 256-bit key size, which becomes 256 / 8 = 32 key
            // bytes inside Encrypt.
            var encrypted = RijndaelSimple.Encrypt(serialized, PASS_PHRASE, SALT_VALUE, HASH, 2, "@1B2c3D4e5F6g7H8", 256);
            
            // Passing false overwrites any earlier file, so only the latest credentials are kept.
            using (var sw = new StreamWriter(LocalStorageProvider.PasswordStorageFile, false))
            {
                sw.Write(encrypted);
            }
        }

        public static VersionOneCredentials GetPassword()
        {
            if (PasswordExists())
            {
                using (var reader = new StreamReader(LocalStorageProvider.PasswordStorageFile))
                {
                    var encrypted = reader.ReadToEnd();
                    // Any failure is swallowed and reported as no stored password. That covers bad
                    // Base64, padding errors after the key inputs change, and invalid JSON.
                    try
                    {
                        var decrypted = RijndaelSimple.Decrypt(encrypted, PASS_PHRASE, SALT_VALUE, HASH, 2, "@1B2c3D4e5F6g7H8", 256);
                        return JsonConvert.DeserializeObject<VersionOneCredentials>(decrypted);
                    }
                    catch
                    {
                        return null;
                    }
                    
                }
            }

            return null;
        }

        public static void Clear()
        {
            if (File.Exists(LocalStorageProvider.PasswordStorageFile))
            {
                File.Delete(LocalStorageProvider.PasswordStorageFile);
            }
        }

        /// <summary>
        /// Encrypts strings with a key derived by PasswordDeriveBytes from the pass phrase and the
        /// ASCII salt. The IV string is used as its ASCII bytes, so it must match the 16-byte block
        /// of the default 128-bit Rijndael block, as the 16-character string passed here does. The
        /// key and IV are the same on every call, so equal input text always gives equal output.
        /// </summary>
        internal class RijndaelSimple
        {

           
            public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
            {
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
               
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                var password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
                // keySize is given in bits and GetBytes takes bytes, so 256 becomes 32.
                var keyBytes = password.GetBytes(keySize / 8);
                var symmetricKey = new RijndaelManaged {Mode = CipherMode.CBC};
                var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
                var memoryStream = new MemoryStream();
                var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                // Must come before ToArray, because it encrypts and pads the final partial block.
                // Without it the output would be cut short.
                cryptoStream.FlushFinalBlock();
                var cipherTextBytes = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // Base64 lets the binary ciphertext be stored and read back as text.
                var cipherText = Convert.ToBase64String(cipherTextBytes);
                return cipherText;
            }

            public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
            {
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                var passwordDerived = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
                var keyBytes = passwordDerived.GetBytes(keySize / 8);

                var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
                var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
                var memoryStream = new MemoryStream(cipherTextBytes);
                var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // Padded ciphertext is always at least as long as the plaintext, so a buffer of
                // the ciphertext's length is large enough.
                var plainTextBytes = new byte[cipherTextBytes.Length];
                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                memoryStream.Close();
                cryptoStream.Close();
                // Decodes only the bytes actually read, leaving out the unused tail of the buffer.
                var plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                return plainText;
            }
        }
    }
}
