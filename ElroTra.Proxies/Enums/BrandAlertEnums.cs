/*
 * Defines brand-alert criteria kinds, email frequencies and fetched result kinds; only the
 * frequency enum has a zero member, None.
 */
namespace ElroTra.Proxies.Enums
{
	public enum BrandAlertCriteriaTypes
	{
		IncludedSearchTerm = 1,
		ExcludedSearchTerm = 2
	}

	public enum BrandAlertEmailFrequencyTypes
	{
		None = 0,

		Daily = 1,

		Weekly = 2,
	}

	public enum BrandAlertFetchResultTypes
	{
		Video = 1,
		Playlist = 2,
		Channel = 3,
	}
}
