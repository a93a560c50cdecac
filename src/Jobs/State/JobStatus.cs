/*
 * Three job states, IDLE, QUEUED and RUNNING, valued zero to two in that order.
 */
namespace Utilities.Jobs.State
{
    public enum JobStatus {
        IDLE,
        QUEUED,
        RUNNING
    }
}
