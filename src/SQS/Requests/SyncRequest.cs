/*
 * Adds a sync mode, an entity name and the last sync time to the common request fields.
 */
using System;

namespace Utilities.SQS.Requests
{
    public class SyncRequest : BaseRequest
    {
        public SyncMode Mode { get; set; }
        public string EntityName { get; set; }
        public DateTime LastSync { get; set; }
    }
}
