internal class ApiObjectCounter
{
    public enum ApiObjectType
    {
        /// <summary>
        /// otTypeFirst and otWordListBuilder share value 0. otTypeCount must stay last because it
        /// sizes the counter array, which holds 12 entries.
        /// </summary>
        otTypeFirst = 0,
        otWordListBuilder = 0,
        otFileConverter = otWordListBuilder + 1,
        otIndexJob = otFileConverter + 1,
        otJobErrorInfo = otIndexJob + 1,
        otSearchFilter = otJobErrorInfo + 1,
        otSearchJob = otSearchFilter + 1,
        otSearchReportJob = otSearchJob + 1,
        otSearchResults = otSearchReportJob + 1,
        otOptions = otSearchResults + 1,
        otServer = otOptions + 1,
        otIndexCache = otServer + 1,
        otListIndexJob = otIndexCache + 1,
        otTypeCount = otListIndexJob + 1,
    }
    protected static int[] count = new int[(int)ApiObjectType.otTypeCount];
    public static void OnCreate(ApiObjectType type)
    {
        // The unsigned cast also rejects negative values, so any type outside 0 to 11 is ignored
        // rather than indexing out of range.
        if ((uint)type < (uint)ApiObjectType.otTypeCount)
            count[(int)type]++;
    }
    public static void OnDelete(ApiObjectType type)
    {
        if ((uint)type < (uint)ApiObjectType.otTypeCount)
            count[(int)type]--;
    }
}
