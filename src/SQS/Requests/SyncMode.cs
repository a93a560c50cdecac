/*
 * Sync modes QUICK and FULL; QUICK is zero and so the enum's default value.
 */
namespace Utilities.SQS.Requests
{
    public enum SyncMode
    {
        QUICK,
        FULL
    }
}
