/*
 * Defines the recipient lists, send states and categories used for bulk email. The recipient lists
 * use 1, 2, 10 and then 1001 to 1009 for the numbered Misc lists.
 */
namespace ElroTra.Proxies.Enums
{
    public enum BulkEmailRecipientListTypes
    {
        Test_Phil = 1,
        Test_Katie = 2,


        Affilates_All = 10,

        Misc1 = 1001,
        Misc2 = 1002,
        Misc3 = 1003,
        Misc4 = 1004,
        Misc5 = 1005,
        Misc6 = 1006,
        Misc7 = 1007,
        Misc8 = 1008,
        Misc9 = 1009

    }

    /// <summary>
    /// The first three states take implicit values 0, 1 and 2. Cancelled is 10, WaitingForApproval
    /// is 98 and Error is 99, so the declaration order does not match numeric order.
    /// </summary>
    public enum BulkEmailStatusTypes
    {
        WaitingToSend,
        Sending,
        Complete,
        WaitingForApproval = 98,
        Error = 99,
        Cancelled = 10
    }

    public enum BulkEmailTypes
    {
        Security = 0,
        ProductUpdate = 1,
        Marketing = 2,
        Partner = 3
    }
}
