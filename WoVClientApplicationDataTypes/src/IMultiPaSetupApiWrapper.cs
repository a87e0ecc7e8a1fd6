/*
 * WCF contract for multi-assistant setup calls. A client subscribes an assistant by its Guid,
 * calls RegisterPdt or UnregisterPdt for it, and queries the assistant's languages. Most calls
 * return an IntelMultiPaSetupErrorCodes value instead of throwing.
 */
using System;
using System.ServiceModel;

namespace WoVClientApplicationDataTypes
{
    [ServiceContract]
    public interface IMultiPaSetupApiWrapper
    {
        [OperationContract]
        bool IsMultiPaSupported();

        [OperationContract]
        IntelMultiPaSetupErrorCodes AssistantSubscribe(Guid _appGuid, string _vendorAcronym, uint _appLanguage);

        [OperationContract]
        void AssistantUnsubscribe(Guid _appGuid);

        [OperationContract]
        IntelMultiPaSetupErrorCodes RegisterPdt(Guid _appGuid, uint _flags);

        [OperationContract]
        IntelMultiPaSetupErrorCodes UnregisterPdt(Guid _appGuid);

        /// <summary>
        /// The ref parameters let one call return both the language count and the array of language
        /// values.
        /// </summary>
        [OperationContract]
        IntelMultiPaSetupErrorCodes QueryCapabilities(Guid _appGuid, string _vendorAcronym, ref ushort _numberOfSupportedLanguages, ref uint[] _supportedLanguages);

        [OperationContract]
        IntelMultiPaSetupErrorCodes QueryCurrentLanguage(Guid _appGuid, ref uint _currentLanguage, ref ushort _numberOfActivePas);
    }
}
