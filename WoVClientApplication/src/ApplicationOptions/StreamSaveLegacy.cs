/*
 * Menu option on X that writes the buffer chosen by IsRaw to a WAV file through a save callback,
 * then empties both buffers and prints the returned path; Program's rearm thread can inject X.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: StreamSaveLegacy
    public class StreamSaveLegacy : ApplicationOption
    {
        private readonly RuntimeConfig                           _config;
        /// <summary>
        /// Shaped like Program.CreateWaveFile: raw flag, bytes, name suffix, returned path.
        /// </summary>
        private readonly Func<bool, List<byte>, string, string>  _saveStream;
        public StreamSaveLegacy(RuntimeConfig config, Func<bool, List<byte>, string, string> saveStream)
        {
            _config     = config;
            _saveStream = saveStream;
        }

        public override string HelpText => "Save wave file of current session stream";

        public override ConsoleKey Key => ConsoleKey.X;

        public override void Invoke()
        {
            var outFile = new StringBuilder();
            // Held across the save and both clears, so PrintNotification cannot append between
            // them; bytes in the unselected buffer are discarded.
            _config.BufferMutex.WaitOne();
            outFile.Append(
                _saveStream(_config.IsRaw, ((!_config.IsRaw) ? _config.BufferPp : _config.BufferRaw), ""));
            _config.BufferPp.Clear();
            _config.BufferRaw.Clear();
            _config.BufferMutex.ReleaseMutex();

            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("Created wave file out of received buffer: {0}", outFile);
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: StreamSaveLegacy
}
