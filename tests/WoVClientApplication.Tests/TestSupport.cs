/*
 * Helpers of the tests: the client's Program reached as Main joins it (its static config, wrapper
 * and port, and its private handlers), console output captured while a job runs, and one host
 * started by the client core for every test that runs through it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using NAudio.Wave;
using WoVClientApplication;
using WoVClientApplication.Helpers;
using WoVClientApplicationDataTypes;
using WoVWrapper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WoVClientApplication.Tests
{
    internal static class ProgramAccess
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;
        private static readonly Type ProgramType = typeof(RuntimeConfig).Assembly.GetType("WoVClientApplication.Program");

        public static void Set(string field, object value)
        {
            ProgramType.GetField(field, Private).SetValue(null, value);
        }

        public static T Get<T>(string field)
        {
            return (T)ProgramType.GetField(field, Private).GetValue(null);
        }

        public static object Call(string method, params object[] args)
        {
            return ProgramType.GetMethod(method, Private).Invoke(null, args);
        }

        public static string CreateWaveFile(bool isRaw, List<byte> buffer, string suffix)
        {
            return (string)Call("CreateWaveFile", isRaw, buffer, suffix);
        }

        public static void PrintNotification(object sender, IWoVEventArgs args)
        {
            Call("PrintNotification", sender, args);
        }
    }

    internal static class ConsoleOutput
    {
        /// <summary>
        /// Runs the action with the console's output captured and the given lines as its input, then
        /// waits until every expected text has been written or ten seconds have passed. As in the
        /// program, there is no synchronization context, so that xunit does not wait for the options'
        /// endless ListenForStream.
        /// </summary>
        public static string Capture(Action action, string input, params string[] expected)
        {
            var writer = new StringWriter();
            var synchronizedWriter = TextWriter.Synchronized(writer);
            var originalOut = Console.Out;
            var originalIn = Console.In;
            Func<string> written = () => { lock (synchronizedWriter) { return writer.ToString(); } };
            Console.SetOut(synchronizedWriter);
            Console.SetIn(new StringReader(input ?? string.Empty));
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                action();
                var watch = Stopwatch.StartNew();
                while (watch.Elapsed < TimeSpan.FromSeconds(10) && !expected.All(text => written().Contains(text)))
                {
                    Thread.Sleep(50);
                }
            }
            finally
            {
                Console.SetOut(originalOut);
                Console.SetIn(originalIn);
                SynchronizationContext.SetSynchronizationContext(context);
            }
            return written();
        }
    }

    /// <summary>
    /// The client core on its own port starts WoVWrapperHost.exe, with a new event log folder (so the
    /// host's first start registers its source and is started again) and a ramp of 20000 samples
    /// (sample i holds i) as the stand-in's input. Disposing sets Terminate and waits for the host.
    /// </summary>
    public class HostFixture : IDisposable
    {
        public const int Port = 8790;
        public const int InputSamples = 20000;
        public readonly List<string> Log = new List<string>();
        public readonly RuntimeConfig Config = new RuntimeConfig(GuidCreator.AssignGuid(Port));
        public readonly WoVServiceApiClientCore Client;

        public HostFixture()
        {
            var folder = Path.Combine(Path.GetTempPath(), "wov-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            var input = Path.Combine(folder, "input.wav");
            using (var writer = new WaveFileWriter(input, new WaveFormat(16000, 16, 1)))
            {
                var samples = new byte[InputSamples * 2];
                for (var sample = 0; sample < InputSamples; sample++)
                {
                    BitConverter.GetBytes((short)sample).CopyTo(samples, sample * 2);
                }
                writer.Write(samples, 0, samples.Length);
            }
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            Environment.SetEnvironmentVariable("WOV_STUB_AUDIO", input);

            Client = new WoVServiceApiClientCore(Port, line => { lock (Log) { Log.Add(line); } }, true);
            ProgramAccess.Set("_currentPort", Port);
            ProgramAccess.Set("_config", Config);
            ProgramAccess.Set("_wrapper", Client);
            Client.WoVEventRecived += ProgramAccess.PrintNotification;
            Client.SetNewApiSupport(Config.UseNewApi);
        }

        public Process Host => (Process)typeof(WoVServiceApiClientCore)
            .GetField("_host", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Client);

        /// <summary>
        /// As when a client process ends: the client core sets Terminate while its channels are
        /// still open, then the channels end, and the host closes once its sessions have ended.
        /// </summary>
        public void Dispose()
        {
            typeof(WoVServiceApiClientCore).GetMethod("Terminate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Client, null);
            foreach (var channel in new[] { "_wovApi", "_multiPaApi" })
            {
                ((ICommunicationObject)typeof(WoVServiceApiClientCore).GetField(channel, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Client)).Abort();
            }
            if (!Host.WaitForExit(30000))
            {
                Host.Kill();
            }
            if (Directory.Exists($"{AppDomain.CurrentDomain.BaseDirectory}Streams"))
            {
                Directory.Delete($"{AppDomain.CurrentDomain.BaseDirectory}Streams", true);
            }
        }
    }
}
