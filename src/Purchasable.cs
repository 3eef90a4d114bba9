/// <summary>
/// One store product, built from the billing plug-in's sku info. Amount and Item come from the
/// matching market item.
/// </summary>
public class Purchasable
{
	public string ProductID { get; private set; }
	public string Title { get; private set; }
	public string Price { get; private set; }
	public long Amount { get; set; }
	public MarketItem Item { get; set; }

	/// <summary>
	/// Packs are listed by their token amount, smallest first.
	/// </summary>
	public float SortValue
	{
		get
		{
			return Amount;
		}
	}

	public Purchasable(object skuInfo)
	{
		GoogleSkuInfo info = (GoogleSkuInfo)skuInfo;
		ProductID = info.productId;
		Price = info.price;
		// The store adds the app's name to each title.
		Title = string.IsNullOrEmpty(WebServiceParameters.RemoveFromIAPTitle) ? info.title : info.title.Replace(WebServiceParameters.RemoveFromIAPTitle, string.Empty).Trim();
	}
}
