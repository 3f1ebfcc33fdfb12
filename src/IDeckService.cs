/*
 * Works with decks: listing them, fetching by id, user, card name, skill, character, archetype,
 * guide or tournament, and giving tournament statistics. The add methods return an int, while edit
 * and delete return only a Task. Decks can also be kept per gameplay through SetLocalDeck and
 * GetLocalDeck, and exported as byte arrays in YDK or EDO form.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IDeckService
{
    Task<List<Deck>?> GetAllDeck(bool IsInclude);
    Task<Deck?> GetDeckById(int id);
    Task<Deck?> GetExampleBreakDownDeck(string archetype, string gameplay);
    Task<List<Deck>?> GetDeckByUserIdV2(string userId);
    Task<AccountDeckModel?> GetReUseTournamentDeckByUserIdAndGameplay(string userId, string gameplay);
    Task<int> AddDeck(Deck Deck);
    Task<int> AddDeckBuilder(Deck Deck);
    Task<int> AddDeckTournamentTool(TournamentDeck tournamentDeck);
    Task EditDeckTournamentTool(TournamentDeck tournamentDeck);
    Task EditDeck(Deck Deck);
    Task DeleteDeck(Deck Deck);
    Task<List<Deck>?> GetDeckByCardName(string CardName, string gameplay);
    Task<List<Deck>?> GetDeckBySkill(string Skill, string gameplay);
    Task<List<Deck>?> GetDeckByCharacter(string Character, string gameplay);
    Task<List<Deck>?> GetDeckByArchetype(string Archetype, string gameplay);
    /// <summary>
    /// Takes the user id as a Guid, whereas GetDeckByUserIdV2 takes it as a string.
    /// </summary>
    Task<List<Deck>?> GetDeckUserProfile(Guid userId);
    Task<List<Deck>?> GetDeckByGuide(int GuideId, string gameplay);
    Task<List<Deck>?> GetStatisticDeckByTournament(int TournamentId);
    Task<List<Deck>?> GetDeckByTournamentId(int TournamentId);
    Task<List<DeckTournamentsStatistics>?> GetTopDeckStatisticResultByTournamentId(int TournamentId);
    Task SetLocalDeck(string gameplay, List<Deck> decks);
    Task<List<Deck>?> GetLocalDeck(string gameplay);
    Task<byte[]> DownloadYDKDeck(int deckId);
    Task<byte[]> DownloadEDODeck(int deckId);
}
