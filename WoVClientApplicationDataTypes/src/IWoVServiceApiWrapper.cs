using System;
using System.ServiceModel;

namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// Wake-on-voice calls of the host service; its events come back through the callback contract.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IWoVServiceApiWrapperCallback))]
    public interface IWoVServiceApiWrapper
    {
        [OperationContract]
        IntelWoVErrorCodes GetWoVStatus(Guid guid, out WoVQueryStatus status);

        [OperationContract]
        void RegisterNotificationHandler(Guid guid, CalrinoSpeechMode calrinoSpeechMode, CalrinoStreamType calrinoStreamType, bool singleEvent);

        [OperationContract]
        void RegisterStreamHandler(Guid guid, CalrinoStreamType streamType);

        [OperationContract]
        void UnregisterNotificationHandler();

        [OperationContract]
        void UnregisterStreamSession();

        [OperationContract]
        void StopStreamingSession();

        [OperationContract]
        void SetNewApiSupport(bool useNewApi);
    }

    /// <summary>
    /// The four events of the audio wrapper, sent from the host to the connected client.
    /// </summary>
    public interface IWoVServiceApiWrapperCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnWoVNotificationRecived(NotificationRecivedEventArgsBasic args);

        [OperationContract(IsOneWay = true)]
        void OnWoVNotificationExtendedRecived(NotificationRecivedEventArgsExtended args);

        [OperationContract(IsOneWay = true)]
        void OnWoVStreamBufferRecived(StreamBufferRecivedEventArgs args);

        [OperationContract(IsOneWay = true)]
        void OnWoVStatusRecived(StatusNotificationEventArgs args);
    }
}
