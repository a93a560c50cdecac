/*
 * Sync states: IN_PROGRESS, which is zero and the default, then COMPLETED and ERROR.
 */
namespace Utilities.SQS
{
    public enum SyncStatus
    {
        IN_PROGRESS,
        COMPLETED,
        ERROR
    }
}
