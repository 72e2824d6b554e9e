/*
 * Hashes a key string with SHA-1 into an 8-byte DES key and IV, DES-encrypts an uppercased,
 * length-prefixed ASCII string into a short Base64 token, and converts day counts to and from a
 * salted hexadecimal form. The key and IV sit in shared static fields that InitKey overwrites on
 * every EncryptData call, so InitKey must run before each encryption.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace RenleTra
{
    public class EGEncryptor
    {
        /// <summary>
        /// Shared by all calls; filled by InitKey from the first 16 bytes of the hash.
        /// </summary>
        static byte[] m_Key = new byte[8];
        static byte[] m_IV = new byte[8];

        public static EGLicError EncryptData(string strKey, string strData, out string strResult)
        {
            EGLicError ret = EGLicError.NotApplicable;
            strResult = "";
            // Input is uppercased before encryption, so tokens do not depend on the case of
            // strData.
            strData = strData.ToUpper();
            // Inputs over 92160 characters return DataTooLong before any key work.
            if (strData.Length <= 92160)
            {
                if (InitKey(strKey) == true)
                {
                    // Prefixes the length as five zero-padded digits, e.g. "ABC" becomes
                    // "00003ABC".
                    strData = String.Format("{0,5:00000}" + strData, strData.Length);

                    Byte[] buffer = new byte[strData.Length];
                    (new ASCIIEncoding()).GetBytes(strData, 0, strData.Length, buffer, 0);

                    ICryptoTransform encryptor = (new DESCryptoServiceProvider()).CreateEncryptor(m_Key, m_IV);
                    CryptoStream csin = new CryptoStream(new MemoryStream(buffer), encryptor, CryptoStreamMode.Read);

                    MemoryStream memStream = new MemoryStream();

                    int bytes;
                    byte[] aByte = new byte[1024];
                    do
                    {
                        // Reads the plaintext through the encrypting stream in 1024-byte chunks
                        // until it returns zero.
                        bytes = csin.Read(aByte, 0, 1024);
                        if (bytes != 0)
                        {
                            memStream.Write(aByte, 0, bytes);
                        }
                    } while (bytes > 0);

                    if (memStream.Length > 0)
                    {
                        // Only the first four ciphertext bytes are encoded, giving an
                        // eight-character token that ends in "==".
                        strResult = Convert.ToBase64String(memStream.GetBuffer(), 0, 4);
                        ret = EGLicError.NoError;
                    }
                    else
                    {
                        ret = EGLicError.EncryptionError;
                        strResult = "";
                    }
                }
                else
                {
                    ret = EGLicError.KeyNotGenerated;
                }
            }
            else
            {
                ret = EGLicError.DataTooLong;
            }

            return ret;
        }

        static bool InitKey(string strKey)
        {
            try
            {
                Byte[] byteKey = new byte[strKey.Length];
                (new ASCIIEncoding()).GetBytes(strKey, 0, strKey.Length, byteKey, 0);

                SHA1CryptoServiceProvider CryptSvc = new SHA1CryptoServiceProvider();
                Byte[] data = CryptSvc.ComputeHash(byteKey);

                // SHA-1 yields 20 bytes: bytes 0 to 7 become the key, 8 to 15 the IV, and the last
                // four are not used.
                for (int i = 0; i < 8; i++)
                    m_Key[i] = data[i];
                for (int i = 8; i < 16; i++)
                    m_IV[i - 8] = data[i];

                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a null key string, returns false so EncryptData reports
                // KeyNotGenerated.
                return false;
            }
        }

        /// <summary>
        /// Puts a random digit after each decimal digit of numDays and returns the result as
        /// lowercase hex; e.g. 123 with salt digits 1, 8, 3 gives 112833, returned as "1b8c1".
        /// </summary>
        public static String SaltDate(long numDays)
        {
            String date = numDays.ToString();
            var rand = new Random();

            var chararray = date.ToCharArray();
            var appended = new String[chararray.Length];

            for (var i = 0; i < chararray.Length; i++)
            {
                // Next(0, 9) returns 0 through 8, so a salt digit is never 9.
                appended[i] = String.Format("{0}{1}", chararray[i], rand.Next(0, 9));
            }

            var result = String.Join("", appended);

            long numDaysOut = 0;
            // A doubled string too large for a long leaves numDaysOut at zero.
            long.TryParse(result, out numDaysOut);

            return numDaysOut.ToString("X").ToLower();
        }

        /// <summary>
        /// Reverses SaltDate: parses the hex, keeps the digits at even positions and joins them, so
        /// "1b8c1" gives 112833 and then 123.
        /// </summary>
        public static long DeSaltDate(string date)
        {
            long d = 0;
            int tracker = 0;

            var asciiDateValue = System.Convert.ToInt64(date, 16);

            var charArray = asciiDateValue.ToString().ToCharArray();
            // Integer division drops an odd trailing digit; a one-digit value yields no digits,
            // the join is empty and the result is zero.
            var ls = new long[charArray.Length / 2];

            for (int i = 0; i < charArray.Length / 2; i++)
            {
                ls[i] = System.Convert.ToInt64(String.Format("{0}", charArray[tracker]));
                tracker += 2;
            }
            long.TryParse(String.Join("", ls), out d);
            return d;
        }
    }
}
