/*
 * Key 4 registers a dingless notification handler for preprocessed audio and then listens for the
 * stream. Invoke runs the inherited WovStreamOption step, clears RuntimeConfig.Dinged and
 * registers under the configured application GUID. It then prints the call and a listening message
 * and calls ListenForStream.
 */
using System;
using System.Collections.Generic;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class WovFarfieldMultiOption : WovStreamOption
    {
        public WovFarfieldMultiOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config, Func<bool, List<byte>, string, string> saveStream) 
            : base(wovApi, config, saveStream)
        {
        }

        public override string HelpText
        {
            get { return "Register WoV Notification(Dingless, multiple shoot)"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.D4; }
        }

        public override void Invoke()
        {
            base.Invoke();
            
            _config.Dinged = false;
            
            // This differs from the key 3 option only in the last argument, which is false here
            // and true there. The help texts call these multiple shoot and single shoot.
            _wovApi.RegisterNotificationHandler(
                _config.ApplicationGuid, 
                CalrinoSpeechMode.IntelSpeechModeDingless, 
                CalrinoStreamType.IntelStreamTypePreprocessed,
                false);

            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDingless, false)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();

            ListenForStream();
        }
    }
}
