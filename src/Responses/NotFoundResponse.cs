/*
 * A response preset to status 404, with no exception set.
 */
namespace Utilities.Responses
{
    public class NotFoundResponse : BaseResponse
    {
        public NotFoundResponse()
            : base(404)
        {
        }
    }
}
