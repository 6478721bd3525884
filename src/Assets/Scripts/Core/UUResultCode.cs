// UUResources.ResultCode の別名。None = エラー無し (成功)。
public static class UUResultCode
{
    public const UUResources.ResultCode None = UUResources.ResultCode.Success;
}
