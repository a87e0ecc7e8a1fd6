/*
 * The service that WoVWrapperHost hosts. One instance serves every call, so Terminate and the
 * audio state are shared by all clients. The audio wrapper's four events are subscribed before
 * any call and sent to the client that called last through the callback contract. The blocking
 * register calls run off the caller's thread, so the client is answered at once.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using WoVClientApplicationDataTypes;
using WoVClientApplicationLib;

namespace WoVWrapper
{
    /// <summary>
    /// One service object serves every client, and its calls may run concurrently; no lock guards
    /// _callback or Terminate, so the last write wins.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WoVServiceApiWrapper : IWoVServiceApiWrapper, IMultiPaSetupApiWrapper, IWoVServiceManager
    {
        /// <summary>
        /// Both wrappers live as long as the service object, and so as long as the host.
        /// </summary>
        private readonly WoVClientApplicationManagedWrapper _wovWrapper = new WoVClientApplicationManagedWrapper();
        private readonly MultiPaSetupServiceApiWrapper _multiPaWrapper = new MultiPaSetupServiceApiWrapper();
        /// <summary>
        /// Null until the first wake-on-voice call, and replaced on every such call.
        /// </summary>
        private IWoVServiceApiWrapperCallback _callback;

        public WoVServiceApiWrapper()
        {
            // These handlers are subscribed once, in the constructor. Events raised while
            // _callback is null are dropped, and later ones go only to the current callback
            // client.
            _wovWrapper.OnWoVNotificationRecived += (sender, args) => _callback?.OnWoVNotificationRecived(args);
            _wovWrapper.OnWoVNotificationExtendedRecived += (sender, args) => _callback?.OnWoVNotificationExtendedRecived(args);
            _wovWrapper.OnWoVStreamBufferRecived += (sender, args) => _callback?.OnWoVStreamBufferRecived(args);
            _wovWrapper.OnWoVStatusRecived += (sender, args) => _callback?.OnWoVStatusRecived(args);
        }

        /// <summary>
        /// A plain property on the single instance, so the value a client sets to true is what the
        /// host's own polling channel reads back.
        /// </summary>
        public bool Terminate { get; set; }

        public IntelWoVErrorCodes GetWoVStatus(Guid guid, out WoVQueryStatus status)
        {
            // OperationContext.Current is only set during a call, so the callback has to be
            // captured here, before any work is handed off.
            RememberCallback();
            // The out value is a new object that the wrapper fills in place; it travels back to
            // the client with the return code.
            status = new WoVQueryStatus();
            return _wovWrapper.GetWoVQueryStatus(guid, status);
        }

        public void RegisterNotificationHandler(Guid guid, CalrinoSpeechMode calrinoSpeechMode, CalrinoStreamType calrinoStreamType, bool singleEvent)
        {
            RememberCallback();
            // Task.Run returns at once, so the client's call completes before registration does;
            // the wrapper's return value is discarded, and events arrive later through the
            // callback.
            Task.Run(() => _wovWrapper.WoVRegisterNotificationHandle(guid, calrinoSpeechMode, calrinoStreamType, singleEvent));
        }

        public void RegisterStreamHandler(Guid guid, CalrinoStreamType streamType)
        {
            RememberCallback();
            Task.Run(() => _wovWrapper.WoVRegisterStreamHandle(guid, streamType));
        }

        public void UnregisterNotificationHandler()
        {
            RememberCallback();
            // Unregister and stop calls run on the caller's thread and return when the wrapper
            // does.
            _wovWrapper.WoVUnregisterNotificationHandle();
        }

        public void UnregisterStreamSession()
        {
            RememberCallback();
            _wovWrapper.WoVUnregisterStreamSession();
        }

        public void StopStreamingSession()
        {
            RememberCallback();
            _wovWrapper.WoVStopStreamingSession();
        }

        public void SetNewApiSupport(bool useNewApi)
        {
            RememberCallback();
            _wovWrapper.SetNewApiSupport(useNewApi);
        }

        /// <summary>
        /// Multi-PA calls go straight to their wrapper and do not touch _callback.
        /// </summary>
        public bool IsMultiPaSupported()
        {
            return _multiPaWrapper.IsMultiPaSupported();
        }

        public IntelMultiPaSetupErrorCodes AssistantSubscribe(Guid _appGuid, string _vendorAcronym, uint _appLanguage)
        {
            return _multiPaWrapper.AssistantSubscribe(_appGuid, _vendorAcronym, _appLanguage);
        }

        public void AssistantUnsubscribe(Guid _appGuid)
        {
            _multiPaWrapper.AssistantUnsubscribe(_appGuid);
        }

        public IntelMultiPaSetupErrorCodes RegisterPdt(Guid _appGuid, uint _flags)
        {
            return _multiPaWrapper.RegisterPdt(_appGuid, _flags);
        }

        public IntelMultiPaSetupErrorCodes UnregisterPdt(Guid _appGuid)
        {
            return _multiPaWrapper.UnregisterPdt(_appGuid);
        }

        public IntelMultiPaSetupErrorCodes QueryCapabilities(Guid _appGuid, string _vendorAcronym, ref ushort _numberOfSupportedLanguages, ref uint[] _supportedLanguages)
        {
            return _multiPaWrapper.QueryCapabilities(_appGuid, _vendorAcronym, ref _numberOfSupportedLanguages, ref _supportedLanguages);
        }

        public IntelMultiPaSetupErrorCodes QueryCurrentLanguage(Guid _appGuid, ref uint _currentLanguage, ref ushort _numberOfActivePas)
        {
            return _multiPaWrapper.QueryCurrentLanguage(_appGuid, ref _currentLanguage, ref _numberOfActivePas);
        }

        /// <summary>
        /// Events go to the client of the latest wake-on-voice call.
        /// </summary>
        private void RememberCallback()
        {
            // When a second client calls any wake-on-voice member, it takes over all events,
            // including those from registrations the first client made.
            _callback = OperationContext.Current.GetCallbackChannel<IWoVServiceApiWrapperCallback>();
        }
    }
}
