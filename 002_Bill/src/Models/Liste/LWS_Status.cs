namespace Bill.Models.Liste
{
    /// <summary>
    /// Status codes of the memo list web service.
    /// </summary>
    public enum LWS_Status
    {
        OK = 0,
        WRONG_TOKEN = 1,
        WRONG_ID_OBJ_MEMO = 2,
        NOT_ALL_EXPRESSIONS_SYNCED = 3,
    }
}
