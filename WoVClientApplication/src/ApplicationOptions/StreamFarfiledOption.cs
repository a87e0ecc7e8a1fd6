/*
 * Key P starts a preprocessed stream. Invoke runs the inherited WovStreamOption step, registers a
 * stream handler under the configured application GUID and prints that call in dark yellow. It
 * then hands off to the inherited ListenForStream.
 */
using System;
using System.Collections.Generic;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamFarfiledOption : WovStreamOption
    {
        public StreamFarfiledOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config, Func<bool, List<byte>, string, string> saveStream) 
            : base(wovApi, config, saveStream)
        {
        }

        public override string HelpText
        {
            get { return "Start stream"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.P; }
        }

        public override void Invoke()
        {
            base.Invoke();
            
            _wovApi.RegisterStreamHandler(_config.ApplicationGuid, CalrinoStreamType.IntelStreamTypePreprocessed);
            
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterStreamHandler(CalrinoStreamType.IntelStreamTypePreprocessed)");
            Console.ResetColor();

            // Listening starts only after the registration call has returned.
            ListenForStream();
        }
    }
}
