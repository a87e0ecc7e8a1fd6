using System;
using System.Runtime.Serialization;

namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// Wake-phrase notification from the V2 query; its phrase length is the key phrase's end frame
    /// less its begin frame.
    /// </summary>
    [Serializable]
    [DataContract]
    public class NotificationRecivedEventArgsExtended : NotificationRecivedEventArgsBasic
    {
        public NotificationRecivedEventArgsExtended(IntelWoVErrorCodes status, bool discontinuity, uint keyphraseBegin, uint keyphraseEnd,
            uint onsetBegin, uint onsetEnd, bool onsetDiscontinuous, ushort keyPhraseId, ushort svScore, ushort kpdScore)
            : base(status, discontinuity, keyphraseEnd - keyphraseBegin, keyPhraseId, svScore, kpdScore)
        {
        }
    }
}
