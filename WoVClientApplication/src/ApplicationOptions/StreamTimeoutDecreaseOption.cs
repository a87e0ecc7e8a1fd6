/*
 * Key Subtract lowers RuntimeConfig.RearmTimeoutInMs by 1000 ms per press while it is above 1000.
 * Otherwise it prints a refusal and waits for any key. This option is left out of help.
 */
using System;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamTimeoutDecreaseOption : ApplicationOption
    {
        readonly RuntimeConfig _config;
        readonly WorkingMode _workingMode;
        readonly Action _refreshDisplay;

        public StreamTimeoutDecreaseOption(RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay)
        {
            _config = config;
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override string HelpText
        {
            get { return "Decrease Self Rearming Timeout"; }
        }

        public override bool PrintInHelp
        {
            get { return false; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.Subtract; }
        }

        public override void Invoke()
        {
            // For example, 3000 becomes 2000, and at 1000 the press is refused. The display
            // refresh runs in both branches, and on refusal it runs after the key press.
            if (_config.RearmTimeoutInMs > 1000)
            {
                _config.RearmTimeoutInMs -= 1000;
            }
            else
            {
                Console.ForegroundColor = ConsoleColor.Magenta;
                Console.WriteLine("You can't set timeout less than 1000 ms. Press any key to continue.");
                Console.ReadKey();
                Console.ResetColor();
            }

            _refreshDisplay();
        }
    }
}
