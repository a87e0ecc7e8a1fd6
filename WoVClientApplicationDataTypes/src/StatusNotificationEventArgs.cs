/*
 * Carries one native call result together with a message that names the call. Id stays unset until
 * the client assigns it.
 */
using System;
using System.Runtime.Serialization;

namespace WoVClientApplicationDataTypes
{
    [Serializable]
    [DataContract]
    public class StatusNotificationEventArgs : System.EventArgs, IWoVEventArgs
    {
        public StatusNotificationEventArgs(IntelWoVErrorCodes status, string message)
        {
            Status = status;
            Message = message;
        }

        [DataMember]
        public string Message { get; private set; }

        [DataMember]
        public IntelWoVErrorCodes Status { get; private set; }

        [DataMember]
        public int Id { get; set; }
    }
}
