/*
 * Key 3 registers a dingless notification handler for preprocessed audio with the last argument
 * set to true, which its help text labels single shoot. It then listens for the stream.
 */
using System;
using System.Collections.Generic;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class WovFarfieldSingleOption : WovStreamOption
    {
        public WovFarfieldSingleOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config, Func<bool, List<byte>, string, string> saveStream) : base(wovApi, config, saveStream)
        {
        }

        public override string HelpText
        {
            get { return "Register WoV Notification(Dingless, single shoot)"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.D3; }
        }

        public override void Invoke()
        {
            base.Invoke();
            
            // Dinged is cleared before the handler is registered and before listening starts, so
            // the flag starts false for this registration.
            _config.Dinged = false;

            _wovApi.RegisterNotificationHandler(
                _config.ApplicationGuid, 
                CalrinoSpeechMode.IntelSpeechModeDingless, 
                CalrinoStreamType.IntelStreamTypePreprocessed,
                true);
            
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDingless, true)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();

            // ListenForStream is inherited from WovStreamOption.
            ListenForStream();
        }
    }
}
