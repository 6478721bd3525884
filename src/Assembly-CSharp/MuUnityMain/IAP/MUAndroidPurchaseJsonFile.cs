/// <summary>
/// Android の購入レシート(JSONファイル). SApis.Product.BuyProductAndroid の引数の型.
/// </summary>
public class MUAndroidPurchaseJsonFile
{
}
