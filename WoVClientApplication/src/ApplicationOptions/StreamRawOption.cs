/*
 * Menu option on the R key that runs the base Invoke, then registers a raw stream handler for this
 * application's GUID and prints the call. PrintNotification files raw buffers into BufferRaw.
 */
using System;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Stream Option: StreamRawOption
    public class StreamRawOption : WovStreamOption
    {
        public StreamRawOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config, null)
        {
        }
        public override string HelpText => "Start RAW stream";

        public override ConsoleKey Key => ConsoleKey.R;

        public override void Invoke()
        {
            base.Invoke();
            // Differs from the P option only in the stream type passed here.
            _wovApi.RegisterStreamHandler(_config.ApplicationGuid, CalrinoStreamType.IntelStreamTypeRaw);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("RegisterStreamHandler(CalrinoStreamType.IntelStreamTypeRaw)");
            Console.ResetColor();
        }
    }
    #endregion //StreamOption: StreamRawOption
}
