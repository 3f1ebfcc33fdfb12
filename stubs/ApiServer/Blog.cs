// Stand-in server, blog, guide, tier and menu area: api/Blog, api/Guide (with the CDN guide files
// and the GuideService rpc), api/Tier, api/Menu and the MenuSelectionService rpcs.
using Grpc.Core;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using ZENRETIA2.Shared.gRPCService;

namespace ApiServer;

public static class BlogArea
{
    public static void MapBlog(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Blog");
        List<BlogPost> Posts() => store.Where<BlogPost>(p => p.IsProductionReady);
        List<BlogPost> Latest() => Posts().OrderByDescending(p => p.Id).Take(5).ToList();
        api.MapPost("AddBlogPost", (BlogPost post) => store.Add(post));
        api.MapPost("EditBlogPost", (BlogPost post) => store.Edit(post));
        api.MapPost("DeleteBlogPost", (BlogPost post) => store.Delete(post));
        api.MapPost("AddBlogCategory", (BlogCategory category) => store.Add(category));
        api.MapPost("EditBlogCategory", (BlogCategory category) => store.Edit(category));
        api.MapPost("DeleteBlogCategory", (BlogCategory category) => store.Delete(category));
        api.MapPost("AddBlogTag", (BlogTag tag) => store.Add(tag));
        api.MapPost("EditBlogTag", (BlogTag tag) => store.Edit(tag));
        api.MapPost("DeleteBlogTag", (BlogTag tag) => store.Delete(tag));
        api.MapPost("AddBlogDetails", (BlogPostDetails details) => store.Add(details));
        api.MapPost("EditBlogDetails", (BlogPostDetails details) => store.Edit(details));
        api.MapPost("DeleteBlogDetails", (BlogPostDetails details) => store.Delete(details));
        api.MapPost("RemoveImage", (BlogPostDetails details) => store.Where<BlogPostDetails>(d => d.Id == details.Id).ForEach(d => d.ImageUrl = null));
        api.MapPost("CreateNewComment", (BlogComment comment) => store.Add(comment));
        api.MapGet("GetPostCommentByPostId/{id:int}", (int id) => store.Where<BlogComment>(c => c.BlogPostId == id));
        api.MapGet("GetAllPost/Included/{isInclude:bool}/IsProductionReady/{isProductionReady:bool}", (bool isInclude, bool isProductionReady) => isProductionReady ? Posts() : store.Of<BlogPost>());
        api.MapGet("GetBlogPage", () => Posts());
        api.MapGet("GetRightBlogNav", () => Latest());
        api.MapGet("GetRightCategoryNav", () => store.Of<BlogCategory>());
        api.MapGet("GetRightTagNav", () => store.Of<BlogTag>());
        api.MapGet("GetRightNavData", () => new BlogRightNavModel { Posts = Latest(), Categories = store.Of<BlogCategory>(), Tags = store.Of<BlogTag>() });
        api.MapGet("GetSingleCategoryBySlug/{slug}", (string slug) => store.Single<BlogCategory>(c => c.Slug == slug));
        api.MapGet("GetSinglePost/{slug}", (string slug) => store.Single<BlogPost>(p => p.Slug == slug));
        api.MapGet("GetSinglePostById/{id:int}", (int id) => store.Single<BlogPost>(p => p.Id == id));
        api.MapGet("GetSinglePostByIdEng/{id:int}", (int id) => store.Single<BlogPost>(p => p.Id == id));
        api.MapGet("GetBlogDetails/{id:int}", (int id) => store.Where<BlogPostDetails>(d => d.BlogPostId == id && !d.IsEnglish));
        api.MapGet("GetBlogDetailsEng/{id:int}", (int id) => store.Where<BlogPostDetails>(d => d.BlogPostId == id && d.IsEnglish));
        api.MapPost("GetPostByUserId", (GetPostModel model) => store.Where<BlogPost>(p => p.CustomUserId == model.UserId));
        api.MapGet("GetBlogPostSearch/{search}", (string search) => Posts().Where(p => p.Title.Contains(search, StringComparison.OrdinalIgnoreCase)).ToList());
        api.MapGet("GetBlogPostByCategorySlug/{slug}", (string slug) => Posts().Where(p => p.CategoryId == store.Find<BlogCategory>(c => c.Slug == slug)?.Id).ToList());
        api.MapGet("GetBlogsForGameplay", () => Posts().Where(p => p.GameplayTypeId > 0).ToList());
    }

    public static void MapGuide(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Guide");
        List<GuideTopic> OfGameplay(string slug) => store.Where<GuideTopic>(t => store.IsGameplay(t.GameplayTypeId, slug));
        IResult Details(int id, Func<GuideTopic, bool> match) => store.Find<GuideTopic>(t => t.Id == id && match(t)) is { } topic ? Results.Ok(new GuideDetailsModel { GuideTopic = topic, Guides = store.Where<Guide>(g => g.GuideTopicId == id), GuideCards = store.Where<GuideCard>(c => store.Find<Guide>(g => g.Id == c.GuideId)?.GuideTopicId == id) }) : Results.NotFound();
        api.MapPost("AddGuideTopic", (GuideTopic topic) => store.Add(topic));
        api.MapPost("EditGuideTopic", (GuideTopic topic) => store.Edit(topic));
        api.MapPost("DeleteGuideTopic", (GuideTopic topic) => store.Delete(topic));
        api.MapPost("AddGuide", (Guide guide) => store.Add(guide));
        api.MapPost("EditGuide", (Guide guide) => store.Edit(guide));
        api.MapPost("DeleteGuide", (Guide guide) => store.Delete(guide));
        api.MapPost("RemoveImage", (Guide guide) => store.Where<Guide>(g => g.Id == guide.Id).ForEach(g => g.ImageUrl = null));
        api.MapPost("AddGuideCard", (GuideCard card) => store.Add(card));
        api.MapPost("EditGuideCard", (GuideCard card) => store.Edit(card));
        api.MapPost("DeleteGuideCard", (GuideCard card) => store.Delete(card));
        api.MapPost("ReplaceSingleWord", (ReplaceWordModel word) => store.Of<Guide>().ForEach(g => g.Content = g.Content?.Replace(word.OldWord, word.NewWord)));
        api.MapGet("GetAllGuideTopic/{isInclude:bool}", (bool isInclude) => store.Of<GuideTopic>());
        api.MapGet("GetSearchGuide/{name}", (string name) => store.Where<GuideTopic>(t => t.Name.Contains(name, StringComparison.OrdinalIgnoreCase)));
        api.MapGet("GetGuideByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => OfGameplay(gameplay).Where(t => t.Archetype == archetype).ToList());
        api.MapGet("GetGuideByDeckId/{deckId:int}", (int deckId) => store.Where<GuideTopic>(t => t.DeckId == deckId));
        api.MapPost("GetGuideByUserId", (GetPostModel model) => store.Where<GuideTopic>(t => t.CustomUserId == model.UserId));
        api.MapGet("GetAttachedGuideTopicByGameplay/{slug}", (string slug) => OfGameplay(slug));
        api.MapGet("GetGuideTopicForGuidePageByGameplayId/{id:int}", (int id) => store.Where<GuideTopic>(t => t.GameplayTypeId == id));
        api.MapGet("GetGuidesForGameplay/{gameplay}", (string gameplay) => OfGameplay(gameplay));
        api.MapGet("GetSingleGuideTopicById/{id:int}/{isInclude:bool}", (int id, bool isInclude) => store.Single<GuideTopic>(t => t.Id == id));
        api.MapGet("GetGuideDetailsPageByGuideTopicId/{id:int}", (int id) => Details(id, t => true));
        api.MapGet("Add1View/{id:int}", (int id) => store.Find<GuideTopic>(t => t.Id == id) is { } topic ? Results.Ok(++topic.View) : Results.NotFound());
        // The CDN keeps the site's guides in Guide/ and the English site's in English/Guide/.
        foreach (var (folder, english) in new[] { ("storage/Cdn/Guide", false), ("storage/Cdn/English/Guide", true) })
        {
            app.MapGet($"{folder}/{{id:int}}.json", (int id) => store.Single<GuideTopic>(t => t.Id == id && t.IsEnglish == english));
            app.MapGet($"{folder}/Details/{{id:int}}.json", (int id) => Details(id, t => t.IsEnglish == english));
        }
        app.MapGrpcService<GuideGrpc>();
    }

    public static void MapTier(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Tier");
        List<Tier> OfGameplay(string slug) => store.Where<Tier>(t => store.IsGameplay(t.GameplayTypeId, slug));
        api.MapPost("AddTier", (Tier tier) => store.Add(tier));
        api.MapPost("EditTier", (Tier tier) => store.Edit(tier));
        api.MapPost("DeleteTier", (Tier tier) => store.Delete(tier));
        api.MapGet("GetAllTier/{isInclude:bool}", (bool isInclude) => store.Of<Tier>());
        api.MapGet("GetTierListByGameplaySlug/{slug}", (string slug) => OfGameplay(slug));
        api.MapPost("CreateChangeLog", (BanlistHistoryRequest request) => store.Add(new TierlistHistory { Gameplay = request.Gameplay, Name = request.Name, Tiers = OfGameplay(request.Gameplay) }));
        api.MapGet("GetTierChangeLog/{gameplay}", (string gameplay) => store.Where<TierlistHistory>(h => h.Gameplay == gameplay));
    }

    public static void MapMenu(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Menu");
        api.MapPost("AddMenuSelection", (MenuSelection menu) => store.Add(menu));
        api.MapPost("EditMenuSelection", (MenuSelection menu) => store.Edit(menu));
        api.MapPost("DeleteMenuSelection", (MenuSelection menu) => store.Delete(menu));
        api.MapGet("GetAllMenu", () => store.Of<MenuSelection>());
        api.MapGet("GetAllMenu/{isIncludeGameplay:bool}", (bool isIncludeGameplay) => store.Of<MenuSelection>().Select(m => m.Copy().With(x => x.GameplayType = store.Find<GameplayType>(g => g.Id == x.GameplayTypeId))).ToList());
        api.MapGet("GetMenuByGameplaySlug/{slug}", (string slug) => store.Menus(slug, hot: false));
        api.MapGet("GetHotMenu/{slug}", (string slug) => store.Menus(slug, hot: true));
        app.MapGrpcService<MenuGrpc>();
    }

    public static List<MenuSelection> Menus(this Store store, string slug, bool hot) => store.Where<MenuSelection>(m => store.IsGameplay(m.GameplayTypeId, slug) && (!hot || m.IsHot));
}

public class GuideGrpc(Store store) : GuideService.GuideServiceBase
{
    public override Task<GuideReply> GetGuidesForGameplay(RequestGuide request, ServerCallContext context) =>
        Task.FromResult(new GuideReply { GuideTopics = { store.Where<GuideTopic>(t => store.IsGameplay(t.GameplayTypeId, request.Slug)).ConvertToV2() } });
}

public class MenuGrpc(Store store) : MenuSelectionService.MenuSelectionServiceBase
{
    public override Task<MenuReply> GetMenuByGameplaySlug(RequestMenu request, ServerCallContext context) => Task.FromResult(new MenuReply { Menus = { store.Menus(request.Slug, hot: false).ConvertToV2() } });

    public override Task<MenuReply> GetHotMenu(RequestMenu request, ServerCallContext context) => Task.FromResult(new MenuReply { Menus = { store.Menus(request.Slug, hot: true).ConvertToV2() } });
}
