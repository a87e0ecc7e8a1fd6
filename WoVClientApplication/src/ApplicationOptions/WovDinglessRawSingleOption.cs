/*
 * Menu option on the 7 key that runs the base Invoke, clears the ding flag and registers a
 * dingless, raw-stream wake-phrase handler in single-shot form, then prints the call and a
 * listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDinglessRawSingleOption
    public class WovDinglessRawSingleOption : WovStreamOption
    {
        public WovDinglessRawSingleOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dingless, RAW stream, single shot)";

        public override ConsoleKey Key => ConsoleKey.D7;

        public override void Invoke()
        {
            base.Invoke();
            // Stops PrintNotification from dinging even if a dinged option ran before this one.
            _config.Dinged = false;
            // True is the single-shot value; key 8 sends false for repeated notifications.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypeRaw, true);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypeRaw, true)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDinglessRawSingleOption
}
