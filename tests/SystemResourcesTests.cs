using System.Windows;
using Xunit;

namespace Bing.Tests
{
	public class SystemResourcesTests
	{
		/// <summary>
		/// Seconds and milliseconds come as separate numbers: 1 and 45 must read as 1.045, so the
		/// milliseconds pad to three digits.
		/// </summary>
		[Fact]
		public void PageFormatsItsCountsWithTheArgumentsItPasses()
		{
			// Page.SetPagingState passes the result count, the seconds and milliseconds of the query time, then the pages.
			Assert.Equal("120 results returned in 1.045 seconds", string.Format(SystemResources.FMT_SEARCH_RESULT_COUNT, 120u, 1, 45));
			Assert.Equal("Page 2/6", string.Format(SystemResources.FMT_SEARCH_PAGE_COUNT, 2u, 6u));
		}
	}
}
