/*
 * Data contract carrying one wake-phrase detection result from the host to the client. Private
 * setters keep the values read-only for callers while the serializer can still restore them. Only
 * Id can be set after construction.
 */
using System;
using System.Runtime.Serialization;

namespace WoVClientApplicationDataTypes
{
    [Serializable]
    [DataContract]
    public class NotificationRecivedEventArgsBasic : System.EventArgs, IWoVEventArgs
    {
        public NotificationRecivedEventArgsBasic(IntelWoVErrorCodes status, bool discontinuity, uint phraseFrames, ushort keyPhraseId, ushort svScore, ushort kpdScore)
        {
            Discontinuity = discontinuity;
            PhraseFrames = phraseFrames;
            KeyPhraseId = keyPhraseId;
            SvScore = svScore;
            KpdScore = kpdScore;
            Status = status;
        }

        [DataMember]
        public bool Discontinuity { get; private set; }

        [DataMember]
        public uint PhraseFrames { get; private set; }

        [DataMember]
        public ushort KeyPhraseId { get; private set; }

        /// <summary>
        /// Scores arrive from native code as signed shorts and the caller casts them, so a negative
        /// score shows up as a large value: -1 becomes 65535.
        /// </summary>
        [DataMember]
        public ushort SvScore { get; private set; }

        [DataMember]
        public ushort KpdScore { get; private set; }

        [DataMember]
        public IntelWoVErrorCodes Status {get; private set;}

        [DataMember]
        public int Id { get; set; }
    }

}
