using Grpc.Core;
using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class ArchetypeTests
{
    private static async Task<IArchetypeService> Archetypes(Site site)
    {
        var archetypes = site.Get<IArchetypeService>();
        await archetypes.AddDeckArchetype(new DeckArchetype { Name = "Blue-Eyes", GamePlayTypeId = 1 });
        await archetypes.AddDeckArchetype(new DeckArchetype { Name = "Toons", GamePlayTypeId = 1, IsSpecial = true });
        await archetypes.AddDeckArchetype(new DeckArchetype { Name = "No Archetype", GamePlayTypeId = 1, IsNoArchetype = true });
        return archetypes;
    }

    private static IEnumerable<string> Names(IEnumerable<DeckArchetype> archetypes) => archetypes.Select(a => a.Name);

    [Fact]
    public async Task ArchetypeLookupsAndAdmin()
    {
        using var site = await Site.SpeedDuel();
        var archetypes = await Archetypes(site);
        await site.Get<IDeckService>().AddDeck(new Deck { Name = "White Dragons", GameplayTypeId = 1, Archetype = "Blue-Eyes" });

        Assert.Equal(3, (await archetypes.GetAllArchetype(true)).Count);
        Assert.Equal(["Blue-Eyes", "No Archetype"], Names(await archetypes.GetAllArchetypeNotSpecial(true)));
        Assert.Equal(["Blue-Eyes", "Toons"], Names(await archetypes.GetArchetypeByGameplayId(1)));
        Assert.Equal(3, (await archetypes.GetAllArchetypeByGameplayId(1)).Count);
        Assert.Equal(3, (await archetypes.GetAllArchetypeByGameplaySlug("speed-duel")).Count);
        Assert.Equal(3, (await archetypes.GetNoArchetypeByGameplaySlug("speed-duel")).Id);
        Assert.Equal(1, (await archetypes.GetArchetypeByName("Blue-Eyes")).Id);
        Assert.True((await archetypes.GetArchetypeByGameplayIdAndName(1, "Toons")).IsSpecial);
        Assert.Equal(2, (await archetypes.GetArchetypeByGameplayAndName("speed-duel", "Toons")).Id);
        Assert.Equal(["White Dragons"], (await archetypes.GetBreakDownPageByArchetypeId(1)).Decks.Select(d => d.Name));

        await archetypes.EditDeckArchetype(new DeckArchetype { Id = 2, Name = "Toon World", GamePlayTypeId = 1 });
        await archetypes.DeleteDeckArchetype(new DeckArchetype { Id = 3 });
        Assert.Equal(["Blue-Eyes", "Toon World"], Names(await archetypes.GetAllArchetypeNotSpecial(false)));
        await Assert.ThrowsAsync<RpcException>(() => archetypes.GetArchetypeByGameplayIdAndName(1, "Toons"));
        await Assert.ThrowsAsync<HttpRequestException>(() => archetypes.GetArchetypeByName("nobody"));

        site.Prerender();
        Assert.Equal(["Blue-Eyes", "Toon World"], Names(await archetypes.GetArchetypeByGameplayId(1)));
        Assert.Equal(2, (await archetypes.GetAllArchetypeByGameplaySlug("speed-duel")).Count);
        Assert.Equal(2, (await archetypes.GetArchetypeByGameplayIdAndName(1, "Toon World")).Id);
        Assert.Equal(1, (await archetypes.GetArchetypeByGameplayAndName("speed-duel", "Blue-Eyes")).Id);
    }

    [Fact]
    public async Task ArchetypeCaches()
    {
        using var site = await Site.SpeedDuel();
        var archetypes = await Archetypes(site);
        Assert.Equal(2, (await archetypes.GetArchetypeByGameplayId(1)).Count);
        Assert.Equal(3, (await archetypes.GetAllArchetypeByGameplaySlug("speed-duel")).Count);
        await archetypes.AddDeckArchetype(new DeckArchetype { Name = "Dark Magician", GamePlayTypeId = 1 });
        Assert.Equal(2, (await archetypes.GetArchetypeByGameplayId(1)).Count);
        Assert.Equal(3, (await archetypes.GetAllArchetypeByGameplaySlug("speed-duel")).Count);

        var storage = site.Get<ILocalStorage>();
        await storage.SetItem("GetArchetypeByGameplayId-1-SetTime-24", DateTime.Now.AddHours(-24));
        await storage.SetItem("GetAllArchetypeByGameplaySlug-speed-duel-SetTime-2", DateTime.Now.AddHours(-2));
        Assert.Equal(3, (await archetypes.GetArchetypeByGameplayId(1)).Count);
        Assert.Equal(4, (await archetypes.GetAllArchetypeByGameplaySlug("speed-duel")).Count);

        site.Factory.Dispose();
        Assert.Empty(await archetypes.GetAllArchetypeByGameplayId(1));
        foreach (var write in new Func<Task>[] { () => archetypes.AddDeckArchetype(new DeckArchetype { Name = "Lost" }), () => archetypes.EditDeckArchetype(new DeckArchetype { Id = 1 }),
            () => archetypes.DeleteDeckArchetype(new DeckArchetype { Id = 1 }) })
        {
            await Assert.ThrowsAnyAsync<Exception>(write);
        }
    }

    [Fact]
    public async Task Boxes()
    {
        using var site = await Site.SpeedDuel();
        var boxes = site.Get<IBoxService>();
        await boxes.AddBoxType(new BoxType { Name = "Booster" });
        await boxes.AddBoxType(new BoxType { Name = "Structure" });
        await boxes.AddBox(new ManageBoxModel { Box = new Box { Name = "Legend of Blue Eyes", GameplayTypeId = 1, BoxTypeId = 1 } });
        await boxes.AddBox(new ManageBoxModel { Box = new Box { Name = "Starter Deck Yugi", GameplayTypeId = 1, BoxTypeId = 2 } });
        await boxes.AddBox(new ManageBoxModel { Box = new Box { Name = "Rush Pack", GameplayTypeId = 2, BoxTypeId = 1 } });
        var cards = site.Get<ICardService>();
        await cards.AddNewCard(new Card { Name = "Blue-Eyes White Dragon", BoxId = 1 });
        await cards.AddNewCard(new Card { Name = "Dark Magician", BoxId = 2 });
        await site.Get<IDeckService>().AddDeck(new Deck { GameplayTypeId = 1, Archetype = "Blue-Eyes", Cards = [new() { Id = 1 }, new() { Id = 2 }] });

        Assert.Equal(2, (await boxes.GetAllBoxType()).Count);
        Assert.Equal(2, (await boxes.GetSingleBoxTypeByName("Structure")).Id);
        Assert.Equal(3, (await boxes.GetAllBox()).Count);
        var full = (await boxes.GetAllBoxIncludeGameplayAndBoxType())[1];
        Assert.Equal(("speed-duel", "Structure"), (full.GameplayType.Slug, full.BoxType.Name));
        Assert.Equal(2, (await boxes.GetBoxListByGameplayIdForBoxPage(1)).Count);
        Assert.Equal([2], (await boxes.GetBoxListByGameplayIdAndBoxTypeId(1, 2)).Select(b => b.Id));
        Assert.Equal([1, 2], (await boxes.GetBoxListByGameplayIdAnd2BoxTypeId(1, 1, 2)).Select(b => b.Id));
        Assert.Equal([1], (await boxes.GetSearchBox("blue")).Select(b => b.Id));
        Assert.Equal(["Blue-Eyes White Dragon"], (await boxes.GetBoxDetailsPageModelByBoxName("Legend of Blue Eyes")).Cards.Select(c => c.Name));
        Assert.Equal([1, 2], (await boxes.GetPackBoxModelByDeckId(1)).Select(p => p.Box.Id));
        Assert.Equal([1, 2], (await boxes.GetPackBoxModelByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(p => p.Box.Id));

        await boxes.EditBoxType(new BoxType { Id = 2, Name = "Starter" });
        await boxes.EditBox(new ManageBoxModel { Box = new Box { Id = 3, Name = "Rush Pack 2", GameplayTypeId = 2, BoxTypeId = 1 } });
        await boxes.DeleteBox(new Box { Id = 1 });
        await boxes.DeleteBoxType(new BoxType { Id = 1 });
        Assert.Equal(["Starter"], (await boxes.GetAllBoxType()).Select(t => t.Name));
        Assert.Equal(["Starter Deck Yugi", "Rush Pack 2"], (await boxes.GetAllBox()).Select(b => b.Name));
        await Assert.ThrowsAsync<HttpRequestException>(() => boxes.GetSingleBoxTypeByName("Booster"));

        site.Prerender();
        Assert.Equal([2], (await boxes.GetPackBoxModelByDeckId(1)).Select(p => p.Box.Id));
        Assert.Equal([2], (await boxes.GetPackBoxModelByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(p => p.Box.Id));

        site.Factory.Dispose();
        foreach (var write in new Func<Task>[] { () => boxes.AddBox(new ManageBoxModel { Box = new Box { Name = "Lost" } }), () => boxes.EditBox(new ManageBoxModel { Box = new Box { Id = 2 } }),
            () => boxes.DeleteBox(new Box { Id = 2 }), () => boxes.AddBoxType(new BoxType { Name = "Lost" }) })
        {
            await Assert.ThrowsAnyAsync<Exception>(write);
        }
    }

    [Fact]
    public async Task Combos()
    {
        using var site = await Site.SpeedDuel();
        var combos = site.Get<IComboService>();
        Assert.Equal(1, (await combos.SaveCombo(new Combo { Name = "Summon", Archetype = "Blue-Eyes", GameplayTypeId = 1, DeckId = 1, CustomUserId = "kaiba", IsBreakDown = true })).Id);
        Assert.Equal(2, (await combos.SaveCombo(new Combo { Name = "Fusion", Archetype = "Blue-Eyes", GameplayTypeId = 1, DeckId = 2, CustomUserId = "kaiba" })).Id);
        await Assert.ThrowsAsync<HttpRequestException>(() => combos.SaveCombo(new Combo { Name = "Lost", GameplayTypeId = 9 }));

        for (var prerendering = 0; prerendering < 2; prerendering++)
        {
            Assert.Equal("Fusion", (await combos.GetComboById(2)).Name);
            Assert.Equal(2, (await combos.GetComboByUserId("kaiba")).Count);
            Assert.Equal(["Summon"], (await combos.GetComboByDeckId(1)).Select(c => c.Name));
            Assert.Equal(2, (await combos.GetComboByArchetypeGameplay("Blue-Eyes", "speed-duel")).Count);
            Assert.Equal("Summon", (await combos.GetBreakDownComboByArchetypeGameplay("Blue-Eyes", "speed-duel")).Name);
            Assert.Equal(0, (await combos.GetComboById(99)).Id);
            site.Prerender();
        }
    }

    [Fact]
    public async Task Comments()
    {
        using var site = new Site();
        var comments = site.Get<IEntityCommentService>();
        await comments.CreateComment(new EntityComment { Content = "Nice deck", CustomUserId = "ann", EntityId = 1, Entity = "Deck" });
        await comments.CreateComment(new EntityComment { Content = "Good guide", CustomUserId = "bob", EntityId = 1, Entity = "Guide" });
        await comments.CreateComment(new EntityComment { Content = "Agreed", CustomUserId = "bob", EntityId = 1, Entity = "Deck" });
        Assert.Equal(["Nice deck", "Agreed"], (await comments.GetComment(1, "Deck")).Select(c => c.Content));
        Assert.Equal("bob", (await comments.GetComment(1, "Guide")).Single().CustomUserId);
        site.Prerender();
        Assert.Equal(["Nice deck", "Agreed"], (await comments.GetComment(1, "Deck")).Select(c => c.Content));
        Assert.Empty(await comments.GetComment(2, "Deck"));
    }

    [Fact]
    public async Task CardStatistics()
    {
        using var site = await Site.SpeedDuel();
        var decks = site.Get<IDeckService>();
        await decks.AddDeck(new Deck { GameplayTypeId = 1, Archetype = "Blue-Eyes", Skill = "Destiny Draw", Cards = [new() { Name = "Blue-Eyes White Dragon" }, new() { Name = "Blue-Eyes White Dragon" }, new() { Name = "Polymerization" }] });
        await decks.AddDeck(new Deck { GameplayTypeId = 1, Archetype = "Blue-Eyes", Skill = "Destiny Draw", Cards = [new() { Name = "Blue-Eyes White Dragon" }] });
        await decks.AddDeck(new Deck { GameplayTypeId = 1, Archetype = "Dark Magician", Cards = [new() { Name = "Polymerization" }] });
        var statistics = site.Get<IStatisticsService>();

        Assert.Equal([("Blue-Eyes White Dragon", 2), ("Polymerization", 2)], (await statistics.GetRankingCardByGameplay("speed-duel")).Select(r => (r.Name, r.Count)));
        Assert.Equal([("Blue-Eyes White Dragon", 2, "Blue-Eyes"), ("Polymerization", 1, "Blue-Eyes")], (await statistics.GetStatisticsCardByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(s => (s.Name, s.Count, s.Archetype)));
        Assert.Equal([("Blue-Eyes", 1), ("Dark Magician", 1)], (await statistics.GetStatisticsCardDetail("Polymerization", "speed-duel")).Select(s => (s.Archetype, s.Count)));
        Assert.Equal([("Destiny Draw", 2)], (await statistics.GetStatisticsSkillByArchetypeGameplay("Blue-Eyes", "speed-duel")).Select(s => (s.Name, s.Count)));
        site.Prerender();
        Assert.Equal([("Polymerization", 1)], (await statistics.GetStatisticsCardByArchetypeGameplay("Dark Magician", "speed-duel")).Select(s => (s.Name, s.Count)));
    }
}
