using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Threading;

namespace Microsoft.Bing.Application
{
	public partial class App : System.Windows.Application
	{
		public App()
		{
			this.Startup += this.Application_Startup;
			this.Exit += this.Application_Exit;
			this.UnhandledException += this.Application_UnhandledException;

			this.InitializeComponent();
		}

		/// <summary>
		/// The service address is taken from the init parameters before Page is created, so
		/// anything Page does at construction already sees it.
		/// </summary>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			if (e.InitParams.ContainsKey("SearchServiceUrl"))
			{
				SearchEnvironment.Default.ServiceUrl = e.InitParams["SearchServiceUrl"];
			}
			this.RootVisual = new Page();
		}

		private void Application_Exit(object sender, EventArgs e)
		{
		}

		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
		{
			// If the app is running outside of the debugger then report the exception using
			// the browser's exception mechanism. On IE this will display it a yellow alert 
			// icon in the status bar and Firefox will display a script error.
			if (!Debugger.IsAttached)
			{
				// NOTE: This will allow the application to continue running after an exception has been thrown
				// but not handled. 
				e.Handled = true;
				// Reporting is queued on the dispatcher rather than done inside the handler, and
				// e.Handled is already set by then.
				Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
			}
		}

		private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
		{
			try
			{
				string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
				// The text is placed inside a double-quoted script string. Backslashes are doubled
				// first so the later escapes are not doubled again. "\r\n" is replaced before lone
				// "\r" and "\n", so each line break becomes exactly one \n.
				errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\r", @"\n").Replace("\n", @"\n");

				// Any failure while reporting is swallowed, so reporting an error never raises a
				// second one.
				System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
			}
			catch (Exception)
			{
			}
		}
	}
}
