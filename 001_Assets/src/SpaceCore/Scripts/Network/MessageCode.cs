namespace App
{
    /// <summary>
    /// Codes of the byte-coded script messages; code 1 is ProtocolConstants.SyncMessageCode (movement sync).
    /// </summary>
    internal enum MessageCode : byte
    {
        SpawnNetworkedObject = 2
    }
}
