/*
 * Turns a title into a slug synchronously, and checks asynchronously whether a slug is unique
 * among blog categories, posts or games.
 */
using System.Threading.Tasks;

namespace InterfaceService.Services
{
    public interface ISlugService
    {
        string URLFriendly(string title);
        Task<bool> IsUniqueBlogCategory(string slug);
        Task<bool> IsUniquePost(string slug);
        Task<bool> IsUniqueGame(string slug);
    }
}
