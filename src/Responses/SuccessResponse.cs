/*
 * A response preset to status 200, with no exception set.
 */
namespace Utilities.Responses
{
    public class SuccessResponse : BaseResponse
    {
        public SuccessResponse()
            : base(200)
        {
        }
    }
}
