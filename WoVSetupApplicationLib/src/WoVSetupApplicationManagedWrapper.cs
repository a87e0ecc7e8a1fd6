/*
 * Forwards support checks, configuration reads and user model updates to native setup calls and
 * returns each native error code unchanged; the methods share no state and need no call order.
 */
using System;
using WoVClientApplicationDataTypes;
using WovClientApplicationWrapper;

namespace WoVSetupApplicationLib
{
    /// <summary>
    /// Managed wrapper class for Wov Setup Application API
    /// </summary>
    public class WoVSetupApplicationManagedWrapper
    {

        public IntelWoVErrorCodes IsWovSupported(ref Boolean isWoVSupported)
        {
            // The native call writes into this local, which is copied to the caller's flag
            // whatever error code comes back.
            Boolean isWovSupportedInternal = false;
            IntelWoVErrorCodes errvalue = IntelWovSetupDll.WSIsWovSupported(ref isWovSupportedInternal);
            isWoVSupported = isWovSupportedInternal;
            return errvalue;
        }

        public IntelWoVErrorCodes Query(ref WoVSetupConfiguration wovSetupConfiguration)
        {
            WoVSetupConfiguration wovSetupConfigurationInternal = new WoVSetupConfiguration();
            IntelWoVErrorCodes errvalue = IntelWovSetupDll.WSQuery(ref wovSetupConfigurationInternal);
            // The native read result is kept only on Success.
            if (errvalue == IntelWoVErrorCodes.Success)
            {
                wovSetupConfiguration = wovSetupConfigurationInternal;
            }
            return errvalue;
        }

        public IntelWoVErrorCodes Set(WoVSetupConfiguration wovSetupConfiguration)
        {
            // Only sensitivity and models path reach the native call.
            return IntelWovSetupDll.WSSetUserModelsAndSv(wovSetupConfiguration.UserSvSensitivity, wovSetupConfiguration.UserModelsPath);
        }
    }
}
