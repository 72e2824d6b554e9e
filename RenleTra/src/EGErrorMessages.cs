/*
 * Defines the result codes returned by the license and encryption routines, and maps each one to a
 * readable message that the license-gated command writes to the log.
 */
using System;

namespace RenleTra
{
    /// <summary>
    /// Values are implicit and follow declaration order, so inserting or reordering members
    /// renumbers every later code; NotApplicable, being first, is the default of an unset value.
    /// </summary>
    public enum EGLicError
    {
        NotApplicable,              // Not Applicable 
        NoError, // 1                  // No Error 
        InvalidUserName,            // Invalid Username
        /// <summary>
        /// Returned when the date to check is earlier than the license checker's reference date.
        /// </summary>
        DateBeforeLaunch,           // Date before launch 
        LicFolderNotFound,          //  License folder not found 
        LicFileNotFound,            // License file not found 
        /// <summary>
        /// Covers an empty file, a first line with fewer than three '='-separated fields, and a
        /// date field whose encrypted form does not match the third field.
        /// </summary>
        LicFileCorrupted,           // License file corrupted 
        /// <summary>
        /// Returned when the date to check lies more days after the reference date than the decoded
        /// expiry day count.
        /// </summary>
        LicExpired,                 // License expired
        /// <summary>
        /// Returned when the first license field differs from the token computed from the lowercase
        /// user name.
        /// </summary>
        UserIdMismatch,             // User id mismatch 
        MachineIDMismatch,          // Machine id mismatch    
        UnknownLicenseError,        // Unknown License Error 
        /// <summary>
        /// Returned by activation when the date to check falls before today's date.
        /// </summary>
        ActivationBeforeGenreration,// Licence activation before generation 
        /// <summary>
        /// The checking counterpart of the previous code, returned by CheckLicense.
        /// </summary>
        CheckingBeforeActivation,   // Checking before activation 
        CheckingWithoutActivation,  // Checking without activation
        /// <summary>
        /// The last three codes come only from EGEncryptor.EncryptData.
        /// </summary>
        DataTooLong,                // Data too long for encryption
        KeyNotGenerated,            // Encryption key not generated 
        EncryptionError             // Error in encryption operation
    };


    public static class EGLicErrorExtensionMethods
    {
        /// <summary>
        /// Each known code yields a fixed sentence-case text; a value outside the enum, such as a
        /// cast integer, falls to default and returns an empty string.
        /// </summary>
        public static String ToMessage(this EGLicError e)
        {
            var msg = "";
            switch (e)
            {
                case EGLicError.NotApplicable:
                    msg = "Not applicable";
                    break;
                case EGLicError.NoError:
                    msg = "No error";
                    break;
                case EGLicError.InvalidUserName:
                    msg = "Invalid user name";
                    break;
                case EGLicError.DateBeforeLaunch:
                    msg = "Date before launch";
                    break;
                case EGLicError.LicFolderNotFound:
                    msg = "License folder not found";
                    break;
                case EGLicError.LicFileNotFound:
                    msg = "License file not found";
                    break;
                case EGLicError.LicFileCorrupted:
                    msg = "License file corrupted";
                    break;
                case EGLicError.LicExpired:
                    msg = "License expired";
                    break;
                case EGLicError.UserIdMismatch:
                    msg = "User id mismatch";
                    break;
                case EGLicError.MachineIDMismatch:
                    msg = "Machine id mismatch";
                    break;
                case EGLicError.UnknownLicenseError:
                    msg = "Unknown license error";
                    break;
                case EGLicError.ActivationBeforeGenreration:
                    msg = "Licence activation before generation";
                    break;
                case EGLicError.CheckingBeforeActivation:
                    msg = "Checking before activation";
                    break;
                case EGLicError.CheckingWithoutActivation:
                    msg = "Checking without activation";
                    break;
                case EGLicError.DataTooLong:
                    msg = "Data too long";
                    break;
                case EGLicError.KeyNotGenerated:
                    msg = "Key not generated";
                    break;
                case EGLicError.EncryptionError:
                    msg = "Encryption error";
                    break;
                default:
                    break;
            }

            return msg;
        }
    }
}
