/*
 * Key X saves the current session's stream by calling the inherited DumpStream. It has no prompt,
 * API call or output of its own here.
 */
using System;
using System.Collections.Generic;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamSaveFarfield : WovStreamOption
    {
        public StreamSaveFarfield(IWoVServiceApiWrapper wovApi, RuntimeConfig config, Func<bool, List<byte>, string, string> saveStream) 
            : base(wovApi, config, saveStream)
        {
        }

        public override string HelpText
        {
            get { return "Save wave file of current session stream"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.X; }
        }

        public override void Invoke()
        {
            // Unlike the options that register handlers, this Invoke does not call base.Invoke.
            DumpStream();
        }
    }
}
