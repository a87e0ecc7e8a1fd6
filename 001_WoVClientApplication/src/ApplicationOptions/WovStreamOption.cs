using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public abstract class WovStreamOption : WovOption
    {
        private readonly Func<bool, List<byte>, string, string> _saveStream;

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
            while (true)
            {
                await Task.Delay(_config.MaxFileSizeInSec*1000);
                if (_config.BufferPp.Count > 0 || _config.BufferRaw.Count > 0)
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
                    _config.BufferPp.Clear();
                    _config.BufferRaw.Clear();
            }
            catch
            {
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
