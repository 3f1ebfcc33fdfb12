/*
 * Lists comments by deck id and entity, and adds one.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IEntityCommentService
{
    Task<List<EntityComment>?> GetComment(int deckId, string entity);
    Task CreateComment(EntityComment entityComment);
}
