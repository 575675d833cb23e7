// Stand-in for the Google IAB plugin's GoogleSkuInfo: a product on sale (its sku and its price text).
public class GoogleSkuInfo {
    public GoogleSkuInfo(string productId, string price) {
        this.productId = productId;
        this.price = price;
    }

    public string productId { get; private set; }
    public string price { get; private set; }

    public override string ToString() {
        return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
    }
}
