// Stand-in for the Google Analytics v4 plug-in's ItemHitBuilder: an e-commerce item hit's fields, set fluently.
public class ItemHitBuilder
{
    public string transactionID { get; private set; }
    public string name { get; private set; }
    public string SKU { get; private set; }
    public double price { get; private set; }
    public string currencyCode { get; private set; }
    public long quantity { get; private set; }

    public ItemHitBuilder SetTransactionID(string transactionID)
    {
        this.transactionID = transactionID;
        return this;
    }

    public ItemHitBuilder SetName(string name)
    {
        this.name = name;
        return this;
    }

    public ItemHitBuilder SetSKU(string SKU)
    {
        this.SKU = SKU;
        return this;
    }

    public ItemHitBuilder SetPrice(double price)
    {
        this.price = price;
        return this;
    }

    public ItemHitBuilder SetCurrencyCode(string currencyCode)
    {
        this.currencyCode = currencyCode;
        return this;
    }

    public ItemHitBuilder SetQuantity(long quantity)
    {
        this.quantity = quantity;
        return this;
    }
}
