/*
 * Defines the message code used for synchronisation messages.
 */
namespace App
{
    internal class ProtocolConstants
    {
        public const byte SyncMessageCode = 1;
    }
}
