/*
 * One parsed search hit. Relevancy runs from 1 for the service's first hit down to 1/total, and
 * ToString shows the Title.
 */
using System;

namespace Microsoft.Bing.Application
{
	public class SearchResult
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public string Url { get; set; }

		public DateTime Date { get; set; }

		public double Relevancy { get; set; }

		public override string ToString()
		{
			return this.Title;
		}
	}
}
