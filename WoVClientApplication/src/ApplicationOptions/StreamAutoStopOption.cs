/*
 * Console option on the T key that moves the shared runtime config's self-rearming timeout by 1000
 * ms per press. The direction flips on every fifth press.
 */
using System;

namespace WoVClientApplication.ApplicationOptions
{
    #region Application Option: StreamAutoStopOption
    public class StreamAutoStopOption : ApplicationOption
    {
        private readonly RuntimeConfig _config;
        /// <summary>
        /// Counts presses; together with _reverse, which starts false, it makes the first presses
        /// add time.
        /// </summary>
        private          int           _cnt;
        private          bool          _reverse;

        public StreamAutoStopOption(RuntimeConfig config)
        {
            _config = config;
            _cnt    = 0;
        }

        public override string HelpText => "Change Self Rearming Timeout";

        public override ConsoleKey Key => ConsoleKey.T;

        public override void Invoke()
        {
            _cnt++;
            // Flips when the count is a multiple of 5. Presses 1–4 add 1000 ms, press 5 flips and
            // presses 5–9 subtract, and press 10 flips back to adding.
            _reverse = _cnt % 5 == 0 ? !_reverse : _reverse;
            if (!_reverse)
            {
                _config.RearmTimeoutInMs += 1000;
            }
            else
            {
                _config.RearmTimeoutInMs -= 1000;
            }

            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.WriteLine($"Setting self rearming timeout to {_config.RearmTimeoutInMs} ms.");
            Console.ResetColor();
        }
    }
    #endregion //StreamAutoStop:  StreamAutoStopOption
}
