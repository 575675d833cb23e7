/// <summary>
/// 商品的信息
/// </summary>
public class ProductInfo {
	public string ProductId;
	public string ProductShortDesc;
}
