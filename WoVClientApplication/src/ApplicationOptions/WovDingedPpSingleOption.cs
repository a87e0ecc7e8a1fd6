/*
 * Menu option on the 1 key that runs the base Invoke, enables the ding flag and registers a
 * dinged, preprocessed wake-phrase handler, then echoes the call and a listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDingedPpSingleOption
    public class WovDingedPpSingleOption : WovStreamOption
    {
        public WovDingedPpSingleOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dinged, PreProcessed stream, single shoot)";

        public override ConsoleKey Key => ConsoleKey.D1;

        public override void Invoke()
        {
            base.Invoke();
            // Turns on the Hand sound and ding marker that PrintNotification emits for each
            // successful notification.
            _config.Dinged = true;
            // True matches the single-shot help text; the 2 option passes false.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypePreprocessed, true);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypePreprocessed, true)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDingedPpSingleOption
}
