/*
 * Describes a failed HTTP call either as a server reply with a status code and reason, or as a
 * client-side exception message. The flag set by the chosen constructor tells callers which fields
 * hold values.
 */
using System.Net;

namespace QuaviNix.Model
{
	public class ErrorInfo
	{
		public bool IsServerError { get; }

		public HttpStatusCode StatusCode { get; }
		public string ReasonPhrase { get; }

		public bool IsHttpClientException { get; }
		public string HttpClientExceptionMessage { get; }

		public ErrorInfo(HttpStatusCode statusCode,
			string reasonPhrase)
		{
			IsServerError = true;
			StatusCode = statusCode;
			ReasonPhrase = reasonPhrase;
		}

		public ErrorInfo(string httpClientExceptionMessage)
		{
			IsHttpClientException = true;
			HttpClientExceptionMessage = httpClientExceptionMessage;
		}
	}
}
