/*
 * Encrypts and decrypts short ASCII strings with Triple DES and exchanges the ciphertext as Base64
 * text. Both methods derive the same key from the class's key string and use the same fixed IV, so
 * text from psEncrypt comes back unchanged through psDecrypt. Null or empty input gives an empty
 * string in either direction.
 */
using System.Text;
using System.Security.Cryptography;


namespace BririTix
{
    class Security
    {

        /// <summary>
        /// Shared by both methods. Its 8 bytes match the Triple DES block size, which the IV must
        /// have.
        /// </summary>
        private static byte[] lbtVector = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static string lscryptoKey = "CRYPTO_KEY_PLACEHOLDER";
        internal static string psDecrypt(string sQueryString)
        {

            byte[] lsDecryptedInBytes = null;
            TripleDESCryptoServiceProvider loTripleDES;
            MD5CryptoServiceProvider loHashMD5;

            if (string.IsNullOrEmpty(sQueryString ?? ""))
                return "";

            loTripleDES = new TripleDESCryptoServiceProvider();
            loHashMD5 = new MD5CryptoServiceProvider();

            try
            {
                // Throws FormatException when the input is not valid Base64.
                lsDecryptedInBytes = System.Convert.FromBase64String(sQueryString);
                // MD5 gives a 16-byte digest, which Triple DES accepts as a two-part key;
                // psEncrypt hashes the same string, so the keys match.
                loTripleDES.Key = loHashMD5.ComputeHash(Encoding.ASCII.GetBytes(lscryptoKey));
                loTripleDES.IV = lbtVector;

                // Uses the provider's default CBC mode and PKCS7 padding, which removes the
                // padding psEncrypt added; a different key or altered input raises a
                // CryptographicException.
                return Encoding.ASCII.GetString(loTripleDES.CreateDecryptor().TransformFinalBlock(lsDecryptedInBytes, 0, lsDecryptedInBytes.Length));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                loTripleDES.Clear();
                loHashMD5.Clear();

                loTripleDES = null;
                loHashMD5 = null;
            }
        }

        internal static string psEncrypt(string sInputVal)
        {
            //Encrypt a value. Returns encrypted string.

            string lsRetValue = null;
            if (string.IsNullOrEmpty(sInputVal ?? ""))
                return "";

            TripleDESCryptoServiceProvider loTripleDES = new TripleDESCryptoServiceProvider();
            MD5CryptoServiceProvider loHashMD5 = new MD5CryptoServiceProvider();

            byte[] lbtValueByteArray = null;

            try
            {
                // Characters outside ASCII become '?' here, so only ASCII text round-trips
                // exactly.
                lbtValueByteArray = Encoding.ASCII.GetBytes(sInputVal);
                loTripleDES.Key = loHashMD5.ComputeHash(Encoding.ASCII.GetBytes(lscryptoKey));
                loTripleDES.IV = lbtVector;

                sInputVal = System.Convert.ToBase64String(loTripleDES.CreateEncryptor().TransformFinalBlock(lbtValueByteArray, 0, lbtValueByteArray.Length));

                lsRetValue = sInputVal;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                throw ex;
            }
            catch (System.FormatException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                loTripleDES.Clear();
                loHashMD5.Clear();

                loTripleDES = null;
                loHashMD5 = null;
            }

            return lsRetValue;
        }
    }
}
