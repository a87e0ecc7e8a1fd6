/*
 * Menu option on A that queries the service for wake-on-voice status under this application's GUID
 * and prints the result code. On success it copies channel count, bit depth and container size
 * into the shared config, where Program.CreateWaveFile reads the channel count and container size
 * for the WAV format. It then prints vendor and format details and writes the microphone geometry
 * to geometry.xml.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class WovGetStatusOption : WovOption
    {
        public WovGetStatusOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config) : base(wovApi, config)
        {
        }

        public override string HelpText => "GetWoVStatus()";
        public override ConsoleKey Key => ConsoleKey.A;

        public override void Invoke()
        {
            WoVQueryStatus status;
            IntelWoVErrorCodes retVal = _wovApi.GetWoVStatus(_config.ApplicationGuid, out status);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine("GetWoVStatus() : {0}", retVal.ToString());
            Console.ResetColor();
            if (retVal == IntelWoVErrorCodes.Success)
            {
                // Total channels count both kinds, for example 4 mic array plus 2 loopback gives
                // 6; raw saves use this count.
                var channels = (int)(status.MicArrayChannels + status.LoopbackChannels);
                _config.Channels = channels;
                _config.BitDepth = (int)status.BitDepth;
                // CreateWaveFile passes ContainerSize, not BitDepth, as the sample size, so 24-bit
                // data in 32-bit containers is written as 32-bit.
                _config.ContainerSize = (int)status.ContainerSize;
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine($"WakeOnVoice vendor info: {status.Vendor}");
                Console.WriteLine($"WakeOnVoice speech pin supports: {_config.BitDepth} bit depth, " +
                                  $"{_config.ContainerSize} container size, " +
                                  $"{_config.SampleRate}Hz sample rate, " +
                                  $"{channels} channels " +
                                  $"({status.MicArrayChannels} MicArrayChannels + " +
                                  $"{status.LoopbackChannels} LoopbackChannels)");
                XmlSerializer serializer = new XmlSerializer(typeof(KsAudioMicArrayGeometry));
                using (StreamWriter writer = new StreamWriter("geometry.xml"))
                {
                    serializer.Serialize(writer, status.Mics);
                }
                Console.ResetColor();
            }
        }
    }
}
