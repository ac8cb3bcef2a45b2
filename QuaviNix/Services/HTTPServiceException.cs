using System;
using QuaviNix.Model;

namespace QuaviNix.Services
{
    /// <summary>
    /// Wraps both non-success HTTP replies and connection failures, so callers catch one exception
    /// type and inspect ErrorInfo.
    /// </summary>
    public class HTTPServiceException : Exception
    {
		/// <summary>
		/// Gets the error info.
		/// </summary>
		/// <value>Contains information about the cause of the exception</value>
        public ErrorInfo ErrorInfo { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QuaviNix.Services.HTTPServiceException"/> class.
		/// </summary>
		/// <param name="error">Contains information about the error</param>
		public HTTPServiceException(ErrorInfo error)
		{
			ErrorInfo = error;
		}
    }
}
