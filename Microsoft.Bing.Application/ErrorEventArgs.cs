/*
 * Carries the exception of a failed search request to SearchEnvironment's Error handlers.
 */
using System;

namespace Microsoft.Bing.Application
{
	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(Exception error)
		{
			this.Error = error;
		}

		public Exception Error { get; private set; }
	}
}
