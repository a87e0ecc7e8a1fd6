using System;

namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// What GetWoVStatus reports of the device: vendor, abilities, stream format and microphones.
    /// </summary>
    public class WoVQueryStatus
    {
        public Guid Guid { get; set; }

        public string Vendor { get; set; }

        public bool DspPreprocessingAvailable { get; set; }

        public bool DinglessModeAvailable { get; set; }

        public bool CsWupDetectionAvailable { get; set; }

        public uint MicArrayChannels { get; set; }

        public uint LoopbackChannels { get; set; }

        public uint BitDepth { get; set; }

        public uint ContainerSize { get; set; }

        public KsAudioMicArrayGeometry Mics { get; set; }
    }
}
