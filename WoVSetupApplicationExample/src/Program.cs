/*
 * Example of WoVSetupApplicationLib: asks whether wake-on-voice is supported, sets a user SV
 * sensitivity and models path, then queries them back and prints what comes back.
 */
using System;
using WoVClientApplicationDataTypes;
using WoVSetupApplicationLib;

namespace WoVSetupApplicationExample
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            var wovSetup = new WoVSetupApplicationManagedWrapper();
            bool isWovSupported = false;
            var status = wovSetup.IsWovSupported(ref isWovSupported);
            Console.WriteLine($"IsWovSupported: {isWovSupported} ({status})");

            var configuration = new WoVSetupConfiguration { UserSvSensitivity = 5, UserModelsPath = "models/user" };
            status = wovSetup.Set(configuration);
            Console.WriteLine($"Set(UserSvSensitivity: {configuration.UserSvSensitivity}, UserModelsPath: {configuration.UserModelsPath}) ({status})");

            var queried = new WoVSetupConfiguration();
            status = wovSetup.Query(ref queried);
            Console.WriteLine($"Query: UserSvSensitivity: {queried.UserSvSensitivity}, UserModelsPath: {queried.UserModelsPath} ({status})");
        }
    }
}
