/*
 * Sends create, edit and delete requests for translate guides to the TranslateInstruction API and
 * fetches the full list. All three writes are JSON POSTs through the authenticated client, which
 * gets a base address from the _currentUrl environment variable when it has none. The list read
 * uses the anonymous client.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
	public class TranslateInstruction : ITranslateInstruction
	{
		private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
		private readonly IAnonymousHttpClient _anonymousHttpClient;

		public TranslateInstruction(IAuthenticatedHttpClient httpClient, IAnonymousHttpClient anonymousHttpClient)
		{
			_authenticatedHttpClient = httpClient;
			_anonymousHttpClient = anonymousHttpClient;
		}

		public async Task AddTranslateInstruction(TranslateGuide TranslateGuide)
		{
			var _httpClient = await _authenticatedHttpClient.CreateClient();
			if (_httpClient.BaseAddress is null)
			{
				var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
				_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
			}
			// PostAsJsonAsync serializes the guide as the request body. A non-success status does
			// not throw, so only transport failures surface as exceptions.
			await _httpClient.PostAsJsonAsync("api/TranslateInstruction/AddTranslateInstruction", TranslateGuide);
		}

		public async Task EditTranslateInstruction(TranslateGuide TranslateGuide)
		{
			var _httpClient = await _authenticatedHttpClient.CreateClient();
			if (_httpClient.BaseAddress is null)
			{
				var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
				_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
			}
			await _httpClient.PostAsJsonAsync("api/TranslateInstruction/EditTranslateInstruction", TranslateGuide);
		}

		public async Task DeleteTranslateInstruction(TranslateGuide TranslateGuide)
		{
			var _httpClient = await _authenticatedHttpClient.CreateClient();
			if (_httpClient.BaseAddress is null)
			{
				var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
				_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
			}
			// Deletion is also a POST, and it carries the whole serialized guide rather than just
			// an identifier.
			await _httpClient.PostAsJsonAsync("api/TranslateInstruction/DeleteTranslateInstruction", TranslateGuide);
		}

		public async Task<List<TranslateGuide>> GetAllTranslateInstruction()
		{
			var returnValue = new List<TranslateGuide>();
			// The anonymous client is used as is, with no base-address fallback, so it must
			// already carry one for this relative path to resolve.
			returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<TranslateGuide>>("api/TranslateInstruction/GetAllTranslateInstruction");
			return returnValue;
		}
	}
}
