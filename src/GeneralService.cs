/*
 * Sends card reports, contact-page messages and error reports to the server through the anonymous
 * HTTP client, so none of them needs a signed-in user. Each method sends one request and discards
 * the response.
 */
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class GeneralService : IGeneralService
    {
        private readonly IAnonymousHttpClient _anonymousHttpClient;

        public GeneralService(IAnonymousHttpClient anonymousHttpClient)
        {
            _anonymousHttpClient = anonymousHttpClient;
        }

        public async Task SendCardReport(int cardId)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            await client.GetAsync($"api/Card/SendCardReport/{cardId}");
        }

        public async Task SendRushCardReport(int cardId)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            await client.GetAsync($"api/Card/SendRushCardReport/{cardId}");
        }

        public async Task SendMessageInContactPage(ContactForm contact)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            await client.PostAsJsonAsync("api/General/SendMessageInContactPage", contact);
        }

        /// <summary>
        /// Error reports reuse the contact-page endpoint and fill the form with a fixed subject,
        /// sender address and name, so they can be told apart from real contact messages. Only the
        /// message text changes from call to call.
        /// </summary>
        public async Task SendErrorMessageMessage(string message)
        {
            ContactForm contact = new();

            contact.Subject = "Error!!!!";
            contact.Email = "prodreport@mailinator.com";
            contact.FirstName = "PROD";
            contact.LastName = "Error";
            contact.Message = message;


            var client = _anonymousHttpClient.CreateAnonymousClient();
            await client.PostAsJsonAsync("api/General/SendMessageInContactPage", contact);
        }
    }
}
