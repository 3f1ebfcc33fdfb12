/*
 * Tests the character, skill, world, gameplay video, translate guide and leaderboard services
 * against a Site. Most tests build it with Site.SpeedDuel(), which the assertions show holds
 * gameplay 1 with slug "speed-duel". Everything is added through the services, and ids follow
 * insertion order, so later edits, deletes and lookups name objects by number. Caching is checked
 * by changing data, seeing the old result, and then seeing the new one after site.Prerender().
 * Failure handling is checked by disposing site.Factory.
 */
using InterfaceService.Services;
using Stubs.Browser;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class CharacterTests
{
    /// <summary>
    /// Projects to names so assertions compare both the content and the order of results.
    /// </summary>
    private static IEnumerable<string> Names(IEnumerable<Character> characters) => characters.Select(c => c.Name);

    [Fact]
    public async Task CharactersAndSkills()
    {
        using var site = await Site.SpeedDuel();
        // World 1 is added first so the characters below can point to it.
        await site.Get<IWorldService>().AddWorld(new World { Name = "Duel Monsters", GameplayTypeId = 1 });
        var characters = site.Get<ICharacterService>();
        await characters.AddCharacter(new Character { Name = "Yugi", WorldId = 1, GameplayTypeId = 1 });
        await characters.AddCharacter(new Character { Name = "Kaiba", WorldId = 1, GameplayTypeId = 1 });
        // This character has no world and gameplay 2, so the gameplay-1 lookups leave it out.
        await characters.AddCharacter(new Character { Name = "Yuya", GameplayTypeId = 2 });
        await characters.AddCharacterSkill(new CharacterSkill { Name = "Destiny Draw", Content = "Draw a card.", CharacterId = 1, GameplayTypeId = 1 });
        await characters.AddCharacterSkill(new CharacterSkill { Name = "Destiny Draw", Content = "Draw a card.", CharacterId = 2, GameplayTypeId = 1 });
        await characters.AddCharacterSkill(new CharacterSkill { Name = "Peak Performance", Content = "Gain Life Points.", CharacterId = 2, GameplayTypeId = 1 });
        // The placeholder skill has no character and IsNoSkill set. It is skill id 4.
        await characters.AddCharacterSkill(new CharacterSkill { Name = "No Skill", GameplayTypeId = 1, IsNoSkill = true });

        var all = await characters.GetAllCharacter(true);
        // With true, each character comes back with its World and GameplayType filled in.
        Assert.Equal(("Duel Monsters", "speed-duel"), (all[0].World.Name, all[0].GameplayType.Slug));
        Assert.Equal(["Yugi", "Kaiba"], Names(await characters.GetCharacterByGameplayId(1)));
        Assert.Equal(["Yugi", "Kaiba"], Names(await characters.GetCharacterByGameplaySlug("speed-duel")));
        Assert.Equal(["Yuya"], Names(await characters.GetSearchCharacter("yuy")));
        // Kaiba's skills are 2 and 3 and come back in that order.
        Assert.Equal(["Destiny Draw", "Peak Performance"], (await characters.GetSingleCharacterByName("Kaiba")).Skills.Select(s => s.Name));
        Assert.Equal(4, (await characters.GetAllCharacterSkill(true)).Count);
        Assert.Equal("Peak Performance", (await characters.GetCharacterSkillById(3)).Name);
        // The search ignores case and matches both copies of "Destiny Draw".
        Assert.Equal(2, (await characters.GetSearchCharacterSkill("destiny")).Count);
        Assert.Equal(4, (await characters.GetCharacterSkillByGameplayId(1)).Count);
        // The distinct form drops the repeated "Destiny Draw" and the placeholder, leaving two of
        // the four gameplay-1 skills.
        Assert.Equal(["Destiny Draw", "Peak Performance"], (await characters.GetDistinctCharacterSkillByGameplayId(1)).Select(s => s.Name));
        // The placeholder lookup returns the IsNoSkill skill, id 4.
        Assert.Equal(4, (await characters.GetNoSkillCharacterSkillByGameplayId(1)).Id);
        // The skill page by name lists every character that holds a skill with that name.
        Assert.Equal(["Yugi", "Kaiba"], Names((await characters.GetCharacterSkillPageByName("Destiny Draw")).Characters));

        // Replacing "Draw a" with "Draw one" turns "Draw a card." into "Draw one card.".
        await characters.ReplaceCharacterSkillSingleWord(new ReplaceWordModel { OldWord = "Draw a", NewWord = "Draw one" });
        // Characters and skills are edited and deleted by id. Each edit sends a whole new object,
        // so any field it leaves out is stored empty.
        await characters.EditCharacter(new Character { Id = 3, Name = "Yuya Sakaki", GameplayTypeId = 2 });
        await characters.DeleteCharacter(new Character { Id = 1 });
        await characters.EditCharacterSkill(new CharacterSkill { Id = 3, Name = "Peak", CharacterId = 2, GameplayTypeId = 1 });
        await characters.DeleteCharacterSkill(new CharacterSkill { Id = 1 });
        Assert.Equal(["Kaiba", "Yuya Sakaki"], Names(await characters.GetAllCharacter(false)));
        // Skills 2, 3 and 4 remain. Skill 3 was edited without Content and skill 4 never had any,
        // which gives ["Draw one card.", null, null].
        Assert.Equal(["Draw one card.", null, null], (await characters.GetAllCharacterSkill(false)).Select(s => s.Content));
        // Looking up a deleted character by name throws HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => characters.GetSingleCharacterByName("Yugi"));

        // The distinct skills and the placeholder are kept for a day; prerendering asks the server.
        Assert.Equal(["Destiny Draw", "Peak Performance"], (await characters.GetDistinctCharacterSkillByGameplayId(1)).Select(s => s.Name));
        Assert.Equal("No Skill", (await characters.GetNoSkillCharacterSkillByGameplayId(1)).Name);
        // The placeholder is renamed to "None", but the saved copy still answers until Prerender.
        // The distinct list likewise still shows "Peak Performance" from before skill 3 was
        // renamed.
        await characters.EditCharacterSkill(new CharacterSkill { Id = 4, Name = "None", GameplayTypeId = 1, IsNoSkill = true });
        Assert.Equal("No Skill", (await characters.GetNoSkillCharacterSkillByGameplayId(1)).Name);
        site.Prerender();
        // Once prerendering, both lookups show the renamed skills.
        Assert.Equal(["Destiny Draw", "Peak"], (await characters.GetDistinctCharacterSkillByGameplayId(1)).Select(s => s.Name));
        Assert.Equal("None", (await characters.GetNoSkillCharacterSkillByGameplayId(1)).Name);

        // With the factory disposed, every write is expected to throw.
        site.Factory.Dispose();
        foreach (var write in new Func<Task>[] { () => characters.AddCharacter(new Character { Name = "Lost" }), () => characters.EditCharacter(new Character { Id = 1 }), () => characters.DeleteCharacter(new Character { Id = 1 }),
            () => characters.AddCharacterSkill(new CharacterSkill { Name = "Lost" }), () => characters.EditCharacterSkill(new CharacterSkill { Id = 2 }), () => characters.DeleteCharacterSkill(new CharacterSkill { Id = 2 }),
            () => characters.ReplaceCharacterSkillSingleWord(new ReplaceWordModel { OldWord = "a", NewWord = "b" }) })
        {
            await Assert.ThrowsAnyAsync<Exception>(write);
        }
    }

    [Fact]
    public async Task Worlds()
    {
        using var site = await Site.SpeedDuel();
        var worlds = site.Get<IWorldService>();
        await worlds.AddWorld(new World { Name = "Duel Monsters", GameplayTypeId = 1 });
        await worlds.AddWorld(new World { Name = "Arc-V", GameplayTypeId = 2 });
        // With true, each world comes back with its GameplayType filled in.
        Assert.Equal("speed-duel", (await worlds.GetAllWorld(true))[0].GameplayType.Slug);
        Assert.Equal(["Arc-V"], (await worlds.GetWorldByGameplayId(2)).Select(w => w.Name));
        await worlds.EditWorld(new World { Id = 2, Name = "ARC-V", GameplayTypeId = 2 });
        await worlds.DeleteWorld(new World { Id = 1 });
        Assert.Equal(["ARC-V"], (await worlds.GetAllWorld(false)).Select(w => w.Name));
        // Deleting world 1 leaves gameplay 1 with no world.
        Assert.Empty(await worlds.GetWorldByGameplayId(1));
    }

    [Fact]
    public async Task GameplayVideos()
    {
        using var site = await Site.SpeedDuel();
        var videos = site.Get<IVideoGameplayService>();
        for (var i = 1; i <= 4; i++)
        {
            // The four videos share an archetype and a gameplay. Only the first belongs to
            // "kaiba", and each uses its own deck id.
            await videos.AddVideoGameplay(new VideoGameplay { Url = $"https://video.example/{i}", Archetype = "Blue-Eyes", GameplayTypeId = 1, CustomUserId = i == 1 ? "kaiba" : "joey", DeckId = i });
        }
        Assert.Equal(4, (await videos.GetAllVideoGameplay(true)).Count);
        Assert.Equal([1], (await videos.GetVideoGameplayByUserId("kaiba")).Select(v => v.Id));
        // The short lookup returns newest first and stops at three, giving [4, 3, 2]. The All form
        // below returns all four.
        Assert.Equal([4, 3, 2], (await videos.GetVideoGameplayByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(v => v.Id));
        Assert.Equal(4, (await videos.GetAllVideoGameplayByArchetypeGameplay("Blue-Eyes", "speed-duel")).Count);
        Assert.Equal([2], (await videos.GetVideoGameplayByDeckId(2)).Select(v => v.Id));
        await videos.EditVideoGameplay(new VideoGameplay { Id = 2, Url = "https://video.example/two", Archetype = "Toons", GameplayTypeId = 1, DeckId = 2 });
        await videos.DeleteVideoGameplay(new VideoGameplay { Id = 1 });
        // Video 2 moved to another archetype and video 1 was deleted, so only 4 and 3 remain,
        // still newest first.
        Assert.Equal([4, 3], (await videos.GetAllVideoGameplayByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(v => v.Id));
        site.Prerender();
        // After Prerender the deck lookup shows the edited url.
        Assert.Equal("https://video.example/two", (await videos.GetVideoGameplayByDeckId(2)).Single().Url);

        // In the iOS app's web view the public lookups send nothing.
        var app = new VideoGameplayService(site.Get<IAuthenticatedHttpClient>(), site.Get<IAnonymousHttpClient>(), new BrowserNavigationManager("app://localhost/", "app://localhost/deck/2"), site.Get<IPrerenderService>());
        Assert.Empty(await app.GetVideoGameplayByArchetypeGameplay("Blue-Eyes", "speed-duel"));
        Assert.Empty(await app.GetAllVideoGameplayByArchetypeGameplay("Blue-Eyes", "speed-duel"));
        Assert.Empty(await app.GetVideoGameplayByDeckId(2));
    }

    [Fact]
    public async Task TranslateGuides()
    {
        using var site = new Site();
        var translate = site.Get<ITranslateInstruction>();
        await translate.AddTranslateInstruction(new TranslateGuide { Name = "Monster", Content = "Quái thú" });
        await translate.AddTranslateInstruction(new TranslateGuide { Name = "Spell", Content = "Phép" });
        await translate.EditTranslateInstruction(new TranslateGuide { Id = 2, Name = "Spell", Content = "Ma pháp" });
        await translate.DeleteTranslateInstruction(new TranslateGuide { Id = 1 });
        Assert.Equal(["Ma pháp"], (await translate.GetAllTranslateInstruction()).Select(t => t.Content));
    }

    [Fact]
    public async Task LeaderBoards()
    {
        using var site = await Site.SpeedDuel();
        await site.Get<IGameplayService>().AddGameplay(new GameplayType { Name = "Rush Duel", Slug = "rush-duel" });
        var decks = site.Get<IDeckService>();
        // Each pair adds one deck. Counting decks per user gives yugi 3 (two in gameplay 1, one in
        // gameplay 2), kaiba 2 and joey 1.
        foreach (var (user, gameplay) in new[] { ("joey", 1), ("kaiba", 2), ("kaiba", 2), ("yugi", 1), ("yugi", 1), ("yugi", 2) })
        {
            await decks.AddDeck(new Deck { CustomUserId = user, GameplayTypeId = gameplay });
        }
        var leaderBoards = site.Get<ILeaderBoardService>();
        // With no argument, decks from every gameplay count, and users are sorted by points,
        // highest first.
        Assert.Equal([("yugi", 3), ("kaiba", 2), ("joey", 1)], (await leaderBoards.GetLeaderBoards()).Select(l => (l.CustomUserId, l.Point)));
        // The int argument limits the list to the top two. Filtering by gameplay 2 would instead
        // put kaiba first.
        Assert.Equal(["yugi", "kaiba"], (await leaderBoards.GetLeaderBoards(2)).Select(l => l.CustomUserId));
        // The slug counts only rush-duel decks: kaiba has two there and yugi one.
        Assert.Equal([("kaiba", 2), ("yugi", 1)], (await leaderBoards.GetLeaderBoards("rush-duel")).Select(l => (l.CustomUserId, l.Point)));
    }
}
