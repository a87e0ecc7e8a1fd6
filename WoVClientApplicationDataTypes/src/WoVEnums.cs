using System;

namespace WoVClientApplicationDataTypes
{
    public enum IntelWoVErrorCodes
    {
        Success = 0,
        INTEL_WOV_ERROR_NONE = Success,
        /// <summary>
        /// A call came out of order, such as Start with no stream or GetBuffer while not started.
        /// </summary>
        InvalidState = 1
    }

    /// <summary>
    /// Values as mirrored by Helpers/EnrollmentErrorCode.cs of the client.
    /// </summary>
    public enum IntelMultiPaSetupErrorCodes
    {
        Success = 0x000,
        AssistantNotSubscribed = 0x006,
        PdtModelNotRegistered = 0x0016
    }

    public enum CalrinoSpeechMode
    {
        IntelSpeechModeDinged,
        IntelSpeechModeDingless,
        INTEL_SPEECH_MODE_SPEECH_ONLY
    }

    /// <summary>
    /// The raw stream carries the microphone and loopback channels, so both of its names stand
    /// for the raw value.
    /// </summary>
    public enum CalrinoStreamType
    {
        IntelStreamTypePreprocessed,
        IntelStreamTypeRaw,
        INTEL_STREAM_TYPE_FAR_FROM_FIELD_PRE_PROCESSED = IntelStreamTypePreprocessed,
        INTEL_STREAM_TYPE_FAR_FROM_FIELD_RAW = IntelStreamTypeRaw,
        INTEL_STREAM_TYPE_LOOPBACK = IntelStreamTypeRaw
    }

    [Flags]
    public enum IntelWOVBufferWarrningFlags
    {
        WovBufferflagsNoFlag = 0,
        WovBufferflagsDataDiscontinuity = 1,
        WovBufferflagsPreprocessingStatusChanged = 2
    }

    public enum EnrollmentRecordingType
    {
    }

    public static class ErrorCodeExtensions
    {
        /// <summary>
        /// Turns a native return value into the error code enum of its library.
        /// </summary>
        public static T ToErrorCode<T>(this int errorCode) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), errorCode);
        }
    }
}
