/*
 * Serves guide topics, found by gameplay id or slug, by id, by archetype-gameplay pair, by deck
 * id, by user or by search text. Detail pages come back as GuideDetailsModel through two separate
 * methods. Guide, GuideTopic and GuideCard each have add, edit and delete members, and there are
 * also image removal, word replacement and Add1View for a topic id.
 */
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace InterfaceService.Services;

public interface IGuideService
{
    Task<List<GuideTopic>?> GetGuideTopicForGuidePageByGameplayId(int id);
    Task<List<GuideTopic>?> GetAttachedGuideTopicByGameplay(string slug);
    /// <summary>
    /// GetSingleGuideTopicServerById has the same signature, so the choice between them is made
    /// only by method name.
    /// </summary>
    Task<GuideTopic?> GetSingleGuideTopicById(int id, bool IsInclude);
    Task<GuideTopic?> GetSingleGuideTopicServerById(int id, bool IsInclude);
    Task<GuideDetailsModel?> GetGuideDetailsPageByGuideTopicId(int id);
    Task<GuideDetailsModel?> GetGuideDetailsPageJSONByGuideTopicId(int id);
    Task<List<GuideTopic>?> GetAllGuideTopic(bool IsInclude);
    Task<List<GuideTopic>?> GetSearchGuide(string name);
    Task<List<GuideTopic>?> GetGuideByArchetypeGameplay(string Archetype, string Gameplay);
    Task<List<GuideTopic>?> GetGuideByDeckId(int DeckId);
    Task AddGuide(Guide Guide);
    Task EditGuide(Guide Guide);
    Task DeleteGuide(Guide Guide);
    Task RemoveImage(Guide Guide);
    Task AddGuideTopic(GuideTopic GuideTopic);
    Task EditGuideTopic(GuideTopic GuideTopic);
    Task DeleteGuideTopic(GuideTopic GuideTopic);
    Task AddGuideCard(GuideCard GuideCard);
    Task EditGuideCard(GuideCard GuideCard);
    Task DeleteGuideCard(GuideCard GuideCard);
    Task ReplaceSingleWord(ReplaceWordModel replaceWord);
    Task<List<GuideTopic>?> GetGuideByUserId(GetPostModel GetPostModel);
    Task<List<GuideTopicV2>?> GetGuidesForGameplay(string gameplay);
    Task Add1View(int guideTopicId);
}
