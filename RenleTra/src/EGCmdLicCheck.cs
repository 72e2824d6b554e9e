/*
 * Command base gated on the license: CanExcute checks the license file under the resources folder
 * against the current UTC time, allows execution only on NoError and otherwise logs that error's
 * message.
 */
using log4net;
using System;

namespace RenleTra {
    public abstract class EGCmdLicCheck : EGCmd
    {
        protected EGCmdLicCheck() {}
        protected override Boolean CanExcute() {
            var result = false;
            var licErr = IsLicValid();
            if (licErr == EGLicError.NoError) {
                result = true;
            }
            else {
                EGLogger.Instance().Log.Error(licErr.ToMessage());
            }
            return result;
        }

        public static EGLicError IsLicValid() {
            string licPath = EGEnvironment.LicenseFilePath;
            return EGLicCheckerAPI.CheckLicense(licPath, System.DateTime.UtcNow);
        }
    }
}
