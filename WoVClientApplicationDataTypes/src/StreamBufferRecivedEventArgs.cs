/*
 * Data contract for one audio buffer read from the native library.
 */
using System;
using System.Runtime.Serialization;

namespace WoVClientApplicationDataTypes
{
    [Serializable]
    [DataContract]
    public class StreamBufferRecivedEventArgs : System.EventArgs, IWoVEventArgs
    {
        public StreamBufferRecivedEventArgs(IntelWoVErrorCodes status, byte[] buffer, uint warrningFlags, bool isRaw)
        {
            Status = status;
            // The array is already a managed copy, so it stays valid after the native buffer is
            // released.
            Buffer = buffer;
            // The native bits are cast directly into the Flags enum, so combined bits survive: 3
            // reads as DataDiscontinuity plus PreprocessingStatusChanged.
            WarrningFlags = (IntelWOVBufferWarrningFlags)warrningFlags;
            IsRaw = isRaw;
        }

        [DataMember]
        public byte[] Buffer { get; private set; }

        [DataMember]
        public IntelWOVBufferWarrningFlags WarrningFlags { get; private set; }

        [DataMember]
        public bool IsRaw { get; private set; }

        [DataMember]
        public IntelWoVErrorCodes Status { get; private set; }

        [DataMember]
        public int Id { get; set; }
    }
}
