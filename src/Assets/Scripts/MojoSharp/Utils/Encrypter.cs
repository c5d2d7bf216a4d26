/*
 * Encrypts text into a file and decrypts it back with AES. The key and IV are the UTF-8 bytes of
 * two constant strings, so a file can only be read back with the same constants.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MojoSharp.Utils
{
    public class Encrypter
    {
        private const string key_seed = "YOUR_32_BYTE_AES_KEY_HERE_000000";
        private const string IV_seed = "YOUR_16_BYTE_IV_";

        public static void CreateEncryptedFile(string text, string filePath)
        {
            // The whole file is replaced with the ciphertext bytes; StreamWriter encodes the text
            // as UTF-8 before it is encrypted.
            File.WriteAllBytes(filePath, EncryptString(text, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed)));
        }

        public static string ReadEncryptedFile(string filePath)
        {
            // Decrypting with a different key or IV, or reading a truncated file, typically throws
            // CryptographicException from the padding check instead of returning text.
            return Decrypt(File.ReadAllBytes(filePath), Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
        }

        private static byte[] EncryptString(string text, byte[] Key, byte[] IV)
        {
            byte[] encrypted;

            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(text);
                        }
                        // ToArray is called only after the StreamWriter's using block ends.
                        // Disposing the writer closes the CryptoStream, which writes the final
                        // padded block; reading any earlier would lose the tail.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            return encrypted;
        }

        private static string Decrypt(byte[] text, byte[] Key, byte[] IV)
        {
            string plaintext = null;

            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(text))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // ReadToEnd pulls all the decrypted bytes through the CryptoStream and
                            // decodes them as text.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }
    }
}
