/*
 * Lists boxes by gameplay and by one or two box type ids, builds the detail-page model and the
 * deck pack models, searches by name, and maintains boxes and box types. Creating and editing a
 * box take a ManageBoxModel, but deleting one takes a plain Box.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IBoxService
{
    Task<List<Box>?> GetBoxListByGameplayIdForBoxPage(int gameplayId);
    Task<List<Box>?> GetAllBox();
    Task<List<Box>?> GetAllBoxIncludeGameplayAndBoxType();
    Task<List<DeckPackBoxModel>?> GetPackBoxModelByDeckId(int deckId);
    Task<List<DeckPackBoxModel>?> GetPackBoxModelByArchetypeGameplay(string archetype, string gameplay);
    Task<BoxType?> GetSingleBoxTypeByName(string name);
    Task<List<BoxType>?> GetAllBoxType();
    Task AddBoxType(BoxType BoxType);
    Task EditBoxType(BoxType BoxType);
    Task DeleteBoxType(BoxType BoxType);
    Task<List<Box>?> GetBoxListByGameplayIdAndBoxTypeId(int gameplayId, int BoxTypeId);
    /// <summary>
    /// Takes exactly two box type ids; for a single one, use GetBoxListByGameplayIdAndBoxTypeId.
    /// </summary>
    Task<List<Box>?> GetBoxListByGameplayIdAnd2BoxTypeId(int gameplayId, int BoxType1Id, int BoxType2Id);
    Task<BoxDetailsPageModel?> GetBoxDetailsPageModelByBoxName(string name);
    Task<List<Box>?> GetSearchBox(string name);
    Task AddBox(ManageBoxModel ManageBoxModel);
    Task EditBox(ManageBoxModel ManageBoxModel);
    Task DeleteBox(Box Box);
}
