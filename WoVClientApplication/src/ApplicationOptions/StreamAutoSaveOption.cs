/*
 * Key Z flips RuntimeConfig.SaveFileOnSaveRearm on each press and then calls the refresh callback
 * so the display can show the new value. No API call is made.
 */
using System;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamAutoSaveOption : ApplicationOption
    {
        readonly RuntimeConfig _config;
        readonly WorkingMode _workingMode;
        readonly Action _refreshDisplay;

        public StreamAutoSaveOption(RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay)
        {
            _config = config;
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override string HelpText
        {
            get { return "Toggle save file on self-rearm"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.Z; }
        }

        public override void Invoke()
        {
            // Two presses restore the original value.
            _config.SaveFileOnSaveRearm = !_config.SaveFileOnSaveRearm;
            _refreshDisplay();
        }
    }
}
