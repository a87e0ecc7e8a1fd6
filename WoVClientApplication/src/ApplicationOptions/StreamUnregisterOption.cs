/*
 * Key D calls UnregisterStreamSession on the WoV wrapper and echoes the call name in dark yellow.
 * Its menu line shows "D" unchanged, because ApplicationOption.ToString strips D only when a digit
 * follows it.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamUnregisterOption : WovOption
    {
        public StreamUnregisterOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config)
        {
        }

        public override string HelpText
        {
            get { return "Unregister stream session"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.D; }
        }

        public override void Invoke()
        {
            _wovApi.UnregisterStreamSession();

            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("UnregisterStreamSession()");
            Console.ResetColor();
        }
    }
}
