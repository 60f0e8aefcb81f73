// Stand-in for the Bing search service (API 2.0, XML interface), which can't be had here.
// It answers the client's search requests on 127.0.0.1 by searching documents.txt beside this file,
// and serves the clientaccesspolicy.xml that a Silverlight client fetches before it calls another host.
// Start: dotnet run --project stubs/SearchService -- <port>
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace SearchService
{
	public static class SearchServer
	{
		const string AccessPolicy =
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
			"<access-policy><cross-domain-access><policy>" +
			"<allow-from http-request-headers=\"*\"><domain uri=\"*\" /></allow-from>" +
			"<grant-to><resource path=\"/\" include-subpaths=\"true\" /></grant-to>" +
			"</policy></cross-domain-access></access-policy>";

		record Document(string Source, DateTime Date, string Url, string Title, string Description, string[] Words);

		static readonly Document[] Documents = LoadDocuments();

		static void Main(string[] args)
		{
			int port = int.Parse(args[0], CultureInfo.InvariantCulture);
			Start(port);
			Console.WriteLine("Search service stand-in listening on http://127.0.0.1:{0}/", port);
			Thread.Sleep(Timeout.Infinite);
		}

		public static HttpListener Start(int port)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Serve(listener);
			return listener;
		}

		static async void Serve(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}

				string body = context.Request.Url.AbsolutePath == "/clientaccesspolicy.xml"
					? AccessPolicy
					: Search(context.Request.QueryString).ToString();
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		/// <summary>
		/// This stub ignores AppId and Version and searches only its own documents file, whereas
		/// the Bing service rejected a request without a valid AppId.
		/// </summary>
		static XDocument Search(NameValueCollection request)
		{
			string source = request["Sources"] ?? "Web";
			string[] words = Words(request["Query"] ?? string.Empty);
			int count = int.TryParse(request[source + ".Count"], out int requestedCount) ? requestedCount : 10;
			int offset = int.TryParse(request[source + ".Offset"], out int requestedOffset) ? requestedOffset : 0;

			var matches = Documents
				.Where(document => document.Source == source)
				.Select(document => new { Document = document, Score = Score(document, words) })
				.Where(match => match.Score > 0)
				.OrderByDescending(match => match.Score)
				.ThenByDescending(match => match.Document.Date)
				.ToList();

			return new XDocument(
				new XElement("SearchResponse",
					new XAttribute("Version", "2.2"),
					new XElement("Query", new XElement("SearchTerms", request["Query"])),
					new XElement(source,
						new XElement("Total", matches.Count),
						new XElement("Offset", offset),
						new XElement("Results",
							matches.Skip(offset).Take(count).Select(match =>
								new XElement(source + "Result",
									new XElement("Title", match.Document.Title),
									new XElement("Description", match.Document.Description),
									new XElement("Url", match.Document.Url),
									new XElement("DateTime", match.Document.Date)))))));
		}

		// How often the query's words occur in the title and description; 0 unless every word occurs.
		static int Score(Document document, string[] words)
		{
			int score = 0;
			foreach (string word in words)
			{
				int occurrences = document.Words.Count(w => w == word);
				if (occurrences == 0)
				{
					return 0;
				}
				score += occurrences;
			}
			return score;
		}

		static string[] Words(string text)
		{
			return Regex.Split(text.ToLowerInvariant(), @"\W+").Where(word => word.Length > 0).ToArray();
		}

		// documents.txt: one document a line, tab-separated: source, date, url, title, description.
		static Document[] LoadDocuments()
		{
			using (Stream stream = typeof(SearchServer).Assembly.GetManifestResourceStream("documents.txt"))
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd()
					.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
					.Select(line => line.Split('\t'))
					.Select(f => new Document(f[0], DateTime.Parse(f[1], CultureInfo.InvariantCulture), f[2], f[3], f[4], Words(f[3] + " " + f[4])))
					.ToArray();
			}
		}
	}
}
