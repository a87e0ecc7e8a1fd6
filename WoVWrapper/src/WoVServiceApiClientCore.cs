/*
 * Client side of the host's contracts at net.tcp://127.0.0.1:<port>. While the host does not
 * answer, WoVWrapperHost.exe <port> is started from the client's folder, again whenever that
 * process has ended (its first start only registers its event source). Every callback of the
 * host is raised as WoVEventRecived with Id set to the port. When the client process ends,
 * Ctrl+C included, Terminate is set so that the host closes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using WoVClientApplicationDataTypes;

namespace WoVWrapper
{
    /// <summary>
    /// WCF dispatches host callbacks on its own threads without a synchronization context and may
    /// run several at once, so WoVEventRecived handlers can be called concurrently and from threads
    /// other than the one that built this object.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class WoVServiceApiClientCore : IWoVServiceApiWrapper, IMultiPaSetupApiWrapper, IWoVServiceApiWrapperCallback
    {
        /// <summary>
        /// Serves three roles: the endpoint port, the single argument given to WoVWrapperHost.exe,
        /// and the Id stamped on every event raised by Raise.
        /// </summary>
        private readonly int _port;
        private readonly Action<string> _logger;
        private readonly bool _enableToastNotifications;
        /// <summary>
        /// Every channel this class opens shares this binding; the host's endpoints use transport
        /// security too. The unbounded ReceiveTimeout means an idle receive never times out, and
        /// this side accepts messages up to Int32.MaxValue bytes.
        /// </summary>
        private readonly NetTcpBinding _binding;
        private readonly EndpointAddress _address;
        /// <summary>
        /// Two channels to one address: wake-on-voice calls use a duplex channel whose callbacks
        /// land on this object, multi-PA calls use a plain one, so only wake-on-voice calls tell
        /// the host where to send events.
        /// </summary>
        private readonly IWoVServiceApiWrapper _wovApi;
        private readonly IMultiPaSetupApiWrapper _multiPaApi;
        /// <summary>
        /// The last host process this object started; it stays null when a host already answered on
        /// the first attempt, and Terminate still reaches that host.
        /// </summary>
        private Process _host;

        public event EventHandler<IWoVEventArgs> WoVEventRecived;

        public WoVServiceApiClientCore(int port, Action<string> logger, bool enableToastNotifications)
        {
            _port = port;
            _logger = logger;
            _enableToastNotifications = enableToastNotifications;
            _binding = new NetTcpBinding(SecurityMode.Transport);
            _binding.ReceiveTimeout = TimeSpan.MaxValue;
            _binding.MaxBufferSize = Int32.MaxValue;
            _binding.MaxReceivedMessageSize = Int32.MaxValue;
            _address = new EndpointAddress($"net.tcp://127.0.0.1:{port}");

            // Blocks, retrying once a second with no limit, until a host answers on the port, so
            // the constructor does not return while none can be reached.
            WaitForHost();
            _wovApi = DuplexChannelFactory<IWoVServiceApiWrapper>.CreateChannel(new InstanceContext(this), _binding, _address);
            _multiPaApi = ChannelFactory<IMultiPaSetupApiWrapper>.CreateChannel(_binding, _address);
            // Terminate is sent on normal exit and on Ctrl+C; the host polls that flag and closes
            // its service once it reads true.
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Terminate();
            Console.CancelKeyPress += (sender, args) => Terminate();
        }

        /// <summary>
        /// Every wake-on-voice member below forwards unchanged over the duplex channel; on the
        /// host, each such call also makes this client the target of all events.
        /// </summary>
        public IntelWoVErrorCodes GetWoVStatus(Guid guid, out WoVQueryStatus status)
        {
            return _wovApi.GetWoVStatus(guid, out status);
        }

        public void RegisterNotificationHandler(Guid guid, CalrinoSpeechMode calrinoSpeechMode, CalrinoStreamType calrinoStreamType, bool singleEvent)
        {
            _wovApi.RegisterNotificationHandler(guid, calrinoSpeechMode, calrinoStreamType, singleEvent);
        }

        public void RegisterStreamHandler(Guid guid, CalrinoStreamType streamType)
        {
            _wovApi.RegisterStreamHandler(guid, streamType);
        }

        public void UnregisterNotificationHandler()
        {
            _wovApi.UnregisterNotificationHandler();
        }

        public void UnregisterStreamSession()
        {
            _wovApi.UnregisterStreamSession();
        }

        public void StopStreamingSession()
        {
            _wovApi.StopStreamingSession();
        }

        public void SetNewApiSupport(bool useNewApi)
        {
            _wovApi.SetNewApiSupport(useNewApi);
        }

        /// <summary>
        /// Multi-PA members forward over the plain channel and leave the host's event target
        /// unchanged.
        /// </summary>
        public bool IsMultiPaSupported()
        {
            return _multiPaApi.IsMultiPaSupported();
        }

        public IntelMultiPaSetupErrorCodes AssistantSubscribe(Guid _appGuid, string _vendorAcronym, uint _appLanguage)
        {
            return _multiPaApi.AssistantSubscribe(_appGuid, _vendorAcronym, _appLanguage);
        }

        public void AssistantUnsubscribe(Guid _appGuid)
        {
            _multiPaApi.AssistantUnsubscribe(_appGuid);
        }

        public IntelMultiPaSetupErrorCodes RegisterPdt(Guid _appGuid, uint _flags)
        {
            return _multiPaApi.RegisterPdt(_appGuid, _flags);
        }

        public IntelMultiPaSetupErrorCodes UnregisterPdt(Guid _appGuid)
        {
            return _multiPaApi.UnregisterPdt(_appGuid);
        }

        /// <summary>
        /// Both ref arguments are sent to the host and overwritten with the values it returns.
        /// </summary>
        public IntelMultiPaSetupErrorCodes QueryCapabilities(Guid _appGuid, string _vendorAcronym, ref ushort _numberOfSupportedLanguages, ref uint[] _supportedLanguages)
        {
            return _multiPaApi.QueryCapabilities(_appGuid, _vendorAcronym, ref _numberOfSupportedLanguages, ref _supportedLanguages);
        }

        public IntelMultiPaSetupErrorCodes QueryCurrentLanguage(Guid _appGuid, ref uint _currentLanguage, ref ushort _numberOfActivePas)
        {
            return _multiPaApi.QueryCurrentLanguage(_appGuid, ref _currentLanguage, ref _numberOfActivePas);
        }

        public void OnWoVNotificationRecived(NotificationRecivedEventArgsBasic args)
        {
            Raise(args);
        }

        public void OnWoVNotificationExtendedRecived(NotificationRecivedEventArgsExtended args)
        {
            Raise(args);
        }

        public void OnWoVStreamBufferRecived(StreamBufferRecivedEventArgs args)
        {
            Raise(args);
        }

        public void OnWoVStatusRecived(StatusNotificationEventArgs args)
        {
            Raise(args);
        }

        /// <summary>
        /// There is no notification centre here, so a toast is a line handed to the logger.
        /// </summary>
        private void Raise(IWoVEventArgs args)
        {
            // Whatever Id the host sent is replaced, so a handler shared by several cores sees
            // which port an event came from.
            args.Id = _port;
            // The toast line is logged only for NotificationRecivedEventArgsBasic arguments or
            // types derived from it, and only when toasts were enabled at construction; the event
            // below is raised either way.
            if (_enableToastNotifications && args is NotificationRecivedEventArgsBasic)
            {
                _logger($"Toast: Wake up Phrase notification received on port {_port}");
            }
            WoVEventRecived?.Invoke(this, args);
        }

        /// <summary>
        /// Builds a new channel on each call, for the IWoVServiceManager endpoint.
        /// </summary>
        private IWoVServiceManager CreateServiceManager()
        {
            return ChannelFactory<IWoVServiceManager>.CreateChannel(_binding, _address);
        }

        /// <summary>
        /// Asks the host for Terminate until it answers, starting the host whenever no process of
        /// ours runs.
        /// </summary>
        private void WaitForHost()
        {
            while (true)
            {
                try
                {
                    var serviceManager = CreateServiceManager();
                    // Reading Terminate is a full round trip, so getting any value proves the host
                    // is serving; the value itself is ignored.
                    var terminate = serviceManager.Terminate;
                    ((ICommunicationObject)serviceManager).Close();
                    return;
                }
                catch (Exception ex) when (ex is CommunicationException || ex is SocketException)
                {
                }

                // Nothing new starts while the last process still runs. The host's first start
                // only creates its event source and exits, so a later pass sees HasExited and
                // starts it again, which is why a new setup logs the start line twice.
                if (_host == null || _host.HasExited)
                {
                    _logger($"Starting WoVWrapperHost.exe {_port}...");
                    // The executable is looked up in the client's base directory and gets the port
                    // as its only argument.
                    _host = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WoVWrapperHost.exe"), _port.ToString())
                    {
                        UseShellExecute = false
                    });
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// A host that has already ended needs no telling.
        /// </summary>
        private void Terminate()
        {
            try
            {
                // Each call opens a channel just for this one write; only communication and socket
                // failures are swallowed.
                CreateServiceManager().Terminate = true;
            }
            catch (Exception ex) when (ex is CommunicationException || ex is SocketException)
            {
            }
        }
    }
}
