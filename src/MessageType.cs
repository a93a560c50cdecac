/*
 * Message severities from EMPTY through ERROR, with underlying values zero to three.
 */
namespace Utilities
{
    public enum MessageType
    {
        EMPTY,
        INFO,
        WARN,
        ERROR
    }
}
