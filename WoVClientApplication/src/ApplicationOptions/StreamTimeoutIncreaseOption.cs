/*
 * Key Add raises RuntimeConfig.RearmTimeoutInMs by 1000 ms per press while it is below 5000.
 * Otherwise it prints a refusal and waits for any key. This option is left out of help.
 */
using System;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamTimeoutIncreaseOption : ApplicationOption
    {
        readonly RuntimeConfig _config;
        readonly WorkingMode _workingMode;
        readonly Action _refreshDisplay;

        public StreamTimeoutIncreaseOption(RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay)
        {
            _config = config;
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override string HelpText
        {
            get { return "Increase Self Rearming Timeout"; }
        }

        public override bool PrintInHelp
        {
            get { return false; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.Add; }
        }

        public override void Invoke()
        {
            // For example, 4000 becomes 5000, and at 5000 the press is refused. Together with the
            // decrease option, this keeps the timeout stepping between 1000 and 5000 when it
            // starts at a whole number of seconds in that range.
            if (_config.RearmTimeoutInMs < 5000)
            {
                _config.RearmTimeoutInMs += 1000;
            }
            else
            {
                Console.ForegroundColor = ConsoleColor.Magenta;
                Console.WriteLine("You can't set timeout greater than 5000 ms. Press any key to continue.");
                Console.ReadKey();
                Console.ResetColor();
            }

            _refreshDisplay();
        }
    }
}
