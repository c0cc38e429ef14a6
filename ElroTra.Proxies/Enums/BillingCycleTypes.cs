/*
 * Lists the billing cycles, one-time, monthly or yearly, with fixed values 0 to 2.
 */
namespace ElroTra.Proxies.Enums
{
	public enum BillingCycleTypes
	{
		OneTime = 0,
		Monthly = 1,
		Yearly = 2
	}
}
