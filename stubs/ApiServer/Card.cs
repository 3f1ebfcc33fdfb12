// Stand-in server, card area: api/Card routes for normal and Rush cards (kept apart), card
// suggestions and reports, api/Rulling, api/BanlistHistory and api/General.
using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace ApiServer;

public static class CardArea
{
    private static bool Has(this string text, string part) => text?.Contains(part, StringComparison.OrdinalIgnoreCase) == true;

    public static void MapCard(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Card");
        foreach (var (rush, list) in new[] { ("", (string)null), ("Rush", "Rush") })
        {
            api.MapGet($"GetSingle{rush}Card/{{name}}", (string name) => store.Single<Card>(c => c.Name == name.RevertFixName(), list));
            api.MapGet($"GetSingle{rush}CardByCardId/{{id:int}}", (int id) => store.Single<Card>(c => c.Id == id, list));
            api.MapGet($"GetSearch{rush}Card/{{name}}", (string name) => store.Where<Card>(c => c.Name.Has(name.RevertFixName()), list));
            api.MapGet($"Get{rush}CardDetails/{{name}}", (string name) => store.Find<Card>(c => c.Name == name.RevertFixName(), list) is { } card ? Results.Ok(new CardDetailModel { Card = card }) : Results.NotFound());
            api.MapGet($"GetNumberOf{rush}Card/{{number:int}}", (int number) => store.Of<Card>(list).Take(number).ToList());
            api.MapPost($"Get{rush}CardByCardIdList", (List<int> ids) => store.Where<Card>(c => ids.Contains(c.Id), list));
            api.MapPost($"Get{rush}CardByCardNameList", (List<string> names) => store.Where<Card>(c => names.Contains(c.Name), list));
            api.MapPost($"AddNew{rush}Card", (Card card) => store.Add(card, list));
            api.MapPost($"Update{rush}Card", (Card card) => store.Edit(card, list));
            api.MapGet($"Search{rush}CardSuggestion/{{search}}", (string search) => store.Where<Card>(c => c.Name.Has(search.RevertFixName()), list).Select(c => new CardSuggestion { Id = c.Id, Name = c.Name }).ToList());
            api.MapGet($"Send{rush}CardReport/{{id:int}}", (int id) => store.Keep(id, rush + "CardReport"));
        }
        api.MapGet("GetCheckCard/{name}", (string name) => store.Where<Card>(c => string.Equals(c.Name, name.RevertFixName(), StringComparison.OrdinalIgnoreCase)));
        api.MapGet("GetArchetypeCard/{archetype}", (string archetype) => store.Where<Card>(c => c.Archetype == archetype.RevertFixName()));
        api.MapGet("GetCardByBoxId/{id:int}", (int id) => store.Where<Card>(c => c.BoxId == id));
        api.MapGet("UpdateRushCardViewCount/{name}", (string name) => store.Find<Card>(c => c.Name == name.RevertFixName(), "Rush") is { } card ? Results.Ok(++card.Views) : Results.NotFound());
        api.MapGet("GetBanList/{name}", (string name) => store.Where<Card>(c => c.BanList == name));
        api.MapGet("GetBanListDuelLinks", () => store.Where<Card>(c => !string.IsNullOrEmpty(c.DuelLinksBanList)));
        api.MapGet("GetBanListMasterDuel", () => store.Where<Card>(c => !string.IsNullOrEmpty(c.MasterDuelBanList)));
        api.MapPost("ReplaceSingleWord", (ReplaceWordModel word) => store.Of<Card>().ForEach(c => c.Desc = c.Desc?.Replace(word.OldWord, word.NewWord)));
        api.MapPost("ReplaceWordUsingEnglish", (DoubleReplaceWordModel word) => store.Where<Card>(c => c.EnglishDesc.Has(word.EnglishWord)).ForEach(c => c.Desc = c.Desc?.Replace(word.OldWord, word.NewWord)));
        api.MapGet("CreateToken", () => Guid.NewGuid().ToString("N"));
        api.MapGet("GetManageCardModel", () => new ManageCardModel { Cards = store.Of<Card>() });
        api.MapPost("AddNewCardSuggestion", (CardSuggestion suggestion) => store.Add(suggestion));

        var rulings = app.MapGroup("api/Rulling");
        rulings.MapGet("GetRullings/{cardId:int}", (int cardId) => store.Where<QARulling>(r => r.CardId == cardId));
        rulings.MapGet("GetRullings/{name}", (string name) => store.Where<QARulling>(r => r.CardName == name));
        rulings.MapGet("GetSingleRullings/{id:int}", (int id) => store.Single<QARulling>(r => r.Id == id));
        rulings.MapPost("ReplaceSingleWord", (ReplaceWordModel word) => store.Of<QARulling>().ForEach(r => r.Content = r.Content?.Replace(word.OldWord, word.NewWord)));

        app.MapPost("api/General/SendMessageInContactPage", (ContactForm contact) => store.Keep(contact));
    }

    /// <summary>
    /// Ban-list change logs (stored as BanlistHistoryRequest) and their entries.
    /// </summary>
    public static void MapBanlistHistory(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/BanlistHistory");
        List<BanlistHistory> Entries(Func<BanlistHistoryRequest, bool> log) => store.Where<BanlistHistory>(e => store.Find<BanlistHistoryRequest>(l => l.Id == e.ChangeLogId && log(l)) != null);
        List<BanlistHistory> ByRequest(BanlistHistoryRequest request) => Entries(l => l.Gameplay == request.Gameplay && (request.Id == 0 || l.Id == request.Id));
        List<ShortBanlist> Short(List<BanlistHistory> entries) => entries.Select(e => new ShortBanlist { CardName = e.CardName, Status = e.Status }).ToList();
        api.MapPost("CreateBanlist", (BanlistHistoryRequest log) => store.Add(log));
        api.MapPost("DeleteBanlist", (BanlistHistoryRequest log) => store.Delete(log));
        api.MapPost("AddBanlistHistory", (List<BanlistHistory> entries) => entries.ForEach(e => store.Add(e)));
        api.MapPost("EditBanlistHistory", (List<BanlistHistory> entries) => entries.ForEach(e => store.Edit(e)));
        api.MapPost("DeleteBanlistHistory", (BanlistHistoryRequest log) => store.Of<BanlistHistory>().RemoveAll(e => e.ChangeLogId == log.Id));
        api.MapGet("GetAllBanlist", () => store.Of<BanlistHistory>());
        api.MapPost("GetBanlist", (BanlistHistoryRequest request) => ByRequest(request));
        api.MapPost("GetBanlistNocache", (BanlistHistoryRequest request) => ByRequest(request));
        api.MapPost("GetShortBanlist", (BanlistHistoryRequest request) => Short(ByRequest(request)));
        api.MapGet("GetBanlistById/{id:int}", (int id) => Entries(l => l.Id == id));
        api.MapGet("GetShortBanlistById/{id:int}", (int id) => Short(Entries(l => l.Id == id)));
        api.MapGet("GetBanlistLogs/{gameplay}", (string gameplay) => store.Where<BanlistHistoryRequest>(l => l.Gameplay == gameplay).Select(l => new SelectDropDown { Id = l.Id, Name = l.Name, Value = l.Name }).ToList());
        api.MapGet("GetBanlistRecord/{changeLogId:int}", (int changeLogId) => store.Find<BanlistHistoryRequest>(l => l.Id == changeLogId) is null ? Results.NotFound() : Results.Ok(new CardBanlistModel { ChangeLogId = changeLogId, BanlistHistories = Entries(l => l.Id == changeLogId) }));
    }
}
