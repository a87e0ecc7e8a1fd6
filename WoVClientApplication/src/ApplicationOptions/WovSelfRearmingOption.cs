/*
 * Key M flips RuntimeConfig.SelfRearmModeEnabled and then calls the refresh callback. It is listed
 * only in the WovStream option set, alongside the options that edit the rearm timeout and the
 * save-on-rearm flag.
 */
using System;

namespace WoVClientApplication.ApplicationOptions
{
    public class WovSelfRearmingOption : ApplicationOption
    {
        readonly RuntimeConfig _config;
        readonly WorkingMode _workingMode;
        readonly Action _refreshDisplay;

        public WovSelfRearmingOption(RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay)
        {
            _config = config;
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override string HelpText
        {
            get { return "Toggle self rearming mode"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.M; }
        }

        public override void Invoke()
        {
            _config.SelfRearmModeEnabled = !_config.SelfRearmModeEnabled;
            _refreshDisplay();
        }
    }
}
