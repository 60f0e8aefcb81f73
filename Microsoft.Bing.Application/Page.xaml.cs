/*
 * Builds the main search page and ties its toolbars, query box, pager, history list and four
 * result views to the shared SearchEnvironment.Default object. A search starts from the Enter key,
 * a history link, or a change of media type, always through BeginSearch or PageTo on that shared
 * object. Its SearchStarted, SearchCompleted and Error events then drive the progress indicator,
 * the result and page labels and the numbered pager buttons. Every view and the history list read
 * collections owned by SearchEnvironment.Default, so the page keeps no result state of its own
 * beyond the five page buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Microsoft.Bing.Application
{
	public partial class Page : UserControl
	{
		/// <summary>
		/// The five numbered pager buttons in display order; SetPagingState treats each list index
		/// as an offset from the current page.
		/// </summary>
		List<ToolbarButton> pageButtons = new List<ToolbarButton>();

		public Page()
		{
			// The toolkit theme is loaded before InitializeComponent creates the named XAML
			// elements used below.
			System.Windows.Theme.Current.LoadTheme(new Uri("System.Windows.Controls.Views.Toolkit;component/Themes/generic.xaml", UriKind.Relative));
			this.InitializeComponent();

			this.SearchWeb.LoadResource(typeof(ResourceControl), "System.Windows.Resources.SearchWeb24.xaml");
			this.SearchImages.LoadResource(typeof(ResourceControl), "System.Windows.Resources.SearchImages24.xaml");
			this.SearchVideo.LoadResource(typeof(ResourceControl), "System.Windows.Resources.SearchVideo24.xaml");
			this.SearchNews.LoadResource(typeof(ResourceControl), "System.Windows.Resources.SearchNews24.xaml");

			this.ViewStack.LoadResource(typeof(ResourceControl), "System.Windows.Resources.ViewList.xaml");
			this.ViewTile.LoadResource(typeof(ResourceControl), "System.Windows.Resources.ViewTile.xaml");
			this.ViewCloud.LoadResource(typeof(ResourceControl), "System.Windows.Resources.ViewCloud.xaml");
			this.ViewBand.LoadResource(typeof(ResourceControl), "System.Windows.Resources.ViewBand.xaml");

			this.PageFirst.LoadResource(typeof(ResourceControl), "System.Windows.Resources.PageFirst.xaml");
			this.PageBack.LoadResource(typeof(ResourceControl), "System.Windows.Resources.PageBack.xaml");
			this.PageNext.LoadResource(typeof(ResourceControl), "System.Windows.Resources.PageNext.xaml");

			this.ViewToolbar.ButtonClicked += OnViewButtonClicked;
			// Web search and the stack view start pressed, which matches SelectedIndex 0 set on
			// ViewHost further down.
			this.ViewToolbar.SetButtonState(this.SearchWeb, true);
			this.ViewToolbar.SetButtonState(this.ViewStack, true);

			this.QueryText.KeyDown += OnQueryKeyDown;

			this.SearchButton.SetValue(ToolTipService.ToolTipProperty, DataResources.SEARCH);
			
			SearchEnvironment.Default.SearchStarted += OnSearchStarted;
			SearchEnvironment.Default.SearchCompleted += OnSearchCompleted;
			SearchEnvironment.Default.Error += OnSearchError;

			Binding binding;
			binding = new Binding("PageSize");
			binding.Mode = BindingMode.TwoWay;
			binding.Source = SearchEnvironment.Default;
			this.PageSize.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty, binding);
			// Because the binding is TwoWay, setting the slider to 20 also writes 20 into
			// SearchEnvironment.Default.PageSize.
			this.PageSize.Value = 20;

			binding = new Binding("PageSize");
			binding.Mode = BindingMode.OneWay;
			binding.Source = SearchEnvironment.Default;
			this.PageSizeValueLabel.SetBinding(TextBlock.TextProperty, binding);

			this.HistoryList.ItemsSource = SearchEnvironment.Default.History;
			this.ClearHistoryButton.Click += this.OnClearHistory;
			
			this.ViewHost.SelectedIndex = 0;
			this.ViewCaption.Text = global::System.Windows.SystemResources.SEARCH_RESULTS;
			this.NoResultsLabel.Text = global::System.Windows.SystemResources.NO_RESULTS;

			this.SearchWeb.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.SEARCH_WEB);
			this.SearchImages.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.SEARCH_IMAGES);
			this.SearchVideo.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.SEARCH_VIDEO);
			this.SearchNews.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.SEARCH_NEWS);

			this.ViewStack.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.VIEW_STACK);
			this.ViewTile.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.VIEW_TILE);
			this.ViewCloud.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.VIEW_CLOUD);
			this.ViewBand.SetValue(ToolTipService.ToolTipProperty, global::System.Windows.SystemResources.VIEW_BAND);
			
			this.pageButtons.Add(this.Page1);
			this.pageButtons.Add(this.Page2);
			this.pageButtons.Add(this.Page3);
			this.pageButtons.Add(this.Page4);
			this.pageButtons.Add(this.Page5);
			this.Pager.ButtonClicked += this.OnPagerButtonClicked;

			this.StackView.ItemSelected += this.OnSearchItemSelected;
			this.TileView.ItemSelected += this.OnSearchItemSelected;
			this.CloudView.ItemSelected += this.OnSearchItemSelected;
			this.BandView.ItemSelected += this.OnSearchItemSelected;

			// All four views share the same Results collection, so switching views only changes
			// which view is shown, with no new request.
			this.StackView.ItemsSource = SearchEnvironment.Default.Results;
			this.TileView.ItemsSource = SearchEnvironment.Default.Results;
			this.CloudView.ItemsSource = SearchEnvironment.Default.Results;
			this.BandView.ItemsSource = SearchEnvironment.Default.Results;

			this.LiveLogo.MouseLeftButtonDown += this.OnClickLogo;
		}

		void OnClearHistory(object sender, RoutedEventArgs e)
		{
			// History may be null, in which case there is nothing to clear.
			if (SearchEnvironment.Default.History != null)
				SearchEnvironment.Default.History.Clear();
		}

		void OnClickLogo(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			LinkLabel.OpenUrl(new Uri(DataResources.SEARCH_ROOT_URL, UriKind.Absolute), string.Empty);
		}

		protected virtual void OnSearchItemSelected(object sender, ItemControlEventArgs e)
		{
		}

		/// <summary>
		/// Named buttons are matched by the text of their Value; any other button is treated as a
		/// numbered page whose Value SetPagingState stored as a long.
		/// </summary>
		void OnPagerButtonClicked(object sender, ToolbarButtonEventArgs e)
		{
			if (e.Button != null)
			{
				if (e.Button.Value != null && string.Compare(e.Button.Value.ToString(), "First") == 0)
				{
					SearchEnvironment.Default.PageFirst();
				}
				else if (e.Button.Value != null && string.Compare(e.Button.Value.ToString(), "Back") == 0)
				{
					SearchEnvironment.Default.PageBack();
				}
				else if (e.Button.Value != null && string.Compare(e.Button.Value.ToString(), "Next") == 0)
				{
					SearchEnvironment.Default.PageNext();
				}
				else
				{
					// The is long test matches because SetPagingState assigns a long, so the boxed
					// value is a long; a Value of any other type is ignored.
					if (e.Button.Value is long)
					{
						long page = (long)e.Button.Value;
						SearchEnvironment.Default.PageTo((uint)page);
					}
				}
			}
		}

		void OnSearchStarted(object sender, EventArgs e)
		{
			this.ViewHost.ShowProgress(true);
		}

		void OnQueryKeyDown(object sender, KeyEventArgs e)
		{
			// Only Enter with non-empty text starts a search; other keys and an empty box do
			// nothing.
			if (e.Key == Key.Enter && !string.IsNullOrEmpty(this.QueryText.Text))
			{
				SearchEnvironment.Default.BeginSearch(this.QueryText.Text);
			}
		}

		protected virtual void OnExecuteSearch(object sender, RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(this.QueryText.Text))
			{
				SearchEnvironment.Default.BeginSearch(this.QueryText.Text);
			}
		}

		/// <summary>
		/// Paging labels are refreshed and the progress indicator hidden before the blocking
		/// message box, so the page is not left showing progress.
		/// </summary>
		protected virtual void OnSearchError(object sender, ErrorEventArgs e)
		{
			SetPagingState();
			this.ViewHost.ShowProgress(false);
			MessageBox.Show(e.Error.Message, "Search Error", MessageBoxButton.OK);
		}

		protected virtual void OnSearchCompleted(object sender, SearchResponseEventArgs e)
		{
			SetPagingState();
			this.ViewHost.ShowProgress(false);
		}

		/// <summary>
		/// Refreshes the count labels and pager from SearchEnvironment.Default after a search ends,
		/// whether it succeeded or failed.
		/// </summary>
		protected virtual void SetPagingState()
		{
			this.ResultCountLabel.Text = string.Format(global::System.Windows.SystemResources.FMT_SEARCH_RESULT_COUNT, SearchEnvironment.Default.ResultCount, SearchEnvironment.Default.QueryTimeElapsed.Seconds, SearchEnvironment.Default.QueryTimeElapsed.Milliseconds);
			this.PageCountLabel.Text = string.Format(global::System.Windows.SystemResources.FMT_SEARCH_PAGE_COUNT, SearchEnvironment.Default.CurrentPage, SearchEnvironment.Default.PageCount);
			// The result label, page label and pager share one visibility: shown only when
			// ResultCount is above zero, while NoResultsLabel shows only at exactly zero.
			this.ResultCountLabel.Visibility = this.PageCountLabel.Visibility = this.Pager.Visibility = SearchEnvironment.Default.ResultCount > 0 ? Visibility.Visible : Visibility.Collapsed;
			this.NoResultsLabel.Visibility = SearchEnvironment.Default.ResultCount == 0 ? Visibility.Visible : Visibility.Collapsed;
			for (int index = 0; index < this.pageButtons.Count; index++)
			{
				// Buttons cover CurrentPage to CurrentPage+4; with CurrentPage 3 and PageCount 5
				// the buttons read 3, 4, 5, 6, 7, the last two are collapsed, and only button 3 is
				// pressed.
				long pageNumber = index + SearchEnvironment.Default.CurrentPage;
				this.pageButtons[index].Visibility = (pageNumber <= (long)SearchEnvironment.Default.PageCount) ? Visibility.Visible : Visibility.Collapsed;
				this.pageButtons[index].Content = pageNumber.ToString();
				this.pageButtons[index].Value = pageNumber;
				this.pageButtons[index].IsPressed = (long)SearchEnvironment.Default.CurrentPage == pageNumber;
			}
		}

		/// <summary>
		/// The hyperlink's DataContext is the history entry it was generated for; the query is
		/// copied into the box so a later media change in VerifySearch reuses it.
		/// </summary>
		void OnHistoryLinkClick(object sender, RoutedEventArgs e)
		{
			if (sender is System.Windows.Controls.HyperlinkButton)
			{
				System.Windows.Controls.HyperlinkButton button = (System.Windows.Controls.HyperlinkButton)sender;

				if (button.DataContext is SearchHistoryItem)
				{
					this.QueryText.Text = ((SearchHistoryItem)button.DataContext).Query;
					SearchEnvironment.Default.BeginSearch(this.QueryText.Text);
				}
			}
		}

		/// <summary>
		/// Both toolbars raise this event, so the clicked button's group name decides whether it
		/// chose a media type or a view; within a group the first pressed button checked wins.
		/// </summary>
		void OnViewButtonClicked(object sender, ToolbarButtonEventArgs e)
		{
			if (e.Button.GroupName == this.SearchWeb.GroupName)
			{
				if (this.SearchWeb.IsPressed)
				{
					SearchEnvironment.Default.MediaType = SearchMedia.Web;
					this.VerifySearch();
				}
				else if (this.SearchImages.IsPressed)
				{
					SearchEnvironment.Default.MediaType = SearchMedia.Images;
					this.VerifySearch();
				}
				else if (this.SearchVideo.IsPressed)
				{
					SearchEnvironment.Default.MediaType = SearchMedia.Videos;
					this.VerifySearch();
				}
				else if (this.SearchNews.IsPressed)
				{
					SearchEnvironment.Default.MediaType = SearchMedia.News;
					this.VerifySearch();
				}
			}
			else if (e.Button.GroupName == this.ViewStack.GroupName)
			{
				if (this.ViewStack.IsPressed)
				{
					// SelectedIndex 0 to 3 follows the order stack, tile, cloud, band.
					this.ViewHost.SelectedIndex = 0;
				}
				else if (this.ViewTile.IsPressed)
				{
					this.ViewHost.SelectedIndex = 1;
				}
				else if (this.ViewCloud.IsPressed)
				{
					this.ViewHost.SelectedIndex = 2;
				}
				else if (this.ViewBand.IsPressed)
				{
					this.ViewHost.SelectedIndex = 3;
				}
			}
		}

		/// <summary>
		/// After a media change, an active search is rerun at its current page with the new media
		/// type; otherwise a new search starts only if the query box has text.
		/// </summary>
		void VerifySearch()
		{
			if (SearchEnvironment.Default.HasActiveSearch)
			{
				SearchEnvironment.Default.PageTo(SearchEnvironment.Default.CurrentPage);
			}
			else if (!string.IsNullOrEmpty(this.QueryText.Text))
			{
				SearchEnvironment.Default.BeginSearch(this.QueryText.Text);
			}
		}
	}
}
