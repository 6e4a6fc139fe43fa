/*
 * Encrypts and decrypts strings with Rijndael and returns the ciphertext as Base64 text. It has
 * two modes. An instance takes a Base64 key and IV once and reuses the transforms it builds from
 * them on every call. The static pair instead derives a key and IV from a password string on each
 * call. Data goes from UTF-8 bytes through a CryptoStream over a MemoryStream and then to Base64,
 * and decryption runs the same path in reverse. MD5Hash hashes the UTF-16 bytes of a string into
 * hex text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TorraLix.Cryptograpy
{
    /// <summary>
    /// Provides methods to encrypt and decrypt a string.
    /// </summary>
    public sealed class Cryptographer
    {
        /// <summary>
        /// Built once in the constructor, so every instance Encrypt call writes through this same
        /// transform.
        /// </summary>
        private ICryptoTransform encryptor;

        private ICryptoTransform decryptor;

        /// <summary>
        /// Initializes a new instance of the <see cref="Cryptographer"/> class. 
        /// </summary>
        /// <param name="key">Base64 encoded key.</param>
        /// <param name="iv">Base64 encoded IV.</param>
        public Cryptographer(string key, string iv)
        {
            SymmetricAlgorithm sa = new RijndaelManaged();
            // The key must decode to 16, 24 or 32 bytes and the IV to 16 bytes, which matches the
            // default 128-bit block. Any other length makes the setter throw, so the constructor
            // fails.
            sa.Key = Convert.FromBase64CharArray(key.ToCharArray(), 0, key.ToCharArray().Length);
            sa.IV = Convert.FromBase64CharArray(iv.ToCharArray(), 0, iv.ToCharArray().Length);
            encryptor = sa.CreateEncryptor();
            decryptor = sa.CreateDecryptor();
        }

        /// <summary>
        /// Encrypts a string.
        /// </summary>
        /// <param name="input">String</param>
        public string Encrypt(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            byte[] inputBytes = new UTF8Encoding().GetBytes(input);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
            cs.Write(inputBytes, 0, inputBytes.Length);
            // FlushFinalBlock pads the last block with PKCS7, the default, so the ciphertext is
            // the next multiple of 16 above the input length. For example, 5 UTF-8 bytes become 16
            // bytes, which is 24 Base64 characters, and 16 bytes become 32.
            cs.FlushFinalBlock();
            byte[] outputBytes = ms.ToArray();
            return Convert.ToBase64String(outputBytes);
        }

        /// <summary>
        /// Decrypts a string.
        /// </summary>
        /// <param name="input">Encrypted string</param>
        public string Decrypt(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            byte[] inputBytes = Convert.FromBase64String(input);
            // Padding is removed on the final read, so the plaintext is always shorter than the
            // ciphertext and this buffer is large enough to hold it.
            byte[] outputBytes = new byte[inputBytes.Length];
            MemoryStream ms = new MemoryStream(inputBytes);
            CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
            int outputLength = 0;
            int readLength;
            // Read can return fewer bytes than requested, so the loop keeps reading until it
            // returns 0. A wrong key or damaged input shows up here as a CryptographicException
            // from padding removal, and that exception reaches the caller.
            while ((readLength = cs.Read(outputBytes, outputLength, outputBytes.Length - outputLength)) > 0)
            {
                outputLength += readLength;
            }
            string outputString = new UTF8Encoding().GetString(outputBytes, 0, outputLength);
            // Trim removes NUL characters from both ends only; any NULs inside the text are kept.
            return outputString.Trim('\0');
        }

        /// <summary>
        /// Derives the key and IV from the password on every call. Only the static Decrypt given
        /// the exact same password string, with the same case, can read the result.
        /// </summary>
        public static string Encrypt(string input, string key)
        {
            // check arguments
            if (input == null)
                throw new ArgumentNullException("input");
            // A password made only of whitespace is rejected, but the untrimmed string is what
            // feeds derivation. So "abc" and " abc" give different keys.
            if (key == null || key.Trim() == "")
                throw new ArgumentNullException("key");

            // volatile state data
            byte[] salt = System.Text.Encoding.ASCII.GetBytes(key.ToLower());

            // produce the key and create the Rijndael instance
            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(key, salt);
            RijndaelManaged rijn = new RijndaelManaged();
            rijn.Padding = PaddingMode.PKCS7;
            // GetBytes keeps reading from one derived stream: the first 32 bytes become the key
            // and the next 16 the IV. Decrypt must request them in the same order to get the same
            // key and IV.
            ICryptoTransform encryptor = rijn.CreateEncryptor(passwordBytes.GetBytes(32), passwordBytes.GetBytes(16));

            // encrypt the data
            byte[] inputBytes = new UTF8Encoding().GetBytes(input);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
            cs.Write(inputBytes, 0, inputBytes.Length);
            cs.FlushFinalBlock();
            byte[] outputBytes = ms.ToArray();
            return Convert.ToBase64String(outputBytes);
        }

        public static string Decrypt(string input, string key)
        {
            // check arguments
            if (input == null)
                throw new ArgumentNullException("input");
            if (key == null || key.Trim() == "")
                throw new ArgumentNullException("key");

            // volatile state data
            byte[] salt = System.Text.Encoding.ASCII.GetBytes(key.ToLower());

            // produce the key and create the Rijndael instance
            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(key, salt);
            RijndaelManaged rijn = new RijndaelManaged();
            rijn.Padding = PaddingMode.PKCS7;
            ICryptoTransform decryptor = rijn.CreateDecryptor(passwordBytes.GetBytes(32), passwordBytes.GetBytes(16));

            // decrypt the data
            byte[] inputBytes = Convert.FromBase64String(input);
            byte[] outputBytes = new byte[inputBytes.Length];
            MemoryStream ms = new MemoryStream(inputBytes);
            CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
            int outputLength = 0;
            int readLength;
            while ((readLength = cs.Read(outputBytes, outputLength, outputBytes.Length - outputLength)) > 0)
            {
                outputLength += readLength;
            }
            string outputString = new UTF8Encoding().GetString(outputBytes, 0, outputLength);
            
            return outputString.Trim('\0');
        }

        public static string MD5Hash(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // UTF-16 bytes are hashed, so the result differs from an MD5 of the same text encoded
            // as UTF-8.
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] buffer = encoding.GetBytes(input);
            // Hash the data using the MD5 algorithm
            byte[] hashBytes = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(buffer);
            // BitConverter produces uppercase byte pairs joined by dashes, such as "0A-FF".
            // Removing the dashes leaves 32 hex characters for the 16-byte digest.
            string hash = BitConverter.ToString(hashBytes);
            hash = hash.Replace("-", "");

            return hash;
        }
     
    }
}
