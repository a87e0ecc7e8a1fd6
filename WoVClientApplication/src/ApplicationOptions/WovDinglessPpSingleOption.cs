/*
 * Menu option on the 3 key that runs the base Invoke, turns the ding flag off and registers a
 * dingless, preprocessed wake-phrase handler in single-shot form, then prints the call and a
 * listening prompt.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: WovDinglessPpSingleOption
    public class WovDinglessPpSingleOption : WovStreamOption
    {
        public WovDinglessPpSingleOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Register WoV Notification(Dingless, PreProcessed stream, single shot)";

        public override ConsoleKey Key => ConsoleKey.D3;

        public override void Invoke()
        {
            base.Invoke();
            // Resets a flag any dinged option may have left on, so successful notifications stay
            // silent.
            _config.Dinged = false;
            // True marks the single-shot form; key 4 sends false.
            _wovApi.RegisterNotificationHandler(_config.ApplicationGuid, CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypePreprocessed, true);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterNotificationHandler(CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypePreprocessed, true)");
            Console.WriteLine("Now listening to key phrase...");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: WovDinglessPpSingleOption
}
