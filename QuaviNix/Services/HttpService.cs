using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using QuaviNix.Model;

namespace QuaviNix.Services
{
	/// <summary>
	/// Holds one shared HttpClient for all requests so connections are reused instead of creating a
	/// client per call.
	/// </summary>
	class HttpService
	{
		private static HttpClient client;

		static HttpService()
		{
			client = new HttpClient();
		}

		/// <summary>
		/// Get the specified petition.
		/// </summary>
		/// <returns>The string .</returns>
		/// <param name="petition">Petition to get</param>
		public static async Task<string> GetAsync(string petition)
		{
			return await MakeCallAsync(petition);
		}

		public static async Task<string> PostAsync(string URI, HttpContent content, string auth = null) 
		{
			return await MakeCallAsync(null, URI,  content, auth);
		}

		/// <summary>
		/// Exactly one of getPetition or postURI is expected; a non-null getPetition selects GET
		/// and ignores the POST arguments.
		/// </summary>
		private static async Task<string> MakeCallAsync(string getPetition=null, string postURI=null, HttpContent postContent=null, string auth=null)
		{
			string serverResponse = null;
			try
			{
				HttpResponseMessage response;
				if (getPetition != null) {
					response = await client.GetAsync(getPetition);
				}
				else {
					// The authorization goes on this request alone, never on the shared client.
					var request = new HttpRequestMessage(HttpMethod.Post, postURI) { Content = postContent };
					if (auth != null) {
						request.Headers.Authorization = new AuthenticationHeaderValue(auth);
					}
					response = await client.SendAsync(request);
				}
				
				// Any non-2xx status becomes an HTTPServiceException that carries the status code
				// and reason phrase.
				if (response.IsSuccessStatusCode)
				{
					serverResponse = await response.Content.ReadAsStringAsync();
				}
				else
				{
					//Handle the Web API communication errors here
					throw new HTTPServiceException(new ErrorInfo(response.StatusCode, response.ReasonPhrase));
				}
			}
			catch (HttpRequestException e)
			{
				//Handle internet connectivity errors here
				throw new HTTPServiceException(new ErrorInfo(e.Message));
			}
			return serverResponse;
		}
	}
}
