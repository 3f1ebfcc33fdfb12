/*
 * Client-side access to combo data that picks its transport by render phase. While prerendering,
 * each read calls a hidden api/Combo HTTP route through the anonymous client. Otherwise it calls
 * the matching gRPC method and converts the reply into the shared Combo model with ConvertToV1, so
 * callers get the same type either way. Saving always goes through an authenticated HTTP POST.
 * Nothing is cached between calls.
 */
using System.Net.Http.Json;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;
using ZENRETIA2.Shared.Extension;

namespace InterfaceService.Services
{
    public class ComboService : IComboService
    {
        private IAnonymousHttpClient _anonymousHttpClient;

        private IAuthenticatedHttpClient _authenticatedHttpClient;

        private IPrerenderService _prerenderService;
		/// <summary>
		/// Generated gRPC client used for every read outside prerendering.
		/// </summary>
		private ZENRETIA2.Shared.gRPCService.ComboService.ComboServiceClient _comboServiceClient;

		public ComboService(IAnonymousHttpClient anonymousHttpClient, IAuthenticatedHttpClient authenticatedHttpClient, IPrerenderService prerenderService, ZENRETIA2.Shared.gRPCService.ComboService.ComboServiceClient comboServiceClient)
        {
            this._anonymousHttpClient = anonymousHttpClient;
            this._authenticatedHttpClient = authenticatedHttpClient;
            this._prerenderService = prerenderService;
			_comboServiceClient = comboServiceClient;
		}

        public async Task<List<Combo>> GetComboByArchetypeGameplay(string archetype, string gameplay)
        {
            var returnValue = new List<Combo>();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Combo>>($"api/Combo/hidden/GetComboByArchetypeGameplay/{archetype}/{gameplay}");

            }
            else
            {
                // Archetype and gameplay fill the request's Archetype and Slug fields. The
                // repeated Combos field is copied into a list before conversion to the shared
                // model.
                returnValue = (await _comboServiceClient.GetComboByArchetypeGameplayAsync(new ByArchetypeGameplay() { Archetype = archetype, Slug = gameplay })).Combos.ToList().ConvertToV1();
            }
            return returnValue;
        }

        public async Task<Combo> GetBreakDownComboByArchetypeGameplay(string archetype, string gameplay)
        {
            var returnValue = new Combo();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<Combo>($"api/Combo/hidden/GetBreakDownComboByArchetypeGameplayAsync/{archetype}/{gameplay}");

            }
            else
            {
                // The gRPC reply here is a single combo message, converted directly with no list
                // step.
                returnValue = (await _comboServiceClient.GetBreakDownComboByArchetypeGameplayAsync(new ByArchetypeGameplay() { Archetype = archetype, Slug = gameplay })).ConvertToV1();
            }
            return returnValue;

        }

        public async Task<List<Combo>> GetComboByDeckId(int deckId)
        {
            var returnValue = new List<Combo>();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Combo>>($"api/Combo/hidden/GetComboByDeckId/{deckId}");

            }
            else
            {
                returnValue = (await _comboServiceClient.GetComboByDeckIdAsync(new RequestComboDeck() { DeckId = deckId })).Combos.ToList().ConvertToV1();
            }
            return returnValue;
            
        }

        public async Task<Combo> GetComboById(int id)
        {
            var returnValue = new Combo();
			// Only this read catches exceptions. Any HTTP or gRPC failure leaves returnValue as
			// the empty Combo created above, so callers get a default object instead of an
			// exception.
			try
			{
                if (_prerenderService.IsPrerendering())
                {
                    returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<Combo>($"api/Combo/hidden/GetComboById/{id}");

                }
                else
                {
                    var response = await _comboServiceClient.GetComboByIdAsync(new RequestComboId() { ComboId = id });

                    returnValue = response.ConvertToV1();
                }

            }
            catch(Exception ex)
			{
				string errormessage = ex.Message;
			}
			return returnValue;
        }
        public async Task<Combo> SaveCombo(Combo combo)
        {
            var returnValue = new Combo();
            // The authenticated client is created inline for one POST. No base-address fallback is
            // applied here, so that client must already carry one.
            var response = await (await _authenticatedHttpClient.CreateClient()).PostAsJsonAsync($"api/Combo", combo);

            // A non-success status throws HttpRequestException before the body is read. On
            // success, the body is deserialized as the saved combo.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<Combo>();
        }

        public async Task<List<Combo>> GetComboByUserId(string id)
        {
            var returnValue = new List<Combo>();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Combo>>($"api/Combo/hidden/GetComboByUserId/{id}");

            }
            else
            {
                // The user id is a string passed as UserId. On the HTTP path it is placed in the
                // route without escaping.
                returnValue = (await _comboServiceClient.GetComboByUserIdAsync(new RequestComboUser() { UserId = id })).Combos.ToList().ConvertToV1();
            }
            return returnValue;
            
        }
    }
}
