/*
 * Menu option on the 5 key that runs the base Invoke, sets the ding flag and registers a dinged,
 * raw-stream wake-phrase handler, then prints the call and a listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDingedRawSingleOption
    public class WovDingedRawSingleOption : WovStreamOption
    {
        public WovDingedRawSingleOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dinged, RAW stream, single shoot)";

        public override ConsoleKey Key => ConsoleKey.D5;

        public override void Invoke()
        {
            base.Invoke();
            // Makes each successful notification play the Hand sound in PrintNotification.
            _config.Dinged = true;
            // The last argument true is what the help text calls single shot; key 6 passes false.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypeRaw, true);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypeRaw, true)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDingedRawSingleOption
}
