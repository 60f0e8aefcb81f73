/*
 * Runs paged searches against an XML search service through one shared instance that holds the
 * state a page binds to. BeginSearch stores the query, adds it to History once and requests page
 * 1, and the paging methods re-request a page of that query only within the current PageCount.
 * Request builds the URL from MediaType, PageSize and the page, raises SearchStarted and downloads
 * asynchronously. OnResponse parses the reply, and only then replaces Results and the counts and
 * raises SearchCompleted. If the download or the parse fails, it raises Error instead and leaves
 * the earlier state as it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Bing.Application
{
	public class SearchEnvironment : INotifyPropertyChanged
	{
		// The service's source for each SearchMedia, in the enum's order.
		private static readonly string[] sources = { "Web", "Image", "Video", "News" };
		/// <summary>
		/// With the constructor private, all callers share this one instance's query, history and
		/// results.
		/// </summary>
		private static readonly SearchEnvironment defaultEnvironment = new SearchEnvironment();

		private string serviceUrl;
		private string query;
		private int pageSize = 10;

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler SearchStarted;
		public event EventHandler<SearchResponseEventArgs> SearchCompleted;
		public event EventHandler<ErrorEventArgs> Error;

		private SearchEnvironment()
		{
			this.History = new ObservableCollection<SearchHistoryItem>();
			this.Results = new ObservableCollection<SearchResult>();
		}

		public static SearchEnvironment Default
		{
			get { return defaultEnvironment; }
		}

		public ObservableCollection<SearchHistoryItem> History { get; private set; }

		public ObservableCollection<SearchResult> Results { get; private set; }

		public SearchMedia MediaType { get; set; }

		public uint ResultCount { get; private set; }

		public uint PageCount { get; private set; }

		public uint CurrentPage { get; private set; }

		public TimeSpan QueryTimeElapsed { get; private set; }

		public bool HasActiveSearch
		{
			// PageCount changes only when a reply parses, so a search with no hits turns this
			// false.
			get { return this.query != null && this.PageCount > 0; }
		}

		public string ServiceUrl
		{
			get { return string.IsNullOrEmpty(this.serviceUrl) ? DataResources.SEARCH_SERVICE_URL : this.serviceUrl; }
			set { this.serviceUrl = value; }
		}

		public int PageSize
		{
			get { return this.pageSize; }
			// Raises PropertyChanged only on a real change. A zero here makes OnResponse divide by
			// zero when it counts pages.
			set
			{
				if (this.pageSize != value)
				{
					this.pageSize = value;
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs("PageSize"));
					}
				}
			}
		}

		public void BeginSearch(string query)
		{
			this.query = query;
			// The match is exact and case-sensitive, so "Silverlight" and "silverlight" make two
			// entries, and repeating either adds none.
			if (!this.History.Any(item => item.Query == query))
			{
				this.History.Add(new SearchHistoryItem { Query = query });
			}
			this.Request(1);
		}

		public void PageTo(uint page)
		{
			// PageBack from page 1 asks for 0, and PageNext from the last page asks for PageCount
			// + 1. This check turns both away without a request.
			if (this.HasActiveSearch && page >= 1 && page <= this.PageCount)
			{
				this.Request(page);
			}
		}

		public void PageFirst()
		{
			this.PageTo(1);
		}

		public void PageBack()
		{
			this.PageTo(this.CurrentPage - 1);
		}

		public void PageNext()
		{
			this.PageTo(this.CurrentPage + 1);
		}

		private void Request(uint page)
		{
			string source = sources[(int)this.MediaType];
			int size = this.PageSize;
			string address = string.Format(CultureInfo.InvariantCulture,
				"{0}?AppId={1}&Query={2}&Sources={3}&Version=2.2&{3}.Count={4}&{3}.Offset={5}",
				this.ServiceUrl, Uri.EscapeDataString(DataResources.SEARCH_APP_ID), Uri.EscapeDataString(this.query), source, size, (page - 1) * size);

			DateTime started = DateTime.Now;
			WebClient client = new WebClient();
			// page and size are captured per request, so changing PageSize before the reply
			// arrives doesn't skew that reply's page count.
			client.DownloadStringCompleted += delegate(object sender, DownloadStringCompletedEventArgs e)
			{
				this.OnResponse(e, page, size, DateTime.Now - started);
			};

			if (this.SearchStarted != null)
			{
				this.SearchStarted(this, EventArgs.Empty);
			}
			client.DownloadStringAsync(new Uri(address, UriKind.Absolute));
		}

		private void OnResponse(DownloadStringCompletedEventArgs e, uint page, int size, TimeSpan elapsed)
		{
			uint total;
			List<SearchResult> results;
			try
			{
				if (e.Error != null)
				{
					throw e.Error;
				}

				XDocument response = XDocument.Parse(e.Result);
				// For a missing element Find returns null, and the uint cast of null throws, so a
				// reply without Total or Offset raises Error.
				total = (uint)Find(response, "Total");
				uint offset = (uint)Find(response, "Offset");
				results = Find(response, "Results").Elements().Select((result, index) => new SearchResult
				{
					Title = (string)Find(result, "Title"),
					Description = (string)Find(result, "Description"),
					Url = (string)Find(result, "Url"),
					Date = (DateTime?)Find(result, "DateTime") ?? DateTime.MinValue,
					// The service ranks without scores: the first of the whole list is 1, the last 1/total.
					Relevancy = (double)(total - offset - index) / total
				}).ToList();
			}
			catch (Exception error)
			{
				if (this.Error != null)
				{
					this.Error(this, new ErrorEventArgs(error));
				}
				return;
			}

			this.Results.Clear();
			foreach (SearchResult result in results)
			{
				this.Results.Add(result);
			}
			this.ResultCount = total;
			// Rounds up: a total of 5 at size 2 gives (5 + 1) / 2 = 3 pages, and a total of 0
			// gives 0.
			this.PageCount = (uint)((total + size - 1) / size);
			this.CurrentPage = page;
			this.QueryTimeElapsed = elapsed;

			if (this.SearchCompleted != null)
			{
				this.SearchCompleted(this, new SearchResponseEventArgs());
			}
		}

		// The service's elements are read by local name, whatever namespace they are in.
		private static XElement Find(XContainer container, string name)
		{
			return container.Descendants().FirstOrDefault(element => element.Name.LocalName == name);
		}
	}
}
