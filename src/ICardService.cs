/*
 * Serves cards, with most lookups and writes split into a standard method and a Rush counterpart
 * (GetSingleCard and GetSingleRushCard, AddNewCard and AddNewRushCard, and so on). Callers
 * therefore choose the card pool by method, not by parameter. Cards can be fetched by name, id,
 * deck, box, archetype, or by lists of ids or names, and detail pages come back as
 * CardDetailModel.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface ICardService
{
    Task<Card?> GetSingleCard(string name);
    Task<Card?> GetSingleRushCard(string name);
    Task<Card?> GetSingleCardByCardId(int CardId);
    Task<Card?> GetSingleRushCardByCardId(int CardId);
    Task<string?> CreateToken();
    Task<List<Card>?> GetSearchCard(string name);
    Task<List<Card>?> GetSearchRushCard(string name);
    Task<List<Card>?> GetArchetypeCard(string archetype);
    Task<List<Card>?> GetListCardByDeckId(int Id);
    Task<List<Card>?> GetCheckCard(string name);
    Task<List<Card>?> GetCardByBoxId(int Id);
    /// <summary>
    /// NumberOfCard is a count; the interface sets no range for it.
    /// </summary>
    Task<List<Card>?> GetNumberOfCard(int NumberOfCard);
    Task<List<Card>?> GetNumberOfRushCard(int NumberOfCard);
    Task<List<Card>?> GetCardByCardIdList(List<int> CardIdList);
    Task<List<Card>?> GetRushCardByCardIdList(List<int> CardIdList);
    Task<List<Card>?> GetCardByCardNameList(List<string> CardNameList);
    Task<List<Card>?> GetRushCardByCardNameList(List<string> CardNameList);
    Task<CardDetailModel?> GetCardDetailsPage(string name);
    Task<CardDetailModel?> GetRushCardDetailsPage(string name);
    Task UpdateRushCardViewCountByOne(string name);
    Task<List<Card>?> GetBanList(string name);
    Task<List<Card>?> GetBanListDuelLinks();
    Task<List<Card>?> GetBanListMasterDuel();
    Task ReplaceSingleWord(ReplaceWordModel replaceWord);
    Task ReplaceWordUsingEnglish(DoubleReplaceWordModel replaceWord);
    /// <summary>
    /// The only synchronous member here; it returns its nullable list directly, without a Task.
    /// </summary>
    List<BanListInfo>? GetDuelLinksBanList();
    Task<ManageCardModel?> GetManageCardModel();
    Task AddNewCard(Card card);
    Task AddNewRushCard(Card card);
    Task AddNewCardSuggestion(CardSuggestion cardCardSuggestion);
    Task UpdateCard(Card card);
    Task UpdateRushCard(Card card);
}
