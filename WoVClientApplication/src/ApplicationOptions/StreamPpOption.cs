/*
 * Menu option on the P key that runs the base Invoke, then registers a preprocessed stream handler
 * with the service for this application's GUID and prints the call in dark yellow.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: StreamPpOption
    public class StreamPpOption : WovStreamOption
    {
        public StreamPpOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Start PreProcessed stream";

        public override ConsoleKey Key => ConsoleKey.P;

        public override void Invoke()
        {
            base.Invoke();
            // The GUID comes from Program.CreateGuid and is shared by every option.
            _wovApi.RegisterStreamHandler(_config.ApplicationGuid, CalrinoStreamType.IntelStreamTypePreprocessed);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterStreamHandler(CalrinoStreamType.IntelStreamTypePreprocessed)");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: StreamPpOption
}
