/*
 * Enum with two actions, updateIP and heartbeat, valued zero and one.
 */
namespace Utilities
{
    public enum Action {
        updateIP,
        heartbeat
    }
}
