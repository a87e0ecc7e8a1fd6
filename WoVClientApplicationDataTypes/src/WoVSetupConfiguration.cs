/*
 * Holds the user speaker-verification sensitivity and models path. A second constructor builds it
 * from the native struct by copying the string out of the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace WoVClientApplicationDataTypes
{
    public class WoVSetupConfiguration
    {
        public WoVSetupConfiguration()
        {
        }

        public WoVSetupConfiguration(WovSetupConfigurationWrapperStringToPtr configuration)
        {
            UserSvSensitivity = configuration.UserSvSensitivity;
            // The native string is copied into a managed string, so this object does not depend on
            // the pointer afterward. A zero pointer gives a null path.
            UserModelsPath = Marshal.PtrToStringAuto(configuration.UserModelsPath);
        }

        public uint UserSvSensitivity { get; set; }

        public string UserModelsPath { get; set; }
    }

    /// <summary>
    /// Native layout filled by WSQueryWrapper; the path stays owned by the native library.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WovSetupConfigurationWrapperStringToPtr
    {
        public uint UserSvSensitivity;
        public IntPtr UserModelsPath;
    }
}
