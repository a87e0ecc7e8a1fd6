/*
 * Menu option on the 6 key that runs the base Invoke, enables the ding flag and registers a dinged
 * wake-phrase handler on the raw stream, then echoes the call and a listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDingedRawMultiOption
    public class WovDingedRawMultiOption : WovStreamOption
    {
        public WovDingedRawMultiOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dinged, RAW stream, multiple notifications)";

        public override ConsoleKey Key => ConsoleKey.D6;

        public override void Invoke()
        {
            base.Invoke();
            // PrintNotification reads this flag on each successful notification to decide whether
            // to ding.
            _config.Dinged = true;
            // Raw stream with false, the combination the help text labels multiple notifications.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypeRaw, false);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDinged, CalrinoStreamType.IntelStreamTypeRaw, false)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDingedRawMultiOption
}
