/*
 * Wraps the static native multi-PA setup calls in IntelMultiPaSetupDll behind an instance of
 * IMultiPaSetupApiWrapper. The constructor tries to load the native library and records whether
 * that worked, IsMultiPaSupported reports that result, and Dispose frees the library and clears
 * it. Every other method passes its arguments unchanged to the native method of the same name and
 * returns that method's error code unaltered. The forwarding methods never check the support flag
 * and impose no order on calls; that is left to the caller and the native side.
 */
using System;
using System.Runtime.InteropServices;
using WovClientApplicationWrapper;
using WoVClientApplicationDataTypes;

namespace WoVClientApplicationLib
{
    public class MultiPaSetupServiceApiWrapper : IMultiPaSetupApiWrapper, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and Dispose; IsMultiPaSupported is the only member that
        /// reads it.
        /// </summary>
        private Boolean _isMultiPaSupported;

        public MultiPaSetupServiceApiWrapper()
        {
            // Any exception from loading, of any type, becomes a false flag instead of
            // propagating, so constructing the wrapper never fails because the library is missing.
            try
            {
                IntelMultiPaSetupDll.LoadMultiPaDll();
                _isMultiPaSupported = true;
            }
            catch
            {
                _isMultiPaSupported = false;
            }
        }

        /// <summary>
        /// After this, IsMultiPaSupported returns false.
        /// </summary>
        public void Dispose()
        {
            IntelMultiPaSetupDll.FreeMultiPaDll();
            _isMultiPaSupported = false;
        }

        /// <summary>
        /// Assistant SDK interface
        /// </summary>

        public IntelMultiPaSetupErrorCodes AddSv(Guid _appGuid, uint _udtModelIdentifier, uint _svModelIdentifier, String _svModelPath, String _reserved)
        {
            return IntelMultiPaSetupDll.AddSv(_appGuid, _udtModelIdentifier, _svModelIdentifier, _svModelPath, _reserved);
        }

        public Boolean IsMultiPaSupported()
        {
            return _isMultiPaSupported;
        }

        /// <summary>
        /// The ref arguments are passed straight through, so whatever the native call writes to the
        /// language count and array reaches the caller's variables.
        /// </summary>
        public IntelMultiPaSetupErrorCodes QueryCapabilities(Guid _appGuid, String _vendorAcronym, ref ushort _numberOfSupportedLanguages, ref uint[] _supportedLanguages)
        {
            return IntelMultiPaSetupDll.QueryCapabilities(_appGuid, _vendorAcronym, ref _numberOfSupportedLanguages, ref _supportedLanguages);
        }

        public IntelMultiPaSetupErrorCodes RegisterPdt(Guid _appGuid, uint _flags)
        {
            return IntelMultiPaSetupDll.RegisterPdt(_appGuid, _flags);
        }

        public IntelMultiPaSetupErrorCodes RegisterUdt(Guid _appGuid, uint _udtModelIdentifier, String _phraseModelPath, String _reserved, uint _flags)
        {
            return IntelMultiPaSetupDll.RegisterUdt(_appGuid, _udtModelIdentifier, _phraseModelPath, _reserved, _flags);
        }

        public IntelMultiPaSetupErrorCodes RemoveSv(Guid _appGuid, uint _udtModelIdentifier, uint _svModelIdentifier)
        {
            return IntelMultiPaSetupDll.RemoveSv(_appGuid, _udtModelIdentifier, _svModelIdentifier);
        }

        public IntelMultiPaSetupErrorCodes UnregisterPdt(Guid _appGuid)
        {
            return IntelMultiPaSetupDll.UnregisterPdt(_appGuid);
        }

        public IntelMultiPaSetupErrorCodes UnregisterUdt(Guid _appGuid, uint _udtModelIdentifier)
        {
            return IntelMultiPaSetupDll.UnregisterUdt(_appGuid, _udtModelIdentifier);
        }

        public IntelMultiPaSetupErrorCodes AssistantSubscribe(Guid _appGuid, String _vendorAcronym, uint _appLanguage)
        {
            return IntelMultiPaSetupDll.AssistantSubscribe(_appGuid, _vendorAcronym, _appLanguage);
        }

        /// <summary>
        /// This is the only forwarding method that returns nothing, so no outcome of the native
        /// unsubscribe reaches the caller.
        /// </summary>
        public void AssistantUnsubscribe(Guid _appGuid)
        {
            IntelMultiPaSetupDll.AssistantUnsubscribe(_appGuid);
        }

        public IntelMultiPaSetupErrorCodes QueryCurrentLanguage(Guid _appGuid, ref uint _currentLanguage, ref ushort _numberOfActivePas)
        {
            return IntelMultiPaSetupDll.QueryCurrentLanguage(_appGuid, ref _currentLanguage, ref _numberOfActivePas);
        }

        /// <summary>
        /// Calrino/System SID interface
        /// </summary>

        public IntelMultiPaSetupErrorCodes AddSid(Guid _appGuid, uint _modelId)
        {
            return IntelMultiPaSetupDll.AddSid(_appGuid, _modelId);
        }

        public IntelMultiPaSetupErrorCodes RemoveSid(Guid _appGuid, uint _modelId)
        {
            return IntelMultiPaSetupDll.RemoveSid(_appGuid, _modelId);
        }

        public IntelMultiPaSetupErrorCodes StartEnrollment(Guid _appGuid, uint _reserved)
        {
            return IntelMultiPaSetupDll.StartEnrollment(_appGuid, _reserved);
        }

        /// <summary>
        /// The audio pointer and byte size go to the native call unchanged, so the caller must keep
        /// that memory valid and correctly sized for the whole call.
        /// </summary>
        public IntelMultiPaSetupErrorCodes FeedEnrollmentData(Guid _appGuid, IntPtr _utteranceAudioData, uint _utteranceDataSize,
            EnrollmentRecordingType _utteranceType, String _utteranceTranscript, uint _commandEndFrame)
        {
            return IntelMultiPaSetupDll.FeedEnrollmentData(_appGuid, _utteranceAudioData, _utteranceDataSize,
                _utteranceType, _utteranceTranscript, _commandEndFrame);
        }

        /// <summary>
        /// The model identifier the native call writes comes back through the ref argument
        /// alongside the error code.
        /// </summary>
        public IntelMultiPaSetupErrorCodes CompleteEnrollment(Guid _appGuid, ref uint _modelId)
        {
            return IntelMultiPaSetupDll.CompleteEnrollment(_appGuid, ref _modelId);
        }

        public IntelMultiPaSetupErrorCodes RemoveEnrollment(Guid _appGuid, uint _modelId)
        {
            return IntelMultiPaSetupDll.RemoveEnrollment(_appGuid, _modelId);
        }

        /// <summary>
        /// The description string is returned through the ref argument, so the caller's variable
        /// holds whatever the native call sets.
        /// </summary>
        public IntelMultiPaSetupErrorCodes QueryEnrollmentConfiguration(ref String _configurationDescription)
        {
            return IntelMultiPaSetupDll.QueryEnrollmentConfiguration(ref _configurationDescription);
        }

    }
}
