/*
 * Fetches combos by id, user, deck or archetype-gameplay pair. SaveCombo returns a nullable Combo,
 * not a bare Task.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IComboService
{
    Task<Combo?> GetComboById(int id);
    Task<List<Combo>?> GetComboByUserId(string id);
    Task<List<Combo>?> GetComboByDeckId(int deckId);
    Task<Combo?> GetBreakDownComboByArchetypeGameplay(string archetype, string gameplay);
    Task<List<Combo>?> GetComboByArchetypeGameplay(string archetype, string gameplay);
    Task<Combo?> SaveCombo(Combo combo);
}
