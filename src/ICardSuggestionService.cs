/*
 * Searches card suggestions by text, with separate standard and Rush methods.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface ICardSuggestionService
{
    Task<List<CardSuggestion>?> SearchCardSuggestion(string search);
    Task<List<CardSuggestion>?> SearchRushCardSuggestion(string search);
}
