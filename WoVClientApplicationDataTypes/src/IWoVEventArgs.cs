namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// Common part of every event the service sends to the client; Id is set by the client core.
    /// </summary>
    public interface IWoVEventArgs
    {
        int Id { get; set; }

        IntelWoVErrorCodes Status { get; }
    }
}
