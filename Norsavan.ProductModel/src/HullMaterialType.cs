namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the mechanical construction type for the hull.<br/>
    /// NotDefined<br/>
    /// Fiberglass<br/>
    /// Aluminum<br/>
    /// Steel
    /// </summary>
    public enum HullMaterialType : int
    {
        // Unknown...
        Unknown,
        // Craft is made from fiberglass 
        Fiberglass,
        // Craft is made from aluminum
        Aluminum,
        // Craft is made from steel
        Steel
    }
}
