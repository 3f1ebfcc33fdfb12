/*
 * Reads and writes blog posts, categories, tags, comments, post details and images through the
 * blog web API. Public reads go through the anonymous client. Writes, GetAllPost and
 * GetPostByUserId go through the authenticated client, and when it still has no base address they
 * set one from "_currentUrl" cut to scheme, host and port. GetBlogsForGameplay keeps its result in
 * local storage for an hour, except while prerendering, when it always fetches. Every method
 * returns or awaits a single request, so errors from the HTTP calls reach the caller.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class BlogService : IBlogService
    {
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly NavigationManager NavigationManager;
        private readonly ILocalStorage _localStorage;
        private readonly IPrerenderService _prerenderService;
        private readonly IAnonymousHttpClient _anonymousHttpClient;

        public BlogService(IAuthenticatedHttpClient httpClient, NavigationManager navigationManager, ILocalStorage localStorage, IPrerenderService prerenderService, IAnonymousHttpClient anonymousHttpClient)
        {
            _authenticatedHttpClient = httpClient;
            NavigationManager = navigationManager;
            _localStorage = localStorage;
            _prerenderService = prerenderService;
            _anonymousHttpClient = anonymousHttpClient;
        }

        public async Task CreateNewComment(BlogComment comment)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            // CreateClient normally leaves a base address in place, so this branch runs only when
            // it did not, and a missing "_currentUrl" makes the Uri constructor throw here.
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // A rejected post throws, so the caller learns the comment was not saved.
            (await client.PostAsJsonAsync("api/Blog/CreateNewComment", comment)).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The flags go into the route as bool text, so true and false give
        /// ".../Included/True/IsProductionReady/False"; a non-success status throws, and a JSON
        /// null body returns null.
        /// </summary>
        public async Task<List<BlogPost>?> GetAllPost(bool IsInclude, bool IsProductionReady)
        {
            var Client = await _authenticatedHttpClient.CreateClient();
            var model = new List<BlogPost>();

            if (Client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                Client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            model = await Client.GetFromJsonAsync<List<BlogPost>>($"api/Blog/GetAllPost/Included/{IsInclude}/IsProductionReady/{IsProductionReady}");
            return model;
        }

        public async Task<List<BlogPost>> GetBlogPage()
        {
            // Public page data needs no signed-in user, so the anonymous client is used for this
            // and the other plain reads.
            var Client = _anonymousHttpClient.CreateAnonymousClient();

            var model = new List<BlogPost>();
            model = await Client.GetFromJsonAsync<List<BlogPost>>("api/Blog/GetBlogPage");
            return model;
        }

        public async Task<List<BlogPost>> GetBlogPostByCategorySlug(string slug)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogPost>();

            // The slug is appended as given, so it must already be a valid single path segment.
            model = await Client.GetFromJsonAsync<List<BlogPost>>("api/Blog/GetBlogPostByCategorySlug/" + slug);
            return model;
        }

        public async Task<List<BlogPost>> GetBlogPostSearch(string search)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogPost>();

            // The search text is escaped, so reserved characters stay in the one path segment.
            model = await Client.GetFromJsonAsync<List<BlogPost>>("api/Blog/GetBlogPostSearch/" + Uri.EscapeDataString(search));
            return model;
        }

        public async Task<List<BlogComment>> GetPostCommentByPostId(int Id)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogComment>();
            model = await Client.GetFromJsonAsync<List<BlogComment>>($"api/Blog/GetPostCommentByPostId/{Id}");
            return model;
        }

        public async Task<List<BlogPost>> GetRightBlogNav()
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogPost>();
            model = await Client.GetFromJsonAsync<List<BlogPost>>("api/Blog/GetRightBlogNav");
            return model;
        }

        public async Task<List<BlogCategory>> GetRightCategoryNav()
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogCategory>();
            model = await Client.GetFromJsonAsync<List<BlogCategory>>("api/Blog/GetRightCategoryNav");
            return model;
        }

        public async Task<BlogRightNavModel> GetRightNavData()
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new BlogRightNavModel();
            // One request returns the whole right-hand navigation model, in place of the three
            // separate nav calls above it.
            model = await Client.GetFromJsonAsync<BlogRightNavModel>("api/Blog/GetRightNavData");
            return model;
        }

        public async Task<List<BlogTag>> GetRightTagNav()
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogTag>();
            model = await Client.GetFromJsonAsync<List<BlogTag>>("api/Blog/GetRightTagNav");
            return model;
        }

        public async Task<BlogCategory> GetSingleCategoryBySlug(string slug)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new BlogCategory();

            // The slug is placed in the path as given, like the other slug lookups here.
            model = await Client.GetFromJsonAsync<BlogCategory>("api/Blog/GetSingleCategoryBySlug/" + slug);
            return model;
        }

        public async Task<BlogPost> GetSinglePost(string slug)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new BlogPost();
            model = await Client.GetFromJsonAsync<BlogPost>("api/Blog/GetSinglePost/" + slug);
            return model;
        }

        public async Task AddBlogPost(BlogPost BlogPost)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // The reply status is not read, so only a failed send throws; the other Add, Edit and
            // Delete methods here and RemoveImage behave the same, and all of them send the whole
            // object by POST.
            await client.PostAsJsonAsync("api/Blog/AddBlogPost", BlogPost);
        }

        public async Task EditBlogPost(BlogPost BlogPost)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Blog/EditBlogPost", BlogPost);
        }

        public async Task DeleteBlogPost(BlogPost BlogPost)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // Deletion is requested by POST with the full post in the body rather than by an id in
            // the path.
            await client.PostAsJsonAsync("api/Blog/DeleteBlogPost", BlogPost);
        }

        public async Task AddBlogCategory(BlogCategory BlogCategory)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await client.PostAsJsonAsync("api/Blog/AddBlogCategory", BlogCategory);
        }

        public async Task EditBlogCategory(BlogCategory BlogCategory)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Blog/EditBlogCategory", BlogCategory);
        }

        public async Task DeleteBlogCategory(BlogCategory BlogCategory)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // The whole category object is sent, so whatever fields the server uses to find it
            // must be filled in.
            await client.PostAsJsonAsync("api/Blog/DeleteBlogCategory", BlogCategory);
        }

        public async Task AddBlogTag(BlogTag BlogTag)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Blog/AddBlogTag", BlogTag);
        }

        public async Task EditBlogTag(BlogTag BlogTag)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Blog/EditBlogTag", BlogTag);
        }

        public async Task DeleteBlogTag(BlogTag BlogTag)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // The whole tag object is posted, as with the category and post deletes.
            await client.PostAsJsonAsync("api/Blog/DeleteBlogTag", BlogTag);
        }

        public async Task<List<BlogPost>> GetPostByUserId(GetPostModel GetPostModel)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            var result = new List<BlogPost>();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            // POST is used so the filter model can travel in the body, while the reply carries the
            // matching posts.
            var response = await client.PostAsJsonAsync("api/Blog/GetPostByUserId", GetPostModel);

            // An error reply throws at the request rather than in deserialization.
            return await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<List<BlogPost>>();
        }

        public async Task<BlogPost> GetSinglePostById(int Id)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new BlogPost();
            model = await Client.GetFromJsonAsync<BlogPost>($"api/Blog/GetSinglePostById/{Id}");
            return model;
        }

        public async Task<BlogPost> GetSinglePostByIdEng(int Id)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();

            var model = new BlogPost();
            var IsSelrorel = NavigationManager.Uri.IsSelroRel();
            // The id goes into the route as a plain integer, e.g. 42 gives
            // "api/Blog/GetSinglePostByIdEng/42".
            model = await Client.GetFromJsonAsync<BlogPost>($"api/Blog/GetSinglePostByIdEng/{Id}");
            return model;
        }

        public async Task AddBlogDetails(BlogPostDetails BlogPostDetails)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // Post details are sent as their own object, separately from the post they belong to.
            await client.PostAsJsonAsync("api/Blog/AddBlogDetails", BlogPostDetails);
        }

        public async Task EditBlogDetails(BlogPostDetails BlogPostDetails)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Blog/EditBlogDetails", BlogPostDetails);
        }

        public async Task DeleteBlogDetails(BlogPostDetails BlogPostDetails)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Blog/DeleteBlogDetails", BlogPostDetails);
        }

        public async Task<List<BlogPostDetails>> GetBlogDetails(int Id)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogPostDetails>();
            // Returns every detail row the server holds for the post id, as a list that may be
            // empty.
            model = await Client.GetFromJsonAsync<List<BlogPostDetails>>($"api/Blog/GetBlogDetails/{Id}");
            return model;
        }

        public async Task<List<BlogPostDetails>> GetBlogDetailsEng(int Id)
        {
            var Client = _anonymousHttpClient.CreateAnonymousClient();
            var model = new List<BlogPostDetails>();
            var IsSelrorel = NavigationManager.Uri.IsSelroRel();
            // Same shape of request as GetBlogDetails, against the Eng route.
            model = await Client.GetFromJsonAsync<List<BlogPostDetails>>($"api/Blog/GetBlogDetailsEng/{Id}");
            return model;
        }

        public async Task RemoveImage(BlogPostDetails BlogPostDetails)
        {
            HttpClient client = await _authenticatedHttpClient.CreateClient();
            // Any failure, including a missing "_currentUrl", is caught and thrown again, so the
            // caller learns the image was not removed.
            try
            {
                if (client.BaseAddress == null)
                {
                    var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
                }
                await client.PostAsJsonAsync("api/Blog/RemoveImage", BlogPostDetails);
            }catch(Exception ex)
            {
                var message = ex.Message;
                throw;
            }
        }

        public async Task<List<BlogPost>> GetBlogsForGameplay()
        {
            List<BlogPost> returnValue = new List<BlogPost>();
            // While prerendering, the data is fetched directly and local storage is not touched.
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<BlogPost>>($"api/Blog/GetBlogsForGameplay").ConfigureAwait(false);
            }
            else
            {
                string key = "GetBlogsForGameplay";
                int hour = 1;
                // GetItemTime gives the stored time for the key, and that time decides whether the
                // cached copy is still fresh.
                DateTime timeStamp = await _localStorage.GetItemTime(key, hour);
                // Refetches once the stored copy is at least an hour old: stored at 10:00, a call
                // at 10:59 is 0.98 hours and reads the cache, while a call at 11:00 is 1.0 and
                // fetches again.
                if ((DateTime.Now - timeStamp).TotalHours >= hour)
                {
                    returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<BlogPost>>($"api/Blog/GetBlogsForGameplay").ConfigureAwait(false);
                    // The new list is stored with a fresh time, so the next hour of calls read it
                    // from local storage.
                    await _localStorage.SetItemWithTime(key, returnValue, hour);
                }
                else
                {
                    // A cache hit returns whatever list was stored under the key, without
                    // contacting the server.
                    returnValue = await _localStorage.GetItem<List<BlogPost>>(key).ConfigureAwait(false);
                }
            }
            return returnValue;
        }
    }
}
