namespace QuaviNix.Model
{
	/// <summary>
	/// The last rates and history read from the exchange service, or the error of the last try;
	/// ExchangeServiceConsumer writes them and the pages read them.
	/// </summary>
	public static class ExchangeModel
	{
		public static SimpleApiResponse SimpleAPIResponse { get; set; }
		public static ErrorInfo SimpleResponseErrorInfo { get; set; }
		public static HistoricalApiResponse HistoricalAPIResponse { get; set; }
		public static ErrorInfo HistoricalResponseErrorInfo { get; set; }
	}
}
