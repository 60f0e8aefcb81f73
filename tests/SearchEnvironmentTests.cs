/*
 * Drives the shared SearchEnvironment against the search service, which is started in-process on a
 * free loopback port. The tests check ranking, relevancy, paging bounds, media switching, empty
 * results and a failed connection. Run attaches handlers, runs one call, waits up to 20 seconds
 * for SearchCompleted or Error, and detaches the handlers again. SearchEnvironment.Default is one
 * instance for all tests, so each test's constructor resets its URL, media, page size and History,
 * while Results and the last query carry over. The expected titles and counts follow from the
 * documents bundled with the service.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Bing.Application;
using SearchService;
using Xunit;

namespace Bing.Tests
{
	// Starts the stand-in search service on a free loopback port for the tests below.
	public sealed class SearchServiceFixture : IDisposable
	{
		private readonly HttpListener listener;

		public SearchServiceFixture()
		{
			int port = FreePort();
			this.listener = SearchServer.Start(port);
			this.Url = "http://127.0.0.1:" + port + "/xml.aspx";
		}

		public string Url { get; private set; }

		public static int FreePort()
		{
			// Port 0 makes the system pick a free port, which is released at once for the caller
			// to bind. The failure test binds nothing to it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			this.listener.Close();
		}
	}

	// The client's back end, as Page.xaml.cs drives it, against the stand-in search service.
	public class SearchEnvironmentTests : IClassFixture<SearchServiceFixture>
	{
		private readonly SearchEnvironment search = SearchEnvironment.Default;
		private int started;
		private int completed;
		private int failed;
		private Exception error;

		public SearchEnvironmentTests(SearchServiceFixture service)
		{
			this.search.ServiceUrl = service.Url;
			this.search.MediaType = SearchMedia.Web;
			this.search.PageSize = 2;
			this.search.History.Clear();
		}

		// Runs a call that starts a request and waits for its answer.
		private void Run(Action start)
		{
			using (ManualResetEventSlim answered = new ManualResetEventSlim())
			{
				// Handlers live for one call only; left on the shared instance, they would count
				// later answers and Set a disposed event.
				EventHandler onStarted = (sender, e) => this.started++;
				EventHandler<SearchResponseEventArgs> onCompleted = (sender, e) => { this.completed++; answered.Set(); };
				EventHandler<ErrorEventArgs> onError = (sender, e) => { this.failed++; this.error = e.Error; answered.Set(); };
				this.search.SearchStarted += onStarted;
				this.search.SearchCompleted += onCompleted;
				this.search.Error += onError;
				try
				{
					start();
					Assert.True(answered.Wait(TimeSpan.FromSeconds(20)), "no answer");
				}
				finally
				{
					this.search.SearchStarted -= onStarted;
					this.search.SearchCompleted -= onCompleted;
					this.search.Error -= onError;
				}
			}
		}

		private string[] Titles()
		{
			return this.search.Results.Select(result => result.Title).ToArray();
		}

		[Fact]
		public void ASearchFillsTheFirstPageInRankOrderAndTheHistory()
		{
			this.Run(() => this.search.BeginSearch("Silverlight"));

			Assert.Equal(new[] { "Silverlight overview", "Cross domain calls from Silverlight" }, this.Titles());
			// Total 5 at offset 0 gives 5/5 = 1.0 and 4/5 = 0.8.
			Assert.Equal(new[] { 1.0, 0.8 }, this.search.Results.Select(result => result.Relevancy));
			Assert.Equal(new DateTime(2009, 7, 10), this.search.Results[0].Date);
			Assert.Equal(5u, this.search.ResultCount);
			// Five matches at 2 a page round up to 3 pages.
			Assert.Equal(3u, this.search.PageCount);
			Assert.Equal(1u, this.search.CurrentPage);
			Assert.Equal(1, this.started);

			this.Run(() => this.search.BeginSearch("Silverlight"));
			Assert.Equal(new[] { "Silverlight" }, this.search.History.Select(item => item.Query));
		}

		[Fact]
		public void PagingFetchesTheRightSliceAndStaysWithinThePages()
		{
			this.Run(() => this.search.BeginSearch("silverlight"));

			this.Run(() => this.search.PageNext());
			Assert.Equal(2u, this.search.CurrentPage);
			Assert.Equal(new[] { "Silverlight controls and templates", "What is new in Silverlight 3" }, this.Titles());
			// Offset 2 of 5 gives 3/5 = 0.6 and 2/5 = 0.4. Page 3 then holds only the fifth match,
			// at 1/5 = 0.2.
			Assert.Equal(new[] { 0.6, 0.4 }, this.search.Results.Select(result => result.Relevancy));

			this.Run(() => this.search.PageTo(3));
			Assert.Equal(new[] { "Data binding in Silverlight" }, this.Titles());
			Assert.Equal(0.2, this.search.Results[0].Relevancy);

			this.Run(() => this.search.PageBack());
			Assert.Equal(2u, this.search.CurrentPage);

			this.Run(() => this.search.PageFirst());
			Assert.Equal(1u, this.search.CurrentPage);
			Assert.Equal("Silverlight overview", this.search.Results[0].Title);

			// From page 1, PageBack asks for 0 and PageTo(4) exceeds the 3 pages, so none of these
			// sends a request. Run is skipped for them because nothing would answer.
			int requests = this.started;
			this.search.PageBack();
			this.search.PageTo(0);
			this.search.PageTo(4);
			Assert.Equal(requests, this.started);
			Assert.Equal(1u, this.search.CurrentPage);
		}

		[Fact]
		public void ImagesBringOnlyImageResults()
		{
			this.Run(() => this.search.BeginSearch("silverlight"));

			// Page.VerifySearch re-runs the current page when the media changes.
			this.search.MediaType = SearchMedia.Images;
			Assert.True(this.search.HasActiveSearch);
			// MediaType is read only when a request is built, so the switch takes effect through
			// this re-request. Page 1 then holds 2 of the 3 image matches.
			this.Run(() => this.search.PageTo(this.search.CurrentPage));

			Assert.Equal(3u, this.search.ResultCount);
			Assert.Equal(2, this.search.Results.Count);
			Assert.All(this.search.Results, result => Assert.Contains("/images/", result.Url));
		}

		[Fact]
		public void AQueryThatMatchesNothingLeavesNoResultsAndNoPages()
		{
			this.Run(() => this.search.BeginSearch("silverlight"));
			// With no hits, PageCount is (0 + 1) / 2 = 0, so HasActiveSearch turns false although
			// a query is set.
			this.Run(() => this.search.BeginSearch("zebra crossing"));

			Assert.Empty(this.search.Results);
			Assert.Equal(0u, this.search.ResultCount);
			Assert.Equal(0u, this.search.PageCount);
			Assert.False(this.search.HasActiveSearch);
		}

		[Fact]
		public void AServiceThatDoesNotAnswerRaisesError()
		{
			// Nothing listens on a fresh free port, so the download fails and Error fires instead
			// of SearchCompleted. The constructor restores ServiceUrl for the next test.
			this.search.ServiceUrl = "http://127.0.0.1:" + SearchServiceFixture.FreePort() + "/xml.aspx";

			this.Run(() => this.search.BeginSearch("silverlight"));

			Assert.Equal(1, this.failed);
			Assert.Equal(0, this.completed);
			Assert.IsType<WebException>(this.error);
		}
	}
}
