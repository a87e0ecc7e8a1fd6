/*
 * WoVSetupApplicationLib's calls through WovClientApplicationWrapper and the WoV setup
 * replacement, the host program's start messages, WoVClientApplicationLib's notification for a
 * driver's version, and the audio stand-in's refusal of calls out of order, through
 * WovClientApplicationWrapper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using WoVClientApplicationDataTypes;
using WoVClientApplicationLib;
using WovClientApplicationWrapper;
using WoVSetupApplicationLib;
using Xunit;

namespace WoVClientApplication.Tests
{
    /// <summary>
    /// These tests call the libraries directly in the test process. The only exception is the host
    /// test, which starts WoVWrapperHost.exe as a child process.
    /// </summary>
    public class NativeLibraryTests
    {
        [Fact]
        public void WovIsSupported()
        {
            var isWovSupported = false;
            // Both the returned code and the flag written through the ref argument are checked.
            Assert.Equal(IntelWoVErrorCodes.Success, new WoVSetupApplicationManagedWrapper().IsWovSupported(ref isWovSupported));
            Assert.True(isWovSupported);
        }

        [Fact]
        public void QueryReturnsWhatSetStored()
        {
            var wovSetup = new WoVSetupApplicationManagedWrapper();
            // Set and Query use the same wrapper instance. The path holds a non-ASCII character,
            // so the test also checks that the string comes back unchanged.
            Assert.Equal(IntelWoVErrorCodes.Success, wovSetup.Set(new WoVSetupConfiguration { UserSvSensitivity = 7, UserModelsPath = "models/übung" }));
            var queried = new WoVSetupConfiguration();
            Assert.Equal(IntelWoVErrorCodes.Success, wovSetup.Query(ref queried));
            // UserSvSensitivity is unsigned, hence 7u.
            Assert.Equal(7u, queried.UserSvSensitivity);
            Assert.Equal("models/übung", queried.UserModelsPath);
        }

        [Fact]
        public void HostRegistersItsEventSourceOnFirstStartThenAsksForAPort()
        {
            // A new folder for each run means the event source does not exist yet when the host
            // first starts.
            var eventLog = Path.Combine(Path.GetTempPath(), "wov-tests-" + Guid.NewGuid());
            // The first run registers the source and asks for a restart. The second run, with the
            // same folder, gets past that and stops because no port argument was given.
            Assert.Contains("Created IntelWoVClientAppHost EventSource, need to restart the application...", RunHost(eventLog));
            Assert.Contains("Please specify service port number", RunHost(eventLog));
        }

        /// <summary>
        /// Runs the host from the test output folder with no arguments and returns everything it
        /// wrote to standard output.
        /// </summary>
        private static string RunHost(string eventLog)
        {
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WoVWrapperHost.exe"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // The variable is set only in the child's environment, which points Mono's event log
            // at the given folder.
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + eventLog;
            using (var host = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit. Otherwise a full pipe
                // could keep the child blocked and the wait would never return.
                var output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// A driver of version 2.0 with the new API, and no one listening to the status events.
        /// </summary>
        [Fact]
        public void ADriverOfVersionTwoZeroGivesTheExtendedNotificationWithNoStatusListener()
        {
            var wrapper = new WoVClientApplicationManagedWrapper();
            // The private minor version is forced to 0 by reflection before the new API is turned
            // on.
            typeof(WoVClientApplicationManagedWrapper).GetField("_versionMinor", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wrapper, 0u);
            wrapper.SetNewApiSupport(true);
            Assert.Equal(IntelWoVErrorCodes.Success, wrapper.GetWoVQueryStatus(Guid.NewGuid(), new WoVQueryStatus()));

            var extended = new ManualResetEventSlim();
            wrapper.OnWoVNotificationExtendedRecived += (sender, args) => extended.Set();
            // Registration blocks for the life of the session, so it runs on a task.
            var session = Task.Run(() => wrapper.WoVRegisterNotificationHandle(Guid.NewGuid(), CalrinoSpeechMode.IntelSpeechModeDingless, CalrinoStreamType.IntelStreamTypePreprocessed, true));
            // The result is stored first and asserted only after unregistering. This way the
            // session ends even when no notification arrives.
            var notified = extended.Wait(5000);
            wrapper.WoVUnregisterNotificationHandle();
            session.Wait(5000);
            Assert.True(notified);
        }

        [Fact]
        public void AudioCallsOutOfOrderAreRefused()
        {
            // Out values for the buffer calls; each call rewrites them through its ref arguments.
            var buffer = IntPtr.Zero;
            long size = 0;
            uint flags = 0;
            // The library is loaded before any of its calls.
            IntelAudioDll.LoadAudioDll();
            // With no stream created, Start, Stop and AudioDestroyStream are all refused.
            Assert.Equal(IntelWoVErrorCodes.InvalidState, IntelAudioDll.Start());
            Assert.Equal(IntelWoVErrorCodes.InvalidState, IntelAudioDll.Stop(false));
            Assert.Equal(IntelWoVErrorCodes.InvalidState, IntelAudioDll.AudioDestroyStream());

            Assert.Equal(IntelWoVErrorCodes.Success, IntelAudioDll.AudioCreateStream(CalrinoSpeechMode.INTEL_SPEECH_MODE_SPEECH_ONLY, CalrinoStreamType.IntelStreamTypeRaw, IntPtr.Zero));
            // Reading a buffer is refused until the stream has been started.
            Assert.Equal(IntelWoVErrorCodes.InvalidState, IntelAudioDll.GetBuffer(ref buffer, ref size, ref flags));
            Assert.Equal(IntelWoVErrorCodes.Success, IntelAudioDll.Start());
            Assert.Equal(IntelWoVErrorCodes.Success, IntelAudioDll.GetBufferRaw(ref buffer, ref size, ref flags));
            // The raw buffer returned here holds 9600 bytes.
            Assert.Equal(9600, size);
            Assert.Equal(IntelWoVErrorCodes.Success, IntelAudioDll.ReleaseBufferRaw(size));
            // A second release without a new buffer read is refused, so each read allows one
            // release.
            Assert.Equal(IntelWoVErrorCodes.InvalidState, IntelAudioDll.ReleaseBufferRaw(size));
            Assert.Equal(IntelWoVErrorCodes.Success, IntelAudioDll.AudioDestroyStream());
            // After destroying the stream, buffer reads are refused again.
            Assert.Equal(IntelWoVErrorCodes.InvalidState, IntelAudioDll.GetBuffer(ref buffer, ref size, ref flags));
        }
    }
}
