/*
 * Key S calls StopStreamingSession on the WoV wrapper and echoes the call name in dark yellow. It
 * derives from WovOption, so it receives only the wrapper and config, not the save callback that
 * the stream options take.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamStopOption : WovOption 
    {
        public StreamStopOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config)
        {
        }

        public override string HelpText
        {
            get { return "Stop streaming session call (use with multiple notifications)"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.S; }
        }

        public override void Invoke()
        {
            _wovApi.StopStreamingSession();
            
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("StopStreamingSession()");
            Console.ResetColor();
        }
    }
}
