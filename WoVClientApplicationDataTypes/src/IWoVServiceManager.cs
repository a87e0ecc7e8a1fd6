using System.ServiceModel;

namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// Set by the client when it ends; the host closes once it reads true.
    /// </summary>
    [ServiceContract]
    public interface IWoVServiceManager
    {
        bool Terminate { [OperationContract] get; [OperationContract] set; }
    }
}
