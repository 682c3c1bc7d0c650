/*
 * When the answer is deserialized by JSON name, a missing result or userInfo leaves that field
 * null, so check it before reading id.
 */
namespace HotFix
{
    /// <summary>The lab platform's login answer: {"result":{"userInfo":{"id":..}}}.</summary>
    public class ResultData
    {
        public Result result;

        public class Result
        {
            public UserInfo userInfo;
        }

        public class UserInfo
        {
            public string id;
        }
    }
}
