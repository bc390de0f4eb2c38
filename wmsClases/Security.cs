using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

namespace MELVIFEN.wmsClases
{
    /// <summary>
    /// Clase EncrypDecryptQueryString
    /// </summary>
    public class EncryptDecryptQueryString
    {
        private static byte[] _optionalEntropy = { 0, 0, 0, 0, 0 };
        /// <summary>
        /// Used as the IV by both CreateEncryptor and CreateDecryptor. It must be 8 bytes, the DES
        /// block size, and the same on both sides or Decrypt fails.
        /// </summary>
        private static byte[] _keyBytes = new byte[]{
           0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// Substring(0, 8) needs at least 8 characters. Those characters must also encode to
        /// exactly 8 UTF-8 bytes, the DES key length, so any non-ASCII character makes key creation
        /// throw.
        /// </summary>
        private static string _keyString = "CHANGEME";
        private static string _checksumKey = "__$$";

        #region Encrypt and Decrypt

        /// <summary>
        /// Encrypting the passed value
        /// </summary>
        /// <param name="stringToEncrypt"></param>
        /// <returns></returns>
        public string Encrypt(string stringToEncrypt)
        {
            try
            {

                //Set your encryption key
                byte[] rgbKey = Encoding.UTF8.GetBytes(_keyString.Substring(0, 8));

                // Uses the .NET defaults of CBC mode and PKCS7 padding, so output is padded to
                // whole 8-byte blocks. A 5-byte input becomes 8 bytes, or 16 hex characters.
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                //List the data to be encrypted
                byte[] inputByteArray = Encoding.UTF8.GetBytes(stringToEncrypt);

                MemoryStream ms = new MemoryStream();

                //Define a stream with the encryptor
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(rgbKey, _keyBytes), CryptoStreamMode.Write);

                //Encrypt
                cs.Write(inputByteArray, 0, inputByteArray.Length);

                // Writes the final padded block; without this the last block would be missing from
                // ms.
                cs.FlushFinalBlock();

                return GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                // On failure the exception message is returned in place of hex text, while Decrypt
                // reports failure as an empty string.
                return ex.Message;
            }

        }


        /// <summary>
        /// Decrypting the passed value
        /// </summary>
        /// <param name="stringToDecrypt"></param>
        /// <returns></returns>
        public string Decrypt(string stringToDecrypt)
        {

            try
            {

                //Set your Given key
                byte[] rgbKey = Encoding.UTF8.GetBytes(_keyString.Substring(0, 8));

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                //List the data to be Decrypted
                byte[] inputByteArray = GetBytes(stringToDecrypt);

                MemoryStream ms = new MemoryStream();

                //Define a stream with the decryptor
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(rgbKey, _keyBytes), CryptoStreamMode.Write);

                //Decrypt
                cs.Write(inputByteArray, 0, inputByteArray.Length);

                // Strips the padding; a wrong key or damaged input normally fails the padding
                // check here and throws.
                cs.FlushFinalBlock();

                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                // Any failure, including null input, returns an empty string, not an exception.
                return string.Empty;
            }

        }

        /// <summary>
        /// Converting BYTE array to string and returns
        /// </summary>
        /// <returns></returns>
        private static string GetString(byte[] data)
        {

            StringBuilder sb = new StringBuilder();

            foreach (byte b in data)
            {
                // "X2" always gives two upper-case digits, so 10 becomes "0A". Every byte is
                // exactly two characters, which GetBytes reads back in pairs.
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();

        }

        /// <summary>
        /// Converting string to BYTE array and returns
        /// </summary>
        /// <returns></returns>
        private static byte[] GetBytes(string data)
        {

            // Odd lengths round down, and the loop then reaches the last single character. For
            // "ABC", Substring(2, 2) throws.
            byte[] bytes = new byte[data.Length / 2];

            for (int i = 0; i < data.Length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(data.Substring(i, 2), 16);
            }
            return bytes;

        }

        #endregion

        #region Login page encryption

        /// <summary>
        /// Parsing the querystring and keeping it in Dictionary collection
        /// </summary>
        /// <param name="str">Decrypted querystring</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetParams(string str)
        {
            //for "&" it will split the values..
            try
            {
                // Only the text after the first '?' is parsed, and a string with no '?' is taken
                // whole. "p.aspx?a=1&b=2" yields "a=1&b=2".
                int testApostrophe = str.IndexOf('?');
                string urlNew = str;
                if (testApostrophe != -1)
                {
                    urlNew = str.Substring(testApostrophe + 1);
                }
                else
                {
                    urlNew = str;
                }

                // Empty pairs such as the one in "a=1&&b=2" are dropped.
                string[] strArray = urlNew.Split(
                    new char[] { '&' },
                    StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> d =
                    new Dictionary<string, string>();

                foreach (string s in strArray)
                {
                    //for "=", again it will split the values..
                    string[] fields = s.Split(new char[] { '=' });

                    // A pair with no '=' or more than one '=' is skipped, so "t=ab==" is lost. A
                    // pair with an empty key is skipped too.
                    if (fields.Length == 2 && !string.IsNullOrEmpty(fields[0]))
                    {
                        // The key is trimmed but the value is not. UnescapeDataString decodes %XX
                        // but leaves '+' as it is. A repeated key keeps its last value.
                        string key = Uri.UnescapeDataString(fields[0]).Trim();
                        string val = Uri.UnescapeDataString(fields[1]);
                        d[key] = val;
                    }
                }
                return d;
            }
            catch (Exception ex)
            {
                // Any failure, such as null input, gives an empty dictionary, so callers cannot
                // tell it from a query with no pairs.
                return new Dictionary<string, string>();
            }
        }
        #endregion
    }

}
