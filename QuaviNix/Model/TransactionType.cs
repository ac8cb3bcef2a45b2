/*
 * The direction and confirmation state of a wallet transaction.
 */
namespace QuaviNix.Model
{
	public enum TransactionType
	{
		received,
		sent,
	}

	public enum TransactionStatus
	{
		confirmed,
		unconfirmed,
		invalid,
	}
}
