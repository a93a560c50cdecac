/*
 * Adds nothing to the common request fields; only its type differs.
 */
namespace Utilities.SQS.Requests
{
    public class TestRequest : BaseRequest
    {
    }
}
