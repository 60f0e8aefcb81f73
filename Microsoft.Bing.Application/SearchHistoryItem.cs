/*
 * One query in SearchEnvironment's History, added once per distinct query string.
 */
namespace Microsoft.Bing.Application
{
	public class SearchHistoryItem
	{
		public string Query { get; set; }
	}
}
