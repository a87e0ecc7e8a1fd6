/*
 * Numeric result codes for multi-PA and enrollment operations, with zero as the only success
 * value.
 */
using System;

namespace WoVClientApplication.Helpers
{
    [Flags]
    public enum EnrollmentErrorCode
    {
        MultiPaSuccess = 0x000,
        MultiPaAssistantNotSubscribed = 0x006,
        /// <summary>
        /// These values are hexadecimal: 0x0016 is 22. From here the codes run without gaps up to
        /// 0x0028, which is 40.
        /// </summary>
        MultiPaPdtModelNotRegistered = 0x0016,
        MultiPaModelOutdated = 0x0017,
        MultiPaModelIdAlreadyAdded = 0x0018,
        MultiPaSidModelNotFound = 0x0019,
        EnrollmentModelsNotFound = 0x001a,
        MultiPaSidModelsCountLimitExceeded = 0x001b,
        MultiPaAnotherEnrollmentSessionInProgress = 0x001c,
        MultiPaEnrollmentSessionNotStarted = 0x001d,
        MultiPaPoorQuality = 0x001e,
        MultiPaKeyPhraseNotFound = 0x001f,
        MultiPaMaxUtterancesCountExceeded = 0x0020,
        MultiPaEnrollmentProcessNotStarted = 0x0021,
        MultiPaInsufficentNumberOfUtterances = 0x0022,
        MultiPaErrorModelsNotGenerated = 0x0023,
        MultiPaUnknownSpeakerModelId = 0x0024,
        EnrollmentFormatException = 0x0025,
        EnrollmentSpeakersEmptyList = 0x0026,
        EnrollmentNotSelectedModel = 0x0027,
        EnrollmentUnkownException = 0x0028
    }
}
