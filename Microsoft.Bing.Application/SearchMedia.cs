/*
 * Each value's position picks SearchEnvironment's service source name, so the order matters.
 */
namespace Microsoft.Bing.Application
{
	public enum SearchMedia
	{
		Web,
		Images,
		Videos,
		News
	}
}
