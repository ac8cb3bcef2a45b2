namespace QuaviNix.Helpers
{
    /// <summary>
    /// The crypto currency must stay first: CurrencyUtils drops index 0 to list the fiat ones.
    /// </summary>
    public enum CurrencyType
    {
        BTC,
        VEF,
        VES,
        EUR,
        USD,
        ARS,
    }
}
