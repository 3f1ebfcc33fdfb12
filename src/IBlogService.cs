/*
 * Serves the blog: posts, categories, tags, per-post detail blocks and comments. Reads return
 * nullable models or lists, and each uses its own lookup key: slug, id, category slug, search text
 * or a GetPostModel. Post and detail lookups by id each have an Eng counterpart with the same
 * signature. Writes take the whole entity and return only a Task.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IBlogService
{
    Task<List<BlogPost>?> GetAllPost(bool IsInclude, bool IsProductionReady);
    Task<List<BlogPost>?> GetBlogPage();
    Task<List<BlogPost>?> GetRightBlogNav();
    Task<List<BlogCategory>?> GetRightCategoryNav();
    Task<List<BlogTag>?> GetRightTagNav();
    Task<BlogPost?> GetSinglePost(string slug);
    Task<BlogPost?> GetSinglePostById(int Id);
    Task<BlogPost?> GetSinglePostByIdEng(int Id);
    /// <summary>
    /// Returns one combined BlogRightNavModel, beside the separate post, category and tag right-nav
    /// lookups above.
    /// </summary>
    Task<BlogRightNavModel?> GetRightNavData();
    Task<BlogCategory?> GetSingleCategoryBySlug(string slug);
    Task<List<BlogPost>?> GetPostByUserId(GetPostModel GetPostModel);
    Task<List<BlogPost>?> GetBlogPostSearch(string search);
    Task<List<BlogPost>?> GetBlogPostByCategorySlug(string slug);
    Task<List<BlogComment>?> GetPostCommentByPostId(int Id);
    Task CreateNewComment(BlogComment comment);
    Task AddBlogPost(BlogPost BlogPost);
    Task EditBlogPost(BlogPost BlogPost);
    Task DeleteBlogPost(BlogPost BlogPost);
    Task AddBlogCategory(BlogCategory BlogCategory);
    Task EditBlogCategory(BlogCategory BlogCategory);
    Task DeleteBlogCategory(BlogCategory BlogCategory);
    Task AddBlogTag(BlogTag BlogTag);
    Task EditBlogTag(BlogTag BlogTag);
    Task DeleteBlogTag(BlogTag BlogTag);
    Task AddBlogDetails(BlogPostDetails BlogPostDetails);
    Task EditBlogDetails(BlogPostDetails BlogPostDetails);
    Task DeleteBlogDetails(BlogPostDetails BlogPostDetails);
    Task<List<BlogPostDetails>?> GetBlogDetails(int Id);
    Task<List<BlogPostDetails>?> GetBlogDetailsEng(int Id);
    Task<List<BlogPost>?> GetBlogsForGameplay();
    /// <summary>
    /// Takes a BlogPostDetails rather than a BlogPost as its argument.
    /// </summary>
    Task RemoveImage(BlogPostDetails BlogPostDetails);
}
