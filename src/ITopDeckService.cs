/*
 * Async Deck lists for top decks: by archetype id, by archetype and gameplay names, or the New
 * list for one gameplay string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ITopDeckService
    {
        Task<List<Deck>> GetTopDeckDetailsPageByArchetypeId(int id);
        Task<List<Deck>> GetTopDeckDetailsPageByGameplayAndArchetype(string Archetype, string gameplay);
        Task<List<Deck>> GetTopDeckNew(string gameplay);
    }
}
