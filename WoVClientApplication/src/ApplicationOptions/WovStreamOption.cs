/*
 * Base for stream options that collect raw and processed audio in the config's buffers and save
 * them as wave files at set intervals. Invoke empties both buffers under BufferMutex.
 * ListenForStream starts a timed loop that calls DumpStream whenever either buffer has data.
 * DumpStream hands each buffer to the saveStream delegate before clearing both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public abstract class WovStreamOption : WovOption
    {
        /// <summary>
        /// Called with a flag (true for the raw buffer, false for the processed one), the buffer
        /// and a name suffix; returns a status text that DumpStream prints.
        /// </summary>
        private readonly Func<bool, List<byte>, string, string> _saveStream;
        /// <summary>
        /// The loop of the latest farfield option; an earlier one ends when its delay is over.
        /// </summary>
        private static CancellationTokenSource _listening;

        public WovStreamOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config, Func<bool, List<byte>, string, string> saveStream)
            : base(wovApi, config)
        {
            _saveStream = saveStream;
        }

        public override void Invoke()
        {
            _config.BufferMutex.WaitOne();
                _config.BufferRaw.Clear();
                _config.BufferPp.Clear();
            _config.BufferMutex.ReleaseMutex();
        }

        protected async void ListenForStream()
        {
            _listening?.Cancel();
            var listening = _listening = new CancellationTokenSource();
            while (!listening.IsCancellationRequested)
            {
                // The interval is read again on every pass, so a new MaxFileSizeInSec takes effect
                // on the next wait; 10 seconds gives a 10000 ms delay.
                await Task.Delay(_config.MaxFileSizeInSec*1000);
                if (!listening.IsCancellationRequested && (_config.BufferPp.Count > 0 || _config.BufferRaw.Count > 0))
                {
                    DumpStream();
                }
            }
        }

        protected void DumpStream()
        {
            StringBuilder status = new StringBuilder();
            try
            {
                _config.BufferMutex.WaitOne();
                    status.AppendLine(_saveStream(true, _config.BufferRaw, "_Raw"));
                    status.AppendLine(_saveStream(false, _config.BufferPp, "_Pp"));
                    // The buffers are cleared only after both saves return; if either save throws,
                    // the data stays for the next dump, and the finally block still releases the
                    // mutex.
                    _config.BufferPp.Clear();
                    _config.BufferRaw.Clear();
            }
            catch (Exception e)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"Saving wave file failed: {e.Message}");
                Console.ResetColor();
                return;
            }
            finally
            {
                _config.BufferMutex.ReleaseMutex();
            }

            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine($"Created wave file out of received buffer: {status}");
            Console.ResetColor();
        }
    }
}
