/*
 * Validates and installs license files whose first line holds three '='-separated fields: a token
 * of the lowercase user name, a salted hex day count for the expiry, and a token of that day count
 * encrypted with the user-name token as key. Activation and checking run the same tests in order
 * (reference date, file present, field count, date not before today, user token, date token,
 * expiry) and return the first failing code, while any exception becomes UnknownLicenseError.
 * Activation then copies the file to its destination, and deactivation deletes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace RenleTra
{
    class EGLicenseChecker
    {
        String m_UserName;
        DateTime m_DateToCheck;
        /// <summary>
        /// Day counts for the date to check and for the expiry are both measured from this
        /// reference date.
        /// </summary>
        DateTime m_RefDate = new DateTime(2000, 01, 01);
        /// <summary>
        /// Key for the user-name token, taken from a type's name, so renaming that type changes
        /// every token and no longer matches existing license files.
        /// </summary>
        private static String m_strSeed = typeof(EGEncryptor).Name;


        internal EGLicenseChecker(String userName, DateTime dateToCheck)
        {
            // ToLower throws on a null name; the INI helper supplies an empty string when no user
            // is stored.
            this.m_UserName = userName.ToLower();
            this.m_DateToCheck = dateToCheck;
        }

        internal EGLicError ActivateLicense(String selectedFilePath, String destinationFilePath)
        {
            EGLicError ret = EGLicError.NoError;
            try
            {
                if (CheckInputDate() == EGLicError.NoError)
                {
                    if (File.Exists(selectedFilePath))
                    {
                        List<String> listLines = File.ReadLines(selectedFilePath).ToList();
                        if (listLines.Count >= 1)
                        {
                            // Only the first line counts; since the stored tokens have their '='
                            // padding trimmed, '=' serves as the field separator.
                            String[] secLic = listLines.FirstOrDefault().Split('=');

                            if (secLic.Length >= 3)
                            {
                                String licFile_CPUEncr = secLic[0];
                                String licFile_ExpirDate = secLic[1];
                                String licFile_ExpirDateEncr = secLic[2];

                                // encrypt the user name with default seed
                                m_strSeed = typeof(EGEncryptor).Name;
                                // Trimming the padding and uppercasing gives the form the first
                                // field must match exactly, as Equals is case-sensitive.
                                String strUserNameEncrV1 = EncryptDetail(m_strSeed, this.m_UserName);
                                strUserNameEncrV1 = strUserNameEncrV1.Trim('=').ToUpper();

                                // Whole days from the reference date to the date to check, e.g.
                                // ten days later gives 10.
                                Int64 numDaysPreActivate = Convert.ToInt64((this.m_DateToCheck.Date - m_RefDate).TotalDays);
                                Int64 numDaysActual = Convert.ToInt64((DateTime.Now.Date - m_RefDate).TotalDays);

                                // The date to check must be today's local date or later.
                                if (numDaysPreActivate >= numDaysActual) {
                                    // Decodes the expiry as a day count, e.g. "1b8c1" gives 123,
                                    // so the license holds while the date to check is at most 123
                                    // days after the reference date.
                                    var dtMax = EGEncryptor.DeSaltDate(licFile_ExpirDate);
                                    // The expiry field is re-encrypted with the user-name token as
                                    // key; a license made for another name or with an edited date
                                    // will not reproduce the third field.
                                    String strDateEncryptedV1 = EncryptDetail(strUserNameEncrV1, licFile_ExpirDate);
                                    strDateEncryptedV1 = strDateEncryptedV1.Trim('=').ToUpper();

                                    if (licFile_CPUEncr.Equals(strUserNameEncrV1))
                                    {
                                        if (strDateEncryptedV1.Equals(licFile_ExpirDateEncr))
                                        {
                                            if (numDaysPreActivate <= dtMax) {
                                                
                                                string strCPUIDEncrV2 = "";

                                                // Reached only when every test passes; install
                                                // errors become LicFolderNotFound or, if copying
                                                // throws, UnknownLicenseError.
                                                ret = InstallLicenseFile(selectedFilePath, destinationFilePath, strCPUIDEncrV2);
                                            }
                                            else
                                            {
                                                ret = EGLicError.LicExpired;
                                            }
                                        }
                                        else
                                        {
                                            ret = EGLicError.LicFileCorrupted;
                                        }
                                    }
                                    else
                                    {
                                        ret = EGLicError.UserIdMismatch;
                                    }
                                }
                                else {
                                    ret = EGLicError.ActivationBeforeGenreration;
                                }
                            }
                            else {
                                ret = EGLicError.LicFileCorrupted;
                            }
                        }
                        else
                        {
                            ret = EGLicError.LicFileCorrupted;
                        }
                    }
                    else {
                        ret = EGLicError.LicFileNotFound;
                    }
                }
                else {
                    ret = EGLicError.DateBeforeLaunch;
                }
            }
            catch (Exception)
            {
                ret = EGLicError.UnknownLicenseError;
            }
            return ret;
        }

        internal EGLicError CheckLicense(String licFilePath)
        {
            // Starts as NotApplicable, but every branch below assigns a definite code.
            EGLicError ret = EGLicError.NotApplicable;
            try
            {
                if (CheckInputDate() == EGLicError.NoError)
                {
                    if (File.Exists(licFilePath))
                    {
                        List<String> listLines = File.ReadLines(licFilePath).ToList();
                        if (listLines.Count >= 1)
                        {
                            String[] secLic = listLines.FirstOrDefault().Split('=');

                            if (secLic.Length >= 3)
                            {
                                String licFile_CPUEncr = secLic[0];
                                String licFile_ExpirDate = secLic[1];
                                String licFile_ExpirDateEncr = secLic[2];

                                // encrypt the user name with default seed
                                m_strSeed = typeof(EGEncryptor).Name;
                                String strUserNameEncrV1 = EncryptDetail(m_strSeed, this.m_UserName);
                                strUserNameEncrV1 = strUserNameEncrV1.Trim('=').ToUpper();
                                
                                Int64 numPreActivationDays = Convert.ToInt64((this.m_DateToCheck.Date - m_RefDate).TotalDays);
                                
                                // Decoded before the date test; a malformed hex field throws here
                                // and yields UnknownLicenseError.
                                var numMaxAllowedDays = EGEncryptor.DeSaltDate(licFile_ExpirDate);
                                
                                Int64 numExpireActualDays = Convert.ToInt64((DateTime.Now.Date - m_RefDate).TotalDays);
                                
                                if (numPreActivationDays >= numExpireActualDays)
                                {
                                    String strDateEncryptedV1 = EncryptDetail(strUserNameEncrV1, licFile_ExpirDate);
                                    strDateEncryptedV1 = strDateEncryptedV1.Trim('=').ToUpper();

                                    if (licFile_CPUEncr.Equals(strUserNameEncrV1))
                                    {
                                        if (strDateEncryptedV1.Equals(licFile_ExpirDateEncr))
                                        {
                                            // Unlike activation, success here only reports NoError
                                            // and touches no file.
                                            if (numPreActivationDays <= numMaxAllowedDays) {
                                                ret = EGLicError.NoError;
                                            }
                                            else
                                            {
                                                ret = EGLicError.LicExpired;
                                            }
                                        }
                                        else
                                        {
                                            ret = EGLicError.LicFileCorrupted;
                                        }
                                    }
                                    else
                                    {
                                        ret = EGLicError.UserIdMismatch;
                                    }
                                }
                                else
                                {
                                    ret = EGLicError.CheckingBeforeActivation;
                                }
                            }
                            else
                            {
                                ret = EGLicError.LicFileCorrupted;
                            }
                        }
                        else
                        {
                            ret = EGLicError.LicFileCorrupted;
                        }
                    }
                    else
                    {
                        ret = EGLicError.LicFileNotFound;
                    }
                }
                else {
                    ret = EGLicError.DateBeforeLaunch;
                }
            }
            catch (Exception)
            {
                ret = EGLicError.UnknownLicenseError;
            }
            return ret;
        }

        internal EGLicError DeActivateLicense(String licFilePath)
        {
            EGLicError ret = EGLicError.UnknownLicenseError;
            try
            {
                // Deleting a file that does not exist in an existing folder does not throw, so
                // this returns NoError then too; other failures keep UnknownLicenseError.
                File.Delete(licFilePath);
                ret = EGLicError.NoError;
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Returns the Base64 token, or an empty string when EncryptData reports an error code.
        /// </summary>
        static String EncryptDetail(string seed, String encryptText)
        {
            String encrRet = "";
            try
            {
                var _strSeed = seed;
                EGEncryptor.EncryptData(_strSeed, encryptText, out encrRet);
            }
            catch (Exception)
            {
                throw;
            }
            return encrRet;
        }

        static EGLicError InstallLicenseFile(String selectedFilePath, String destinationFilePath, String encrCPUID)
        {
            EGLicError ret = EGLicError.NotApplicable;
            // The destination folder must already exist; the file is copied over any existing one.
            if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(destinationFilePath)))
            {
                // Copy license key file to data path
                File.Copy(selectedFilePath, destinationFilePath, true);
                List<String> listLines = File.ReadLines(destinationFilePath).ToList();
                listLines[0] += encrCPUID;
                File.WriteAllLines(destinationFilePath, listLines);
                ret = EGLicError.NoError;
            }
            else
            {
                ret = EGLicError.LicFolderNotFound;
            }
            return ret;
        }

        EGLicError CheckInputDate()
        {
            EGLicError ret = EGLicError.NotApplicable;
            // Compares full DateTime values, so any time on the reference day passes.
            if (this.m_DateToCheck >= m_RefDate)
            {
                ret = EGLicError.NoError;
            }
            else
            {
                ret = EGLicError.DateBeforeLaunch;
            }
            return ret;
        }
    }
}
