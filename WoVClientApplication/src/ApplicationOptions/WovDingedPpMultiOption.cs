/*
 * Menu option on the 2 key that runs the base Invoke, enables the ding flag and registers a
 * dinged, preprocessed wake-phrase notification handler, then prints the call and a listening
 * prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDingedPpMultiOption
    public class WovDingedPpMultiOption : WovStreamOption
    {
        public WovDingedPpMultiOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dinged, PreProcessed stream, multiple notifications)";

        public override ConsoleKey Key => ConsoleKey.D2;

        public override void Invoke()
        {
            base.Invoke();
            // Set first, so PrintNotification plays the Hand sound from the first successful
            // notification.
            _config.Dinged = true;
            // False here, true in the single-shot variants.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypePreprocessed, false);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypePreprocessed, false)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDingedPpMultiOption
}
