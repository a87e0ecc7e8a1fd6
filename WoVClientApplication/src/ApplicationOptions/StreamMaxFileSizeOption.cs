/*
 * Key N asks for a maximum file length in seconds and stores it in RuntimeConfig.MaxFileSizeInSec
 * once it is a whole number of at least 1. It then refreshes the display. This option is left out
 * of help.
 */
using System;

namespace WoVClientApplication.ApplicationOptions
{
    public class StreamMaxFileSizeOption : ApplicationOption
    {
        readonly RuntimeConfig _config;
        readonly WorkingMode _workingMode;
        readonly Action _refreshDisplay;

        public StreamMaxFileSizeOption(RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay)
        {
            _config = config;
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override string HelpText
        {
            get { return "Set max file size in seconds"; }
        }

        public override bool PrintInHelp
        {
            get { return false; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.N; }
        }

        public override void Invoke()
        {
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.WriteLine("Provide max file size in seconds (press Enter to submit):");
            Validate(Console.ReadLine());
            Console.ResetColor();

            _refreshDisplay();
        }

        /// <summary>
        /// Validate calls itself with a new line of input after each bad entry, so it returns only
        /// after a value is stored. For example, "abc" fails TryParse, "0" fails the minimum check
        /// and "30" sets 30. Empty input also fails TryParse.
        /// </summary>
        private void Validate(string maxFileSize)
        {
            int parsedMaxSize;
            if (!int.TryParse(maxFileSize, out parsedMaxSize))
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("Input text is not a number. Set the correct value:");
                Validate(Console.ReadLine());
                return;
            }

            if (parsedMaxSize < 1)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("Minimum value is 1. Set the correct value:");
                Validate(Console.ReadLine());
                return;
            }

            _config.MaxFileSizeInSec = parsedMaxSize;
            Console.ResetColor();
        }
    }
}
