/*
 * Lists inbox message content kinds, with None as the zero default.
 */
namespace TaldaBex
{
	public enum NorlavexInboxMessageContentType
	{
		None = 0 ,
		Text = 1,
		Web = 2
	}
}
