/*
 * Program's own handlers and the options that need no host: arguments, silent mode, the buffers'
 * mutex, self-rearm, the WovStream bounds, the key sets of each mode and the MultiPa vendor and
 * language input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using WoVClientApplication.ApplicationOptions;
using WoVClientApplicationDataTypes;
using Xunit;

namespace WoVClientApplication.Tests
{
    /// <summary>
    /// Program keeps its state in static fields, so each test's constructor replaces the config and
    /// port. The assembly turns off parallel test runs so that tests do not overwrite each other's
    /// values.
    /// </summary>
    public class ProgramTests
    {
        private readonly RuntimeConfig _config = new RuntimeConfig(Guid.NewGuid());
        private int _refreshes;

        public ProgramTests()
        {
            ProgramAccess.Set("_config", _config);
            // The tests use 8750 as the base port. Notification ids are printed as their
            // difference from it, so id 8751 prints as [1] and 8750 as [0].
            ProgramAccess.Set("_currentPort", 8750);
        }

        /// <summary>
        /// Counts the refresh calls made by the options built in these tests.
        /// </summary>
        private void Refresh()
        {
            _refreshes++;
        }

        [Fact]
        public void ArgumentsChooseAdvancedModeAndThePortOfTheGuidAndRefuseANonNumericPort()
        {
            // A single non-numeric argument makes CheckArguments return false and print the error.
            var output = ConsoleOutput.Capture(() => Assert.False((bool)ProgramAccess.Call("CheckArguments", new List<string> { "abc" })), null);
            Assert.Contains("Wrong port number!", output);

            Assert.True((bool)ProgramAccess.Call("CheckArguments", new List<string> { "A", "8760" }));
            Assert.Equal(WorkingMode.Advanced, ProgramAccess.Get<WorkingMode>("_workingMode"));
            // The constructor does not reset the working mode, so the test restores Default
            // itself.
            ProgramAccess.Set("_workingMode", WorkingMode.Default);
            Assert.Equal(8760, ProgramAccess.Get<int>("_currentPort"));
            // CreateGuid derives the GUID from the current port. Ports 8760 and 18750 give GUIDs
            // that differ only in the last group.
            Assert.Equal(new Guid("A32BC456-ADB1-49BD-AD52-5D7F49488760"), ProgramAccess.Call("CreateGuid"));
            Assert.True((bool)ProgramAccess.Call("CheckArguments", new List<string> { "18750" }));
            Assert.Equal(new Guid("A32BC456-ADB1-49BD-AD52-5D7F49498750"), ProgramAccess.Call("CreateGuid"));
            Assert.False(string.IsNullOrEmpty(typeof(RuntimeConfig).Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description));
        }

        [Fact]
        public void SilentModeHidesStatusAndBufferLinesButNotWakePhraseLines()
        {
            var output = ConsoleOutput.Capture(() =>
            {
                ProgramAccess.Call("ToggleSilentMode");
                ProgramAccess.PrintNotification(this, new StatusNotificationEventArgs(IntelWoVErrorCodes.Success, "Hidden") { Id = 8750 });
                // A 4-byte buffer is still added to BufferPp while silent, although it is not
                // printed.
                ProgramAccess.PrintNotification(this, new StreamBufferRecivedEventArgs(IntelWoVErrorCodes.Success, new byte[4], 1, false) { Id = 8750 });
                Assert.Equal(4, _config.BufferPp.Count);
                // Wake phrase lines are printed even in silent mode, and the notification empties
                // BufferPp. The 100 and 1700 arguments appear as PhraseFrames 1600, that is 1700 −
                // 100.
                ProgramAccess.PrintNotification(this, new NotificationRecivedEventArgsExtended(IntelWoVErrorCodes.Success, false, 100, 1700, 0, 0, false, 1, 2, 3) { Id = 8751 });
                ProgramAccess.Call("ToggleSilentMode");
                // The second toggle turns silent mode off, so this failing status is printed.
                ProgramAccess.PrintNotification(this, new StatusNotificationEventArgs(IntelWoVErrorCodes.InvalidState, "Shown") { Id = 8750 });
            }, null);

            Assert.DoesNotContain("Hidden", output);
            Assert.DoesNotContain("Received buffer", output);
            Assert.Contains("[1] : Received Wake up Phrase notification!, PhraseFrames: 1600 Discontinuity: False KeyPhraseId: 1 SvScore: 2", output);
            Assert.Empty(_config.BufferPp);
            Assert.Contains("[0] : Shown call exited with status InvalidState", output);
        }

        [Fact]
        public void AWakePhraseEmptiesTheBuffersOnlyOnceTheirReaderLetsGo()
        {
            _config.BufferPp.AddRange(new byte[4]);
            // The test holds the buffers' mutex to stand in for a reader that has not let go yet.
            _config.BufferMutex.WaitOne();
            // The thread is a background thread, so a notification that never returns cannot keep
            // the test process alive.
            var notification = new Thread(() => ConsoleOutput.Capture(() => ProgramAccess.PrintNotification(this, new NotificationRecivedEventArgsBasic(IntelWoVErrorCodes.Success, false, 0, 0, 0, 0)), null)) { IsBackground = true };
            notification.Start();
            Thread.Sleep(300);
            // After 300 ms the buffers are still full, which shows that clearing waits for the
            // mutex.
            Assert.Equal(4, _config.BufferPp.Count);
            _config.BufferMutex.ReleaseMutex();
            notification.Join();
            Assert.Empty(_config.BufferPp);
        }

        [Fact]
        public void SelfRearmInjectsSaveThenStopAfterTheTimeoutOfANotification()
        {
            _config.SelfRearmModeEnabled = true;
            _config.SaveFileOnSaveRearm = true;
            _config.RearmTimeoutInMs = 100;
            // The rearm loop never ends, so it runs on a background thread.
            new Thread(() => ProgramAccess.Call("RearmThread")) { IsBackground = true }.Start();
            var keyPressed = ProgramAccess.Get<AutoResetEvent>("_keyPressedEvent");
            // Clears any earlier signal, so that only keys injected after this notification are
            // counted.
            keyPressed.Reset();

            ConsoleOutput.Capture(() => ProgramAccess.PrintNotification(this, new NotificationRecivedEventArgsBasic(IntelWoVErrorCodes.Success, false, 0, 0, 0, 0)), null);
            var keys = new List<ConsoleKey>();
            for (var i = 0; i < 2; i++)
            {
                // The rearm thread signals once per injected key, and the key is read after each
                // signal. With a 100 ms timeout, both keys must arrive within 2 seconds each.
                Assert.True(keyPressed.WaitOne(2000));
                keys.Add(ProgramAccess.Get<ConsoleKey>("_key"));
            }
            Assert.Equal(new List<ConsoleKey> { ConsoleKey.X, ConsoleKey.S }, keys);
        }

        [Fact]
        public void RearmTimeoutStaysWithinItsBoundsAndMaxFileSizeRefusesNonNumbersAndValuesBelowOne()
        {
            _config.RearmTimeoutInMs = 4000;
            var increase = new StreamTimeoutIncreaseOption(_config, WorkingMode.WovStream, Refresh);
            // Starting from 4000, the first increase reaches the 5000 bound and the second is
            // refused with a message.
            var output = ConsoleOutput.Capture(() => { increase.Invoke(); increase.Invoke(); }, null);
            Assert.Equal(5000, _config.RearmTimeoutInMs);
            Assert.Contains("You can't set timeout greater than 5000 ms.", output);

            _config.RearmTimeoutInMs = 2000;
            var decrease = new StreamTimeoutDecreaseOption(_config, WorkingMode.WovStream, Refresh);
            // Starting from 2000, two decreases leave the value at the 1000 bound, with a refusal
            // message.
            output = ConsoleOutput.Capture(() => { decrease.Invoke(); decrease.Invoke(); }, null);
            Assert.Equal(1000, _config.RearmTimeoutInMs);
            Assert.Contains("You can't set timeout less than 1000 ms.", output);

            // The option keeps asking: "abc" is not a number, 0 is below the minimum, and 7 is
            // accepted.
            output = ConsoleOutput.Capture(new StreamMaxFileSizeOption(_config, WorkingMode.WovStream, Refresh).Invoke, "abc\n0\n7\n");
            Assert.Contains("Input text is not a number.", output);
            Assert.Contains("Minimum value is 1.", output);
            Assert.Equal(7, _config.MaxFileSizeInSec);
            // Five option invocations in this test give five refreshes in all.
            Assert.Equal(5, _refreshes);
        }

        /// <summary>
        /// Keys are compared in the order the factory returns the options. Add and Subtract are
        /// ConsoleKey's names for the keypad plus and minus keys. Advanced mode, and MultiPa mode
        /// without the new API, get no options.
        /// </summary>
        [Theory]
        [InlineData(WorkingMode.Default, true, "A D3 D4 P U D S X")]
        [InlineData(WorkingMode.Advanced, true, "")]
        [InlineData(WorkingMode.WovStream, true, "A D3 D4 P U D S X M Z Add Subtract N")]
        [InlineData(WorkingMode.MultiPa, true, "S U P R Q C V L")]
        [InlineData(WorkingMode.MultiPa, false, "")]
        [InlineData(WorkingMode.Enrollment, true, "Q S C R A D I")]
        public void EachModeGetsItsKeys(WorkingMode mode, bool useNewApi, string keys)
        {
            // The factory reads UseNewApi, so it is set before the options are built.
            _config.UseNewApi = useNewApi;
            var options = ApplicationOptionsFactory.GetOptions(mode, null, null, _config, null, Refresh);
            Assert.Equal(keys, string.Join(" ", options.Select(option => option.Key)));
        }

        [Fact]
        public void VendorAndLanguageAreAskedForAgainUntilValid()
        {
            // An empty line is refused and asked for again, and "hwkws" is then stored as given.
            var output = ConsoleOutput.Capture(new MultiPaSetupChangeWorkingVendor(null, _config, WorkingMode.MultiPa, Refresh).Invoke, "\nhwkws\n");
            Assert.Contains("Working vendor can not be empty.", output);
            Assert.Equal("hwkws", _config.ApplicationAcronym);

            // "abcdefg" fails the format check, "zzZZ" has the right shape but is unknown, and
            // "deDE" is stored with a hyphen as "de-DE".
            output = ConsoleOutput.Capture(new MultiPaSetupChangeWorkingLanguage(null, _config, WorkingMode.MultiPa, Refresh).Invoke, "abcdefg\nzzZZ\ndeDE\n");
            Assert.Contains("Bad input text format.", output);
            Assert.Contains("Unknown language.", output);
            Assert.Equal("de-DE", _config.ApplicationLanguage);
        }
    }
}
