/*
 * Runs a console front end that connects through a wrapper client to a host service on a port,
 * prints the events it raises and lets keys drive mode-specific options. Main and two background
 * threads work together through three auto-reset events. The key thread reads one key per request.
 * The rearm thread injects keys after a wake-phrase notification. The main loop acts on whatever
 * key sits in the shared _key field. Stream buffers from PrintNotification collect in
 * RuntimeConfig under its mutex, and CreateWaveFile writes them to WAV when an option calls it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Text;
using System.Threading;
using NAudio.Wave;
using WoVClientApplication.ApplicationOptions;
using WoVClientApplication.Helpers;
using WoVClientApplication.Properties;
using WoVClientApplicationDataTypes;
using WoVWrapper;

namespace WoVClientApplication
{
    internal class Program
    {
        /// <summary>
        /// Created in Main only after argument parsing, because the GUID may come from the final
        /// port; every option set gets this same instance.
        /// </summary>
        private static RuntimeConfig _config;
        /// <summary>
        /// Default port, overwritten by a numeric argument; notification ids are printed relative
        /// to it.
        /// </summary>
        private static int _currentPort = 8750;

        #region Events defination

        /// <summary>
        ///     Event use to indicate that key was pressed, it causes main thread executes option handle
        /// </summary>
        private static readonly AutoResetEvent _keyPressedEvent = new AutoResetEvent(false);

        /// <summary>
        ///     Event use to indicate that pressed key should be readed
        /// </summary>
        private static readonly AutoResetEvent _readKeyEvent = new AutoResetEvent(false);

        /// <summary>
        ///     Event use to indicate that rearm timeout has passed
        /// </summary>
        private static readonly AutoResetEvent _rearmEvent = new AutoResetEvent(false);

        #endregion

        private static Thread _readKeyThread;
        private static Thread _rearmThread;
        private static WorkingMode _workingMode = WorkingMode.Default;
        /// <summary>
        /// Written by the key thread and the rearm thread, read by the main loop after
        /// _keyPressedEvent fires; it holds only the latest key, so a new write replaces one not
        /// yet handled.
        /// </summary>
        private static ConsoleKey _key;
        /// <summary>
        /// Rebuilt by RefreshOptions on every mode change; the main loop searches it for the
        /// pressed key before running the fixed F-key switch.
        /// </summary>
        private static List<ApplicationOptions.IApplicationOption> _registeredOptions;
        private static WoVServiceApiClientCore _wrapper;

        private static void Main(string[] args)
        {
            // Arguments are parsed only when the first one is non-empty; a bad port ends the
            // process with exit code 0 before any connection is made.
            if (args != null && args.Length != 0 && !string.IsNullOrEmpty(args[0]))
            {
                if (!CheckArguments(args))
                {
                    Environment.Exit(0);
                }
            }

            // Must follow CheckArguments, since CreateGuid may use _currentPort.
            _config = new RuntimeConfig(CreateGuid());
            var ver = typeof(Program).Assembly.GetName().Version;
            // The banner text is read from the assembly description attribute, so the assembly has
            // to declare one.
            var description = typeof(Program).Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description;
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(description);
            Console.ResetColor();
            Console.WriteLine("Please wait for WCF host service to start...");
            // The event handler is attached right after construction, so service events from then
            // on reach PrintNotification.
            _wrapper = new WoVServiceApiClientCore(_currentPort, WoVClientLogger, _config.EnableToastNotifications);
            _wrapper.WoVEventRecived += PrintNotification;
            _wrapper.SetNewApiSupport(_config.UseNewApi);
            Console.Title = $"Intel(R) WakeOnVoice Client Application v{ver}";
            Console.WriteLine($"App started... You can now start!");
            Console.WriteLine($"New api support: {(_config.UseNewApi ? "enabled" : "disabled")}");
            ModePrinter.PrintMode(_workingMode);
            // Options have to exist before PrintHelp lists them and before the main loop looks
            // keys up.
            RefreshOptions();
            _readKeyThread = new Thread(ReadKey);
            _rearmThread = new Thread(RearmThread);
            _readKeyThread.Start();
            _rearmThread.Start();
            ModePrinter.PrintHelp(_registeredOptions, _workingMode, _config);
            // Automatic subscription runs only when starting in Default mode with the new API
            // enabled; the "A" argument starts in Advanced and skips it.
            if (_workingMode == WorkingMode.Default)
            {
                if (_config.UseNewApi)
                {
                    AutoSubscribe();
                }
            }
            // Each pass sets _readKeyEvent so the key thread reads exactly one key, then blocks on
            // _keyPressedEvent, which the rearm thread can also set with an injected key. For
            // example, pressing F2 in Advanced mode first runs any option bound to F2, then
            // switches to WovStream and rebuilds the options.
            while (true)
            {
                _readKeyEvent.Set();
                _keyPressedEvent.WaitOne();
                // A key can trigger both a registered option and the fixed switch below; no
                // matching option just skips the invoke.
                _registeredOptions.FirstOrDefault(option => option.Key == _key)?.Invoke();
                switch (_key)
                {
                    case ConsoleKey.F1:
                        ModePrinter.PrintHelp(_registeredOptions, _workingMode, _config);
                        break;
                    case ConsoleKey.F2:
                        SwitchToWovMode();
                        break;
                    case ConsoleKey.F3:
                        SwitchToMultiPa();
                        break;
                    case ConsoleKey.F4:
                        SwitchToEnrollmentMode();
                        break;
                    case ConsoleKey.F9:
                        ToggleSilentMode();
                        break;
                    case ConsoleKey.F10:
                        ToggleSilentMode();
                        break;
                    case ConsoleKey.Escape:
                        BackToStartScreen();
                        break;
                }
            }
        }

        /// <summary>
        /// Affects only status and buffer lines; PrintNotification still prints wake-phrase
        /// notifications when this is off.
        /// </summary>
        private static void ToggleSilentMode()
        {
            Console.ForegroundColor = ConsoleColor.Cyan;
            _config.PrintStatusMessages = !_config.PrintStatusMessages;
            if (_config.PrintStatusMessages)
            {
                Console.WriteLine("Silent mode disabled! Status notification should now be printed.");
            }
            else
            {
                Console.WriteLine("Silent mode enabled! No status notification should be printed.");
            }

            Console.ResetColor();
        }

        /// <summary>
        /// Escape goes back from any sub-mode to Advanced, never to Default; in Default or Advanced
        /// it does nothing.
        /// </summary>
        private static void BackToStartScreen()
        {
            if (_workingMode == WorkingMode.WovStream || _workingMode == WorkingMode.MultiPa ||
                _workingMode == WorkingMode.Enrollment)
            {
                _workingMode = WorkingMode.Advanced;
                RefreshOptions();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Only acts in Advanced mode; the service is asked about support first, and a refusal
        /// leaves the mode and options unchanged.
        /// </summary>
        private static void SwitchToMultiPa()
        {
            if (_workingMode == WorkingMode.Advanced)
            {

                if (!_wrapper.IsMultiPaSupported())
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("MultiPa mode is not supported.");
                    Console.ResetColor();
                    return;
                }
                _workingMode = WorkingMode.MultiPa;
                RefreshOptions();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Like the other switches, ignored unless the current mode is Advanced.
        /// </summary>
        private static void SwitchToWovMode()
        {
            if (_workingMode == WorkingMode.Advanced)
            {
                _workingMode = WorkingMode.WovStream;
                RefreshOptions();
                RefreshDisplay();
            }
        }

        private static void SwitchToEnrollmentMode()
        {
            if (_workingMode == WorkingMode.Advanced)
            {
                _workingMode = WorkingMode.Enrollment;
                RefreshOptions();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Blocks until the main loop asks for a key, so at most one key is read per loop pass; the
        /// true argument keeps the key from echoing.
        /// </summary>
        private static void ReadKey()
        {
            while (true)
            {
                _readKeyEvent.WaitOne();
                _key = Console.ReadKey(true).Key;
                _keyPressedEvent.Set();
            }
        }

        /// <summary>
        /// Woken by PrintNotification after a wake-phrase notification when self-rearm is on. After
        /// RearmTimeoutInMs it injects X, only when SaveFileOnSaveRearm is set, and then S, as if
        /// typed. The 50 ms pauses give the main loop time to take each key before _key is
        /// overwritten. With the default 1000 ms, the keys arrive about a second after the
        /// notification.
        /// </summary>
        private static void RearmThread()
        {
            while (true)
            {
                _rearmEvent.WaitOne();
                Thread.Sleep(_config.RearmTimeoutInMs);
                if (_config.SaveFileOnSaveRearm)
                {
                    _key = ConsoleKey.X;
                    _keyPressedEvent.Set();
                    Thread.Sleep(50);
                }
                _key = ConsoleKey.S;
                _keyPressedEvent.Set();
                Thread.Sleep(50);
            }
        }

        private static void PrintNotification(object sender, IWoVEventArgs args)
        {
            StringBuilder msgBuilder = new StringBuilder();
            // Ids are shown relative to the port; for example id 8751 with port 8750 prints "[1]".
            msgBuilder.Append($"[{args.Id - _currentPort}] : ");
            if (args is StatusNotificationEventArgs)
            {
                Console.ForegroundColor = ConsoleColor.DarkGray;
                if (args.Status != IntelWoVErrorCodes.Success)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                }
                var status = args as StatusNotificationEventArgs;
                msgBuilder.Append($"{status.Message} call exited with status {status.Status.ToString()}");
            }

            if (args is StreamBufferRecivedEventArgs)
            {
                var buffer = args as StreamBufferRecivedEventArgs;
                Console.ForegroundColor = ConsoleColor.DarkGray;
                msgBuilder.Append(
                    string.Format("Received buffer{0}, size {1}", buffer.IsRaw ? "_Raw" : "_PP", buffer.Buffer.Length));

                // Raw and processed bytes go to separate lists under BufferMutex, which
                // RuntimeConfig exposes so every holder of the config can lock the same lists;
                // IsRaw tracks the latest buffer only.
                _config.IsRaw = buffer.IsRaw;
                _config.BufferMutex.WaitOne();
                if (buffer.IsRaw)
                {
                    _config.BufferRaw.AddRange(buffer.Buffer);
                }
                else
                {
                    _config.BufferPp.AddRange(buffer.Buffer);
                }
                _config.BufferMutex.ReleaseMutex();

                // Each flag is tested on its own with HasFlag, so a buffer carrying both warnings
                // gets both lines.
                if (buffer.WarrningFlags != IntelWOVBufferWarrningFlags.WovBufferflagsNoFlag)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    if (buffer.WarrningFlags.HasFlag(IntelWOVBufferWarrningFlags.WovBufferflagsDataDiscontinuity))
                    {
                        msgBuilder.AppendFormat("\nWarning! WovBufferflagsDataDiscontinuity - glitch in a buffer.");
                    }

                    if (buffer.WarrningFlags.HasFlag(IntelWOVBufferWarrningFlags.WovBufferflagsPreprocessingStatusChanged))
                    {
                        msgBuilder.AppendFormat("\nWarning! WovBufferflagsPreprocessingStatusChanged - DSP preprocessing module has been enabled/disabled from the outside of the service. Stream is still running, you may close it manually or keep it running, as you please.");
                    }
                }
            }

            if (args is NotificationRecivedEventArgsBasic)
            {
                var notification = args as NotificationRecivedEventArgsBasic;
                // On success the optional ding plays and both stream buffers are emptied, so they
                // restart with the data that follows the notification.
                if (notification.Status == IntelWoVErrorCodes.Success)
                {
                    msgBuilder.Append(
                        $"Received Wake up Phrase notification!, PhraseFrames: {notification.PhraseFrames} Discontinuity: {notification.Discontinuity} KeyPhraseId: {notification.KeyPhraseId} SvScore: {notification.SvScore}\n KpdScore : {notification.KpdScore}\n");
                    if (_config.Dinged)
                    {
                        SystemSounds.Hand.Play();
                        Console.ForegroundColor = ConsoleColor.DarkCyan;
                        Console.WriteLine(" >>> DING sound <<<");
                        Console.ResetColor();
                    }

                    _config.BufferMutex.WaitOne();
                    _config.BufferPp.Clear();
                    _config.BufferRaw.Clear();
                    _config.BufferMutex.ReleaseMutex();
                }
                else
                {
                    msgBuilder.Append(args.Status);
                }

                Console.ForegroundColor = ConsoleColor.Green;
                // Any notification, successful or not, wakes the rearm thread when self-rearm is
                // on; otherwise a pending signal is cleared so no rearm fires.
                if (_config.SelfRearmModeEnabled)
                {
                    _rearmEvent.Set();
                }
                else
                {
                    _rearmEvent.Reset();
                }
            }
            // Status and buffer lines print only when status messages are on, wake-phrase lines
            // always; the two conditions exclude each other, so no line prints twice.
            if (_config.PrintStatusMessages)
            {
                Console.WriteLine(msgBuilder.ToString());
            }
            if (!_config.PrintStatusMessages && args is NotificationRecivedEventArgsBasic)
            {
                Console.WriteLine(msgBuilder.ToString());
            }
            Console.ResetColor();
        }

        private static void WoVClientLogger(string message)
        {
            Console.WriteLine(message);
        }


        /// <summary>
        /// Writes the bytes to a Streams folder under the application base directory, creating it
        /// if needed, and returns the full path. Only raw data uses the configured channel count;
        /// processed data is always written as mono. With the defaults of 16000 Hz, 16-bit samples
        /// and mono, 32000 bytes make one second of audio.
        /// </summary>
        private static string CreateWaveFile(bool isRaw, List<byte> buffer, string streamSuffix)
        {
            if (!Directory.Exists($"{AppDomain.CurrentDomain.BaseDirectory}Streams"))
            {
                Directory.CreateDirectory($"{AppDomain.CurrentDomain.BaseDirectory}Streams");
            }

            // The name is the local time to the millisecond in yyyy-MM-dd_HH-mm-ss.fff form
            // followed by the caller's suffix, so saves within the same millisecond with the same
            // suffix share a path.
            var path =
                $@"{AppDomain.CurrentDomain.BaseDirectory}Streams\{DateTime.Now:yyyy-MM-dd_HH-mm-ss.fff}{streamSuffix}.wav";

            var format = new WaveFormatExtensible(_config.SampleRate, _config.ContainerSize,
                isRaw ? _config.Channels : 1);
            using (var wr = new WaveFileWriter(path, format))
            {
                wr.Write(buffer.ToArray(), 0, buffer.Count);
            }

            return path;
        }

        private static void RefreshDisplay()
        {
            ModePrinter.PrintMode(_workingMode, true);
            ModePrinter.PrintHelp(_registeredOptions, _workingMode, _config);
        }


        private static void RefreshOptions()
        {
            // The wrapper fills two parameters of the factory, and the file writer and display
            // refresh are passed as callbacks the options can call.
            _registeredOptions = ApplicationOptionsFactory.GetOptions(_workingMode, _wrapper, _wrapper, _config, CreateWaveFile, RefreshDisplay);
        }

        /// <summary>
        /// "A" anywhere selects Advanced mode; every other argument is parsed as the port, so the
        /// last numeric one wins. For example "A 8760" gives Advanced mode on port 8760, while
        /// "abc" prints an error and returns false.
        /// </summary>
        private static bool CheckArguments(IEnumerable<string> args)
        {
            foreach (var argument in args)
            {
                if (argument == "A")
                {
                    _workingMode = WorkingMode.Advanced;
                    continue;
                }

                if (!int.TryParse(argument, out _currentPort))
                {
                    Console.WriteLine("Wrong port number!");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Borrows the MultiPa option set without changing the working mode and runs unsubscribe,
        /// subscribe and register in that order; an option missing from the set is skipped.
        /// </summary>
        private static void AutoSubscribe()
        {
            var options = ApplicationOptionsFactory.GetOptions(WorkingMode.MultiPa, _wrapper, _wrapper,
                _config, CreateWaveFile, RefreshDisplay);

            options.FirstOrDefault(option => option is MultiPaSetupAssistantUnsubscribe)?.Invoke();
            options.FirstOrDefault(option => option is MultiPaSetupAssistantSubscribe)?.Invoke();
            options.FirstOrDefault(option => option is MultiPaSetupRegisterPdt)?.Invoke();
        }

        /// <summary>
        /// Create Guid, If recognition engine is HWKWS use a static one defined in documentation for all instances to trigger as same instance. 
        /// Otherwise, create a Guid for the instance bundled.
        /// </summary>
        /// <returns>Guid , static guid if recognition engine is HWKWS otherwise a unique Guid</returns>
       private static Guid CreateGuid()
        {
            Guid appGuid;
            // Matching is by lowercase substring, so any vendor name containing that text, in any
            // case, takes the fixed GUID; all other vendors get one built from the port.
            if (Settings.Default.VendorCodeName.ToLower().Contains("hwkws"))
            {
                appGuid = GuidCreator.AssignGuid("F87777A4-D34C-4C47-8E4B-45ED03E61AB0");
            }
            else
            {
                appGuid = GuidCreator.AssignGuid(_currentPort);
            }

            return appGuid;
        }
    }

    /// <summary>
    /// Shared mutable state handed to every option and read by Program; setting-backed values are
    /// copied once at construction, so changing them here never writes back to the application
    /// settings.
    /// </summary>
    public class RuntimeConfig
    {
        public RuntimeConfig(Guid appGuid)
        {
            ApplicationGuid = appGuid;
        }

        public Guid ApplicationGuid { get; }
        /// <summary>
        /// Together with ContainerSize and Channels, this sets the WAV format in CreateWaveFile;
        /// SampleRate alone is fixed at 16000.
        /// </summary>
        public int BitDepth { get; set; } = 16;

        public int ContainerSize { get; set; } = 16;

        public int SampleRate { get; } = 16000;

        public int Channels { get; set; } = 1;

        public bool PrintStatusMessages { get; set; } = true;

        /// <summary>
        /// Filled by PrintNotification and cleared on each successful wake-phrase notification;
        /// lock BufferMutex when touching these lists.
        /// </summary>
        public List<byte> BufferPp { get; set; } = new List<byte>();

        public List<byte> BufferRaw { get; set; } = new List<byte>();

        public Mutex BufferMutex { get; set; } = new Mutex();

        public bool UseNewApi { get; set; } = Settings.Default.UseNewApi;

        public bool SelfRearmModeEnabled { get; set; } = Settings.Default.SelfRearmModeEnabled;

        public int RearmTimeoutInMs { get; set; } = Settings.Default.RearmTimeoutInMs;

        public bool SaveFileOnSaveRearm { get; set; } = Settings.Default.SaveFileOnSaveRearm;

        public int MaxFileSizeInSec { get; set; } = Settings.Default.MaxFileSizeInSec;

        public bool EnableToastNotifications { get; set; } = Settings.Default.EnableToastNotifications;
        public EnrollmentHelper EnrollmentHandle { get; set; } = new EnrollmentHelper();

        public bool IsRaw { get; set; }

        /// <summary>
        /// When true, each successful wake-phrase notification plays the system Hand sound and
        /// prints a marker line.
        /// </summary>
        public bool Dinged { get; set; }

        public string ApplicationAcronym { get; set; } = Settings.Default.VendorCodeName;

        public string ApplicationLanguage { get; set; } = Settings.Default.VendorLanguage;
    }
}
