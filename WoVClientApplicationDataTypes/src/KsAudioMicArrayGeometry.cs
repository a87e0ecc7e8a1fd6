/*
 * Holds microphone array geometry in two forms. The sequential-layout wrapper structs receive what
 * the native mic array query writes, and GetWoVQueryStatus copies them field by field into the
 * managed classes. The managed form drops UsMicArrayType and UsNumberOfMicrophones, so the
 * microphone count is only the length of KsMicCoord.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// Microphone array geometry as the client writes it to geometry.xml.
    /// </summary>
    public class KsAudioMicArrayGeometry
    {
        public ushort UsVersion { get; set; }

        public short WVerticalAngleBegin { get; set; }

        public short WVerticalAngleEnd { get; set; }

        public short WHorizontalAngleBegin { get; set; }

        public short WHorizontalAngleEnd { get; set; }

        public ushort UsFrequencyBandLo { get; set; }

        public ushort UsFrequencyBandHi { get; set; }

        /// <summary>
        /// Starts as an empty list, so a geometry with no microphone data still has a non-null
        /// list.
        /// </summary>
        public List<KsAudioMicrophoneCoordinates> KsMicCoord { get; set; } = new List<KsAudioMicrophoneCoordinates>();
    }

    public class KsAudioMicrophoneCoordinates
    {
        public ushort UsType { get; set; }

        public short WXCoord { get; set; }

        public short WYCoord { get; set; }

        public short WZCoord { get; set; }

        public short WVerticalAngle { get; set; }

        public short WHorizontalAngle { get; set; }
    }

    /// <summary>
    /// Native layout of KSAUDIO_MIC_ARRAY_GEOMETRY, filled by AudioMicArrayQuery.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KsAudioMicArrayGeometryWrapper
    {
        /// <summary>
        /// Fixed capacity of the native coordinate array. Readers index KsMicCoord directly, so a
        /// microphone count above 8 cannot be represented.
        /// </summary>
        public const int MaxMicrophones = 8;

        /// <summary>
        /// Field order and types must match the native struct exactly, because sequential layout
        /// maps each field by position.
        /// </summary>
        public ushort UsVersion;
        public ushort UsMicArrayType;
        public short WVerticalAngleBegin;
        public short WVerticalAngleEnd;
        public short WHorizontalAngleBegin;
        public short WHorizontalAngleEnd;
        public ushort UsFrequencyBandLo;
        public ushort UsFrequencyBandHi;
        public ushort UsNumberOfMicrophones;
        /// <summary>
        /// ByValArray marshalling fills exactly MaxMicrophones entries after a native call,
        /// whatever the real microphone count.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxMicrophones)]
        public KsAudioMicrophoneCoordinatesWrapper[] KsMicCoord;
    }

    /// <summary>
    /// Native layout of KSAUDIO_MICROPHONE_COORDINATES.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KsAudioMicrophoneCoordinatesWrapper
    {
        public ushort UsType;
        public short WXCoord;
        public short WYCoord;
        public short WZCoord;
        public short WVerticalAngle;
        public short WHorizontalAngle;
    }
}
