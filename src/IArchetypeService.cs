/*
 * Reads and maintains DeckArchetype records, found by gameplay id, gameplay slug, name or a pair
 * of these, plus a breakdown page model per archetype id. Every lookup returns a nullable list or
 * entity, so callers must handle null. The add, edit and delete members each take a whole
 * DeckArchetype and return only a Task.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IArchetypeService
{
    Task<List<DeckArchetype>?> GetArchetypeByGameplayId(int id);
    Task<List<DeckArchetype>?> GetAllArchetypeByGameplayId(int id);
    Task<List<DeckArchetype>?> GetAllArchetypeByGameplaySlug(string slug);
    Task<DeckArchetype?> GetNoArchetypeByGameplaySlug(string slug);
    Task<List<DeckArchetype>?> GetAllArchetypeNotSpecial(bool IsInclude);
    Task<List<DeckArchetype>?> GetAllArchetype(bool IsInclude);
    Task<DeckArchetype?> GetArchetypeByName(string name);
    Task<DeckArchetype?> GetArchetypeByGameplayIdAndName(int id, string name);
    Task<DeckArchetype?> GetArchetypeByGameplayAndName(string game, string name);
    Task<BreakDownPageModel?> GetBreakDownPageByArchetypeId(int archetypeId);
    Task AddDeckArchetype(DeckArchetype DeckArchetype);
    Task EditDeckArchetype(DeckArchetype DeckArchetype);
    Task DeleteDeckArchetype(DeckArchetype DeckArchetype);
}
