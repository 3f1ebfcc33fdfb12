using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class BlogTests
{
    private static IEnumerable<string> Titles(IEnumerable<BlogPost> posts) => posts.Select(p => p.Title);

    [Fact]
    public async Task Blog()
    {
        using var site = new Site();
        var blog = site.Get<IBlogService>();
        await blog.AddBlogCategory(new BlogCategory { Name = "News", Slug = "news" });
        await blog.AddBlogCategory(new BlogCategory { Name = "Guides", Slug = "guides" });
        await blog.AddBlogTag(new BlogTag { Name = "Meta" });
        await blog.AddBlogTag(new BlogTag { Name = "Old" });
        await blog.AddBlogPost(new BlogPost { Title = "New ban list", Slug = "new-ban-list", CategoryId = 1, CustomUserId = "ann", IsProductionReady = true, GameplayTypeId = 1 });
        await blog.AddBlogPost(new BlogPost { Title = "Draft", Slug = "draft", CategoryId = 2, CustomUserId = "ann" });
        await blog.AddBlogPost(new BlogPost { Title = "Deck guide", Slug = "deck-guide", CategoryId = 2, CustomUserId = "bob", IsProductionReady = true });

        Assert.Equal(3, (await blog.GetAllPost(true, false)).Count);
        Assert.Equal(["New ban list", "Deck guide"], Titles(await blog.GetAllPost(true, true)));
        Assert.Equal(["New ban list", "Deck guide"], Titles(await blog.GetBlogPage()));
        Assert.Equal(["Deck guide", "New ban list"], Titles(await blog.GetRightBlogNav()));
        Assert.Equal(2, (await blog.GetRightCategoryNav()).Count);
        Assert.Equal(2, (await blog.GetRightTagNav()).Count);
        var nav = await blog.GetRightNavData();
        Assert.Equal((2, 2, 2), (nav.Posts.Count, nav.Categories.Count, nav.Tags.Count));
        Assert.Equal(2, (await blog.GetSingleCategoryBySlug("guides")).Id);
        Assert.Equal(2, (await blog.GetSinglePost("draft")).Id);
        Assert.Equal("Deck guide", (await blog.GetSinglePostById(3)).Title);
        Assert.Equal("Deck guide", (await blog.GetSinglePostByIdEng(3)).Title);
        Assert.Equal(["Deck guide"], Titles(await blog.GetBlogPostSearch("guide")));
        Assert.Empty(await blog.GetBlogPostSearch("guide?x"));
        Assert.Equal(["Deck guide"], Titles(await blog.GetBlogPostByCategorySlug("guides")));
        Assert.Equal(["New ban list", "Draft"], Titles(await blog.GetPostByUserId(new GetPostModel { UserId = "ann" })));

        await blog.AddBlogDetails(new BlogPostDetails { BlogPostId = 1, Content = "Cards moved.", ImageUrl = "a.png" });
        await blog.AddBlogDetails(new BlogPostDetails { BlogPostId = 1, Content = "In English.", IsEnglish = true });
        await blog.EditBlogDetails(new BlogPostDetails { Id = 1, BlogPostId = 1, Content = "Cards moved again.", ImageUrl = "a.png" });
        await blog.RemoveImage(new BlogPostDetails { Id = 1 });
        var details = Assert.Single(await blog.GetBlogDetails(1));
        Assert.Equal(("Cards moved again.", null), (details.Content, details.ImageUrl));
        Assert.Equal("In English.", Assert.Single(await blog.GetBlogDetailsEng(1)).Content);
        await blog.DeleteBlogDetails(details);
        Assert.Empty(await blog.GetBlogDetails(1));

        await blog.CreateNewComment(new BlogComment { BlogPostId = 1, Content = "Great", CustomUserId = "bob" });
        Assert.Equal("Great", Assert.Single(await blog.GetPostCommentByPostId(1)).Content);

        await blog.EditBlogPost(new BlogPost { Id = 2, Title = "Ready", Slug = "ready", CategoryId = 2, IsProductionReady = true });
        await blog.DeleteBlogPost(new BlogPost { Id = 1 });
        await blog.EditBlogCategory(new BlogCategory { Id = 1, Name = "Events", Slug = "events" });
        await blog.DeleteBlogCategory(new BlogCategory { Id = 2 });
        await blog.EditBlogTag(new BlogTag { Id = 1, Name = "Top" });
        await blog.DeleteBlogTag(new BlogTag { Id = 2 });
        Assert.Equal(["Ready", "Deck guide"], Titles(await blog.GetBlogPage()));
        Assert.Equal(["Events"], (await blog.GetRightCategoryNav()).Select(c => c.Name));
        Assert.Equal(["Top"], (await blog.GetRightTagNav()).Select(t => t.Name));
        await Assert.ThrowsAsync<HttpRequestException>(() => blog.GetSinglePost("missing"));
    }

    [Fact]
    public async Task BlogsForGameplayCache()
    {
        using var site = new Site();
        var blog = site.Get<IBlogService>();
        await blog.AddBlogPost(new BlogPost { Title = "Speed news", IsProductionReady = true, GameplayTypeId = 1 });
        Assert.Single(await blog.GetBlogsForGameplay());
        await blog.AddBlogPost(new BlogPost { Title = "Rush news", IsProductionReady = true, GameplayTypeId = 2 });
        Assert.Single(await blog.GetBlogsForGameplay());
        site.Prerender();
        Assert.Equal(2, (await blog.GetBlogsForGameplay()).Count);
    }

    [Fact]
    public async Task Guides()
    {
        using var site = await Site.SpeedDuel();
        var guides = site.Get<IGuideService>();
        await guides.AddGuideTopic(new GuideTopic { Name = "Blue-Eyes basics", GameplayTypeId = 1, Archetype = "Blue-Eyes", DeckId = 4, CustomUserId = "kaiba" });
        await guides.AddGuideTopic(new GuideTopic { Name = "Toon tricks", GameplayTypeId = 1, Archetype = "Toons", CustomUserId = "pegasus", IsEnglish = true });
        await guides.AddGuideTopic(new GuideTopic { Name = "Rush start", GameplayTypeId = 2 });
        await guides.AddGuide(new Guide { GuideTopicId = 1, Content = "Summon the dragon.", ImageUrl = "d.png" });
        await guides.AddGuide(new Guide { GuideTopicId = 2, Content = "Play the toon." });
        await guides.AddGuideCard(new GuideCard { GuideId = 1, CardName = "Blue-Eyes White Dragon" });
        await guides.AddGuideCard(new GuideCard { GuideId = 1, CardName = "Kaibaman" });

        Assert.Equal(3, (await guides.GetAllGuideTopic(true)).Count);
        Assert.Equal([2], (await guides.GetSearchGuide("toon")).Select(t => t.Id));
        Assert.Equal([1], (await guides.GetGuideByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(t => t.Id));
        Assert.Equal([1], (await guides.GetGuideByDeckId(4)).Select(t => t.Id));
        Assert.Equal([2], (await guides.GetGuideByUserId(new GetPostModel { UserId = "pegasus" })).Select(t => t.Id));
        Assert.Equal([1, 2], (await guides.GetAttachedGuideTopicByGameplay("speed-duel")).Select(t => t.Id));
        Assert.Equal([3], (await guides.GetGuideTopicForGuidePageByGameplayId(2)).Select(t => t.Id));
        Assert.Equal([1, 2], (await guides.GetGuidesForGameplay("speed-duel")).Select(t => t.Id));
        Assert.Equal("Blue-Eyes basics", (await guides.GetSingleGuideTopicServerById(1, true)).Name);
        Assert.Equal("Blue-Eyes basics", (await guides.GetSingleGuideTopicById(1, true)).Name);
        await Assert.ThrowsAsync<HttpRequestException>(() => guides.GetSingleGuideTopicById(2, true));
        var details = await guides.GetGuideDetailsPageByGuideTopicId(1);
        Assert.Equal(["Blue-Eyes White Dragon", "Kaibaman"], details.GuideCards.Select(c => c.CardName));
        Assert.Equal(["Summon the dragon."], (await guides.GetGuideDetailsPageJSONByGuideTopicId(1)).Guides.Select(g => g.Content));

        await guides.Add1View(1);
        await guides.Add1View(1);
        await guides.ReplaceSingleWord(new ReplaceWordModel { OldWord = "Summon", NewWord = "Call" });
        await guides.RemoveImage(new Guide { Id = 1 });
        await guides.EditGuide(new Guide { Id = 2, GuideTopicId = 2, Content = "Attack directly." });
        await guides.EditGuideCard(new GuideCard { Id = 2, GuideId = 1, CardName = "Kaibaman Ultimate" });
        await guides.DeleteGuideCard(new GuideCard { Id = 1 });
        await guides.EditGuideTopic(new GuideTopic { Id = 3, Name = "Rush basics", GameplayTypeId = 2 });
        await guides.DeleteGuide(new Guide { Id = 2 });
        await guides.DeleteGuideTopic(new GuideTopic { Id = 2 });
        details = await guides.GetGuideDetailsPageByGuideTopicId(1);
        Assert.Equal((2, "Call the dragon.", null), (details.GuideTopic.View, details.Guides[0].Content, details.Guides[0].ImageUrl));
        Assert.Equal(["Kaibaman Ultimate"], details.GuideCards.Select(c => c.CardName));
        Assert.Equal(["Blue-Eyes basics", "Rush basics"], (await guides.GetAllGuideTopic(false)).Select(t => t.Name));

        // Within the hour the attached topics come from local storage; prerendering asks the server.
        Assert.Equal([1, 2], (await guides.GetAttachedGuideTopicByGameplay("speed-duel")).Select(t => t.Id));
        Assert.Equal([3], (await guides.GetGuideTopicForGuidePageByGameplayId(2)).Select(t => t.Id));
        site.Prerender();
        Assert.Equal([1], (await guides.GetAttachedGuideTopicByGameplay("speed-duel")).Select(t => t.Id));
        Assert.Equal(["Rush basics"], (await guides.GetGuideTopicForGuidePageByGameplayId(2)).Select(t => t.Name));
        Assert.Equal([1], (await guides.GetGuidesForGameplay("speed-duel")).Select(t => t.Id));
        Assert.Equal([1], (await guides.GetGuideByDeckId(4)).Select(t => t.Id));
        Assert.Equal(1, (await guides.GetSingleGuideTopicServerById(1, false)).Id);

        site.Factory.Dispose();
        foreach (var write in new Func<Task>[] { () => guides.AddGuideTopic(new GuideTopic()), () => guides.EditGuideTopic(new GuideTopic { Id = 1 }), () => guides.DeleteGuideTopic(new GuideTopic { Id = 1 }),
            () => guides.AddGuide(new Guide()), () => guides.EditGuide(new Guide { Id = 1 }), () => guides.DeleteGuide(new Guide { Id = 1 }), () => guides.RemoveImage(new Guide { Id = 1 }),
            () => guides.AddGuideCard(new GuideCard()), () => guides.EditGuideCard(new GuideCard { Id = 2 }), () => guides.DeleteGuideCard(new GuideCard { Id = 2 }) })
        {
            await Assert.ThrowsAnyAsync<Exception>(write);
        }
    }

    [Fact]
    public async Task EnglishSiteReadsEnglishGuideFiles()
    {
        using var site = new Site(page: "https://metaduelist.com/guide/1");
        var guides = site.Get<IGuideService>();
        await guides.AddGuideTopic(new GuideTopic { Name = "Toon tricks", IsEnglish = true });
        await guides.AddGuide(new Guide { GuideTopicId = 1, Content = "Play the toon." });
        Assert.Equal("Toon tricks", (await guides.GetSingleGuideTopicById(1, true)).Name);
        Assert.Equal("Play the toon.", (await guides.GetGuideDetailsPageJSONByGuideTopicId(1)).Guides.Single().Content);
    }

    [Fact]
    public async Task Tiers()
    {
        using var site = await Site.SpeedDuel();
        var tiers = site.Get<ITierService>();
        await tiers.AddTier(new Tier { Name = "Tier 1", GameplayTypeId = 1 });
        await tiers.AddTier(new Tier { Name = "Tier 2", GameplayTypeId = 1 });
        await tiers.AddTier(new Tier { Name = "Rush Tier", GameplayTypeId = 2 });
        Assert.Equal(3, (await tiers.GetAllTier(true)).Count);
        Assert.Equal(["Tier 1", "Tier 2"], (await tiers.GetTierListByGameplaySlug("speed-duel")).Select(t => t.Name));
        await tiers.CreateChangeLog(new BanlistHistoryRequest { Gameplay = "speed-duel", Name = "June" });
        await tiers.EditTier(new Tier { Id = 2, Name = "Tier 1.5", GameplayTypeId = 1 });
        await tiers.DeleteTier(new Tier { Id = 1 });
        var log = Assert.Single(await tiers.GetTierChangeLog("speed-duel"));
        Assert.Equal(("June", 2), (log.Name, log.Tiers.Count));
        Assert.Equal(["Tier 1", "Tier 2"], (await tiers.GetTierListByGameplaySlug("speed-duel")).Select(t => t.Name));
        site.Prerender();
        Assert.Equal(["Tier 1.5"], (await tiers.GetTierListByGameplaySlug("speed-duel")).Select(t => t.Name));

        site.Factory.Dispose();
        foreach (var write in new Func<Task>[] { () => tiers.AddTier(new Tier { Name = "Lost" }), () => tiers.EditTier(new Tier { Id = 2 }), () => tiers.DeleteTier(new Tier { Id = 2 }),
            () => tiers.CreateChangeLog(new BanlistHistoryRequest { Gameplay = "speed-duel" }) })
        {
            await Assert.ThrowsAnyAsync<Exception>(write);
        }
    }

    [Fact]
    public async Task Menus()
    {
        using var site = await Site.SpeedDuel();
        var menus = site.Get<IMenuService>();
        await menus.AddMenuSelection(new MenuSelection { Name = "Decks", Url = "/decks", GameplayTypeId = 1, IsHot = true });
        await menus.AddMenuSelection(new MenuSelection { Name = "Cards", Url = "/cards", GameplayTypeId = 1 });
        await menus.AddMenuSelection(new MenuSelection { Name = "Rush", Url = "/rush", GameplayTypeId = 2 });
        Assert.Null((await menus.GetAllMenu(false))[0].GameplayType);
        Assert.Equal("speed-duel", (await menus.GetAllMenu(true))[0].GameplayType.Slug);
        Assert.Equal(["Decks", "Cards"], (await menus.GetMenuByGameplaySlug("speed-duel")).Select(m => m.Name));
        Assert.Equal(["/decks"], (await menus.GetHotMenu("speed-duel")).Select(m => m.Url));
        await menus.EditMenuSelection(new MenuSelection { Id = 2, Name = "Card list", Url = "/cards", GameplayTypeId = 1, IsHot = true });
        await menus.DeleteMenuSelection(new MenuSelection { Id = 1 });
        Assert.Equal(["Card list", "Rush"], (await menus.GetAllMenu(false)).Select(m => m.Name));
        await Assert.ThrowsAsync<HttpRequestException>(() => menus.EditMenuSelection(new MenuSelection { Id = 1, Name = "Gone" }));
        await Assert.ThrowsAsync<HttpRequestException>(() => menus.DeleteMenuSelection(new MenuSelection { Id = 1 }));
        Assert.Empty(await menus.GetMenuByGameplaySlug("unknown"));
        site.Prerender();
        Assert.Equal(["Card list"], (await menus.GetMenuByGameplaySlug("speed-duel")).Select(m => m.Name));
        Assert.Equal(["Card list"], (await menus.GetHotMenu("speed-duel")).Select(m => m.Name));
    }

    [Fact]
    public async Task Slugs()
    {
        using var site = await Site.SpeedDuel();
        var slugs = site.Get<ISlugService>();
        Assert.Equal("doi-hinh-rong-xanh-mat-trang", slugs.URLFriendly("Đội hình: Rồng Xanh - Mắt Trắng!"));
        Assert.Equal("blue-eyes-deck-2024", slugs.URLFriendly("  Blue-Eyes   deck (2024) "));
        var blog = site.Get<IBlogService>();
        await blog.AddBlogCategory(new BlogCategory { Name = "News", Slug = "news" });
        await blog.AddBlogPost(new BlogPost { Title = "Hello", Slug = "hello" });
        Assert.False(await slugs.IsUniqueBlogCategory("news"));
        Assert.True(await slugs.IsUniqueBlogCategory("events"));
        Assert.False(await slugs.IsUniquePost("hello"));
        Assert.True(await slugs.IsUniquePost("goodbye"));
        Assert.False(await slugs.IsUniqueGame("speed-duel"));
        Assert.True(await slugs.IsUniqueGame("rush-duel"));
    }
}
