/*
 * Key U calls UnregisterNotificationHandler on the WoV wrapper, undoing the registrations made by
 * keys 3 and 4. It prints the call and a message that the key phrase is no longer awaited.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class WovUnregisterOption : WovOption
    {
        public WovUnregisterOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config)
        {
        }

        public override string HelpText
        {
            get { return "Unregister WoV Notification"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.U; }
        }

        public override void Invoke()
        {
            _wovApi.UnregisterNotificationHandler();

            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("UnregisterNotificationHandler()");
            Console.WriteLine("No longer waiting for the key phrase");
            Console.ResetColor();
        }
    }
}
