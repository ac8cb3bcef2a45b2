/*
 * Creates and looks up OpenNode orders through HttpService. CreateTicket converts the amount to
 * satoshis, escapes the description, builds the JSON body by hand and posts it with the auth
 * value. TicketInfo fetches an order by id without auth. Both run CheckOpenNodeError on the raw
 * reply before parsing, so a failed reply surfaces as an HTTPServiceException.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using QuaviNix.Model;
using Localization.Resources;

namespace QuaviNix.Services
{
	public class OpenNodeService : IOpenNodeService
	{
		public async Task<OpenNodeCreateTicketApiResponse> CreateTicket(string auth, double bitcoinAmount,
			string description, string IDPrefix = "")
		{
			// Rounds to the nearest satoshi: 0.000123456 BTC gives 12345.6, which rounds to 12346.
			long satoshis = (long) Math.Round(bitcoinAmount * Math.Pow(10, 8));

			if (string.IsNullOrWhiteSpace(IDPrefix))
			{
				IDPrefix = AppResources.AppName;
			}

			// Backslashes are escaped first so that the backslashes added for quotes and line
			// breaks are not doubled. A null description stays null and is appended as empty text.
			description = description?.Replace("\\", "\\\\");
			description = description?.Replace("\"", "\\\"");
			description = description?.Replace("\r", "\\r");
			description = description?.Replace("\n", "\\n");
			// order_id joins the prefix, a space and the current Unix time in milliseconds, so two
			// orders with the same prefix differ unless they are made in the same millisecond.
			string content = "{\"email\": \"contact@shop.example\",\"name\": \"Customer Name\",\"price\":" + satoshis +
			                 ",\"description\":\"" + description +
			                 "\",\"callback_url\": \"https://www.shop.example\",\"success_url\": \"https://www.shop.example\",\"order_id\": \"" +
			                 IDPrefix + " " + DateTimeOffset.Now.ToUnixTimeMilliseconds() + "\"}";

			StringContent httpContent = new StringContent(content, Encoding.UTF8, "application/json");
			httpContent.Headers.ContentType =
				new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

			string serverReply = await HttpService.PostAsync("https://api.opennode.co/orders", httpContent, auth);

			CheckOpenNodeError(serverReply);

			return OpenNodeCreateTicketApiResponse.FromJson(serverReply);
		}

		public async Task<OpenNodeCreateTicketApiResponse> TicketInfo(Guid ticketID)
		{
			string serverReply = await HttpService.GetAsync(
				"https://api.opennode.co/checkouts/info/" + ticketID);

			CheckOpenNodeError(serverReply);

			return OpenNodeCreateTicketApiResponse.FromJson(serverReply);
		}

		/// <summary>
		/// Checks if the server reply contains an OpenNode error message. If it does, it cretes the exception message
		/// and throws the HTTPServiceException type exception.
		/// </summary>
		/// <param name="serverReply"></param>
		private void CheckOpenNodeError(string serverReply)
		{
			if (serverReply.Contains("\"success\":false"))
			{
				string reasonPhrase = "";

				if (serverReply.Contains("\"message\":"))
				{
					// Takes a fixed slice of the reply, skipping the first 28 characters and
					// dropping the last 2; the error branch skips 26 and drops 2. If neither key
					// appears, the reason stays empty.
					reasonPhrase = serverReply.Substring(28, serverReply.Length - 30);
				}
				else if (serverReply.Contains("\"error\":"))
				{
					reasonPhrase = serverReply.Substring(26, serverReply.Length - 28);
				}

				throw new HTTPServiceException(new ErrorInfo(System.Net.HttpStatusCode.BadRequest, reasonPhrase));
			}
		}
	}
}
