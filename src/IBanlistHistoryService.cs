/*
 * Queries and changes BanlistHistory data. Queries take a BanlistHistoryRequest, an id or a
 * gameplay, and return nullable lists, either full or as ShortBanlist summaries. GetBanlistNocache
 * has the same signature as GetBanlist, so callers choose between them by name. Add and edit act
 * on whole lists, while delete and create take a request.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IBanlistHistoryService
{
    Task<List<BanlistHistory>?> GetAllBanlist();
    Task<List<BanlistHistory>?> GetBanlist(BanlistHistoryRequest banlistHistoryRequest);
    Task<List<BanlistHistory>?> GetBanlistNocache(BanlistHistoryRequest banlistHistoryRequest);
    Task<List<BanlistHistory>?> GetBanlistById(int Id);
    Task<List<SelectDropDown>?> GetBanlistLogs(string gameplay);
    Task<List<ShortBanlist>?> GetShortBanlist(BanlistHistoryRequest banlistHistoryRequest);
    Task<List<ShortBanlist>?> GetShortBanlistById(int Id);
    Task AddBanlistHistory(List<BanlistHistory> banlistHistory);
    Task EditBanlistHistory(List<BanlistHistory> banlistHistory);
    Task DeleteBanlistHistory(BanlistHistoryRequest BanlistHistoryRequest);
    Task CreateBanlist(BanlistHistoryRequest BanlistHistoryRequest);
    Task DeleteBanlist(BanlistHistoryRequest BanlistHistoryRequest);
    Task<CardBanlistModel?> GetBanlistRecord(int changeLogId);
}
