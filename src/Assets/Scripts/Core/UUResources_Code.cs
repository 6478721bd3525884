// 呼び出し側が ResultCode をこの名前でも書くための別名 (値は ResultCode そのもの)。
public partial class UUResources
{
    /// <summary>
    /// Nested as Result.Code so callers can write UUResources.Result.Code.OK; all three constants
    /// equal ResultCode.Success.
    /// </summary>
    public static class Result
    {
        public static class Code
        {
            public const ResultCode OK = ResultCode.Success;
            public const ResultCode Success = ResultCode.Success;
            public const ResultCode Ok = ResultCode.Success;
        }
    }

    /// <summary>
    /// SUCCESS and Success are the same value.
    /// </summary>
    public static class Code
    {
        public const ResultCode SUCCESS = ResultCode.Success;
        public const ResultCode Success = ResultCode.Success;
    }

    /// <summary>
    /// Each class from here on holds aliases that all equal ResultCode.Success, so comparing a
    /// result against any of them tests for success.
    /// </summary>
    public static class RequestError
    {
        public const ResultCode OK = ResultCode.Success;
    }

    public static class LoadResultCode
    {
        public const ResultCode Success = ResultCode.Success;
    }

    public static class ErrorCode
    {
        public const ResultCode Ok = ResultCode.Success;
    }

    public static class CommonResult
    {
        public const ResultCode Success = ResultCode.Success;
    }

    public static class RequestCode
    {
        public const ResultCode Success = ResultCode.Success;
    }
}
