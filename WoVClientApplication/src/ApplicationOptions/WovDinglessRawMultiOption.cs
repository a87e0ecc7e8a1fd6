/*
 * Menu option on the 8 key that runs the base Invoke, switches the ding flag off and registers a
 * dingless wake-phrase handler on the raw stream, then prints the call and a listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDinglessRawMultiOption
    public class WovDinglessRawMultiOption : WovStreamOption
    {
        public WovDinglessRawMultiOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dingless, RAW stream, multiple notifications)";

        public override ConsoleKey Key => ConsoleKey.D8;

        public override void Invoke()
        {
            base.Invoke();
            // Needed because the flag lives in the shared config and a dinged option may have set
            // it.
            _config.Dinged = false;
            // False for multiple notifications; key 7 passes true.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypeRaw, false);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypeRaw, false)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDinglessRawMultiOption
}
