/*
 * Base for the MultiPa setup options: it keeps the API wrapper and the RuntimeConfig shared with
 * other options, and PrintResult writes a call's status in gray on Success or red otherwise, then
 * resets the console color.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{

    public abstract class MultiPaSetupOption : ApplicationOption
    {
        protected IMultiPaSetupApiWrapper _multiPaApi;
        protected RuntimeConfig _config;

        public MultiPaSetupOption(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config)
        {
            _multiPaApi = multiPaApi;
            _config = config;
        }

        protected void PrintResult(IntelMultiPaSetupErrorCodes result)
        {
            Console.ForegroundColor = result == IntelMultiPaSetupErrorCodes.Success ? ConsoleColor.Gray : ConsoleColor.Red;
            Console.WriteLine($"Call exited with status: {result}");
            Console.ResetColor();
        }
    }
}
