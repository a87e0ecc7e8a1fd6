/*
 * The client's jobs through its own joins: options and Program's handlers over the client core, the
 * host it started, the service, WoVClientApplicationLib, WovClientApplicationWrapper and the native
 * stand-ins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using NAudio.Wave;
using WoVClientApplication.ApplicationOptions;
using WoVClientApplicationDataTypes;
using Xunit;

namespace WoVClientApplication.Tests
{
    /// <summary>
    /// xUnit shares one HostFixture, and so one client core, host and Config, across these tests
    /// but builds a new instance of this class per test, so Dispose runs after each test and Config
    /// changes are undone in finally blocks.
    /// </summary>
    public class ClientJobsTests : IClassFixture<HostFixture>, IDisposable
    {
        private const string WakeLine = "Received Wake up Phrase notification!";
        private readonly HostFixture _host;
        /// <summary>
        /// Wave files written through SaveStream during the current test; Dispose deletes them.
        /// </summary>
        private readonly List<string> _savedFiles = new List<string>();

        public ClientJobsTests(HostFixture host)
        {
            _host = host;
        }

        private RuntimeConfig Config => _host.Config;

        public void Dispose()
        {
            _savedFiles.ForEach(File.Delete);
        }

        /// <summary>
        /// Handed to the stream options as their save callback, so every file they create is
        /// recorded for cleanup.
        /// </summary>
        private string SaveStream(bool isRaw, List<byte> buffer, string suffix)
        {
            var path = ProgramAccess.CreateWaveFile(isRaw, buffer, suffix);
            _savedFiles.Add(path);
            return path;
        }

        /// <summary>
        /// All option runs go through here; the null and the expected strings are passed on
        /// unchanged to ConsoleOutput.Capture.
        /// </summary>
        private static string Run(IApplicationOption option, params string[] expected)
        {
            return ConsoleOutput.Capture(option.Invoke, null, expected);
        }

        [Fact]
        public void StartRegistersTheHostsEventSourceStartsItAgainAndSeesItsEvents()
        {
            // Two start lines: the first host run only created the event source and exited, and
            // the second is the one still serving.
            Assert.Equal(2, _host.Log.Count(line => line == $"Starting WoVWrapperHost.exe {HostFixture.Port}..."));
            Assert.False(_host.Host.HasExited);
            // Picks the first non-loopback IPv4 address; when there is one, connecting to the port
            // through it must fail, and with none the check is skipped.
            var outside = NetworkInterface.GetAllNetworkInterfaces().SelectMany(nic => nic.GetIPProperties().UnicastAddresses)
                .Select(unicast => unicast.Address).FirstOrDefault(address => address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address));
            if (outside != null)
            {
                Assert.Throws<SocketException>(() => new TcpClient().Connect(outside, HostFixture.Port));
            }
            var output = Run(new WovGetStatusOption(_host.Client, Config), "[0] : IntelWovInterfaceNamespace.AudioQueryStreamFormat");
            Assert.Contains("[0] : IntelWovInterfaceNamespace.AudioQueryStreamFormat call exited with status INTEL_WOV_ERROR_NONE", output);
        }

        [Fact]
        public void StartUpSubscriptionUnsubscribesSubscribesAndRegistersPdt()
        {
            var output = ConsoleOutput.Capture(() => ProgramAccess.Call("AutoSubscribe"), null);
            // The regex fixes the order: unsubscribe, reported as no longer subscribed, then
            // subscribe with English (United States), then RegisterPdt, each ending in Success.
            Assert.Matches("AssistantUnsubscribe.*\\s+.*no longer subscribed\\.\\s+AssistantSubscribe.*English \\(United States\\)\\)\\s+Call exited with status: Success\\s+RegisterPdt.*\\s+Call exited with status: Success", output);
        }

        [Fact]
        public void GetWoVStatusReportsTheFormatAndTheOlderQueryTheVendorAndMicrophones()
        {
            var output = Run(new WovGetStatusOption(_host.Client, Config));
            Assert.Contains("GetWoVStatus() : INTEL_WOV_ERROR_NONE", output);
            // Three channels are two microphone channels plus one loopback channel; the status run
            // also stores that count in the shared Config.
            Assert.Contains("16 bit depth, 16 container size, 16000Hz sample rate, 3 channels (2 MicArrayChannels + 1 LoopbackChannels)", output);
            Assert.Equal(3, Config.Channels);

            // Switches the shared host to the older query path; the finally block sets it back to
            // true for later tests.
            _host.Client.SetNewApiSupport(false);
            try
            {
                output = Run(new WovGetStatusOption(_host.Client, Config));
            }
            finally
            {
                _host.Client.SetNewApiSupport(true);
            }
            Assert.Contains("WakeOnVoice vendor info: Stand-in audio device", output);
            // The older query leaves geometry.xml in the working directory; its two microphones
            // sit at x = -50 and x = 50.
            using (var reader = new StreamReader("geometry.xml"))
            {
                var geometry = (KsAudioMicArrayGeometry)new XmlSerializer(typeof(KsAudioMicArrayGeometry)).Deserialize(reader);
                Assert.Equal(new short[] { -50, 50 }, geometry.KsMicCoord.Select(mic => mic.WXCoord));
            }
        }

        [Fact]
        public void SingleShotWakePhraseStreamsUntilStoppedAndIsUnregistered()
        {
            var output = Run(new WovFarfieldSingleOption(_host.Client, Config, SaveStream), WakeLine, "Received buffer_PP", "Received buffer_Raw");
            Assert.Contains("WOVCreateStream(IntelSpeechModeDingless, IntelStreamTypePreprocessed) call exited with status INTEL_WOV_ERROR_NONE", output);
            // The toast line lands in the fixture's log, not on the console, because Raise hands
            // it to the logger.
            Assert.Contains($"Toast: Wake up Phrase notification received on port {HostFixture.Port}", _host.Log);

            // The single-shot stream is stopped with False, then destroyed by unregistering.
            output = Run(new StreamStopOption(_host.Client, Config), "Stop(False) call exited");
            Assert.Contains("Stop(False) call exited with status INTEL_WOV_ERROR_NONE", output);
            output = Run(new WovUnregisterOption(_host.Client, Config), "WOVDestroyStream");
            Assert.Contains("WOVDestroyStream call exited with status INTEL_WOV_ERROR_NONE", output);
        }

        [Fact]
        public void MultipleNotificationsRearmAfterStopAndDumpEveryMaxFileSize()
        {
            // One second per file forces a dump during the run; 1800 is restored afterwards
            // because Config is shared.
            Config.MaxFileSizeInSec = 1;
            try
            {
                var output = Run(new WovFarfieldMultiOption(_host.Client, Config, SaveStream), WakeLine, "Created wave file");
                Assert.Contains(_savedFiles, path => path.EndsWith("_Pp.wav") && File.Exists(path));
            }
            finally
            {
                Config.MaxFileSizeInSec = 1800;
            }

            // Stopping with True rearms detection, so a further wake line is expected after the
            // stop.
            var rearmed = Run(new StreamStopOption(_host.Client, Config), "Stop(True)", WakeLine);
            Assert.Contains("Stop(True) call exited with status INTEL_WOV_ERROR_NONE", rearmed);
            Assert.Contains(WakeLine, rearmed);
            var output2 = Run(new WovUnregisterOption(_host.Client, Config), "WOVDestroyStream");
            Assert.Contains("WOVDestroyStream call exited with status INTEL_WOV_ERROR_NONE", output2);
        }

        [Fact]
        public void StreamRunsUntilUnregisteredAndSavesTheInputAsPpAndThreeChannelRawFiles()
        {
            Run(new WovGetStatusOption(_host.Client, Config));
            var output = Run(new StreamFarfiledOption(_host.Client, Config, SaveStream), "WovBufferflagsDataDiscontinuity");
            // 3200 bytes of 16-bit samples is 1600 samples, a tenth of a second at 16000 Hz on one
            // channel.
            Assert.Contains("Received buffer_PP, size 3200", output);
            Assert.Contains("Warning! WovBufferflagsDataDiscontinuity", output);
            output = Run(new StreamUnregisterOption(_host.Client, Config), "WOVDestroyStream");
            Assert.Contains("IntelWovInterfaceNamespace.Stop call exited with status INTEL_WOV_ERROR_NONE", output);
            Thread.Sleep(300);

            Run(new StreamSaveFarfield(_host.Client, Config, SaveStream));
            var pp = ReadSamples(_savedFiles.Single(path => path.EndsWith("_Pp.wav")), 1);
            var raw = ReadSamples(_savedFiles.Single(path => path.EndsWith("_Raw.wav")), 3);
            Assert.True(pp.Length > 1600);
            // Each sample must be the previous one plus one, wrapping at InputSamples: when pp[i]
            // is InputSamples - 1, pp[i + 1] must be 0. Select's index i over Skip(1) pairs
            // element i + 1 with pp[i].
            Assert.All(pp.Skip(1).Select((sample, i) => (pp[i] + 1) % HostFixture.InputSamples == sample), Assert.True);
            // The raw file holds three interleaved channels, all equal to the preprocessed signal:
            // pp { 7, 8 } must give raw { 7, 7, 7, 8, 8, 8 }.
            Assert.Equal(pp.SelectMany(sample => new[] { sample, sample, sample }), raw);
        }

        private static short[] ReadSamples(string path, int channels)
        {
            using (var reader = new WaveFileReader(path))
            {
                Assert.Equal(channels, reader.WaveFormat.Channels);
                var bytes = new byte[reader.Length];
                reader.Read(bytes, 0, bytes.Length);
                // Each byte pair becomes one 16-bit sample, and an odd trailing byte is dropped by
                // the division.
                return Enumerable.Range(0, bytes.Length / 2).Select(i => BitConverter.ToInt16(bytes, i * 2)).ToArray();
            }
        }

        [Fact]
        public void MultiPaOptionsSubscribeRegisterQueryAndRefuseOutOfOrderCalls()
        {
            // Unsubscribing first sets a known state, whatever earlier tests left; register and
            // query are then refused as not subscribed.
            Run(new MultiPaSetupAssistantUnsubscribe(_host.Client, Config));
            Assert.Contains("Call exited with status: AssistantNotSubscribed", Run(new MultiPaSetupRegisterPdt(_host.Client, Config)));
            Assert.Contains("Call exited with status: AssistantNotSubscribed", Run(new MultiPaSetupQueryCurrentLanguage(_host.Client, Config)));

            Assert.Contains("Call exited with status: Success", Run(new MultiPaSetupAssistantSubscribe(_host.Client, Config)));
            // Unregistering before any registration reports PdtModelNotRegistered; after
            // RegisterPdt, the same call succeeds.
            Assert.Contains("Call exited with status: PdtModelNotRegistered", Run(new MultiPaSetupUnregisterPdt(_host.Client, Config)));
            Assert.Contains("Call exited with status: Success", Run(new MultiPaSetupRegisterPdt(_host.Client, Config)));
            Assert.Contains("Call exited with status: Success", Run(new MultiPaSetupUnregisterPdt(_host.Client, Config)));
            Assert.Contains("CurrentLanguage: 1033, NumberOfActivePAs: 1)", Run(new MultiPaSetupQueryCurrentLanguage(_host.Client, Config)));

            var output = Run(new MultiPaSetupQueryCapabilities(_host.Client, Config));
            // Seven languages are reported for the configured acronym, with German (Germany)
            // printed as 0x000407.
            Assert.Contains("LangCnt: 7)", output);
            Assert.Contains("0x000407 : German (Germany)", output);
            // An unknown acronym gets zero languages and no language list; "Echo" is restored for
            // later tests.
            Config.ApplicationAcronym = "nobody";
            try
            {
                output = Run(new MultiPaSetupQueryCapabilities(_host.Client, Config));
            }
            finally
            {
                Config.ApplicationAcronym = "Echo";
            }
            Assert.Contains("LangCnt: 0)", output);
            Assert.DoesNotContain("List of supported languages", output);
        }
    }
}
