/*
 * Display contract for a memo entry with name, complement, raw and origin text, a server id, and
 * flags for selection, expiry, navigation, reordering and visibility.
 */
namespace Bill.UI.ListeMemo
{
    public interface IMemoEntry
	{
		string EntryName { get; }
		string EntryComplement { get; }
		string RawText { get; }

		string OriginText { get; }
		long IdServer { get; set; }
		bool IsSelected { get; set; }
		bool IsExpired { get; }
		bool IsNavigable { get; }
		bool IsReordering { get; set; }
		bool IsEntryVisible { get; }
	}
}
