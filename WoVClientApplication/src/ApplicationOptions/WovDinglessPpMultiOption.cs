/*
 * Menu option on the 4 key that runs the base Invoke, clears the ding flag and registers a
 * dingless, preprocessed wake-phrase handler, then prints the call and a listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDinglessPpMultiOption
    public class WovDinglessPpMultiOption : WovStreamOption
    {
        public WovDinglessPpMultiOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dingless, PreProcessed stream, multiple notifications)";

        public override ConsoleKey Key => ConsoleKey.D4;

        public override void Invoke()
        {
            base.Invoke();
            // Cleared explicitly because a dinged option may already have set it on the shared
            // config; otherwise PrintNotification would still ding.
            _config.Dinged = false;
            // False, as for the other multiple-notification options.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypePreprocessed, false);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypePreprocessed, false)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDinglessPpMultiOption
}
