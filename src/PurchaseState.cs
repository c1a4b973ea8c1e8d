public enum PurchaseState
{
	purchased,
	restored,
	declined
}
