/*
 * Empty arguments for SearchCompleted; handlers read the results off SearchEnvironment.
 */
using System;

namespace Microsoft.Bing.Application
{
	public class SearchResponseEventArgs : EventArgs
	{
	}
}
