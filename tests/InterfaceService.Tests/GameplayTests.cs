/*
 * Runs the gameplay service against an in-memory server built by Site. It adds entries, then reads
 * them back through the list, slug, shown and featured queries. It then edits and deletes, and
 * checks what each read returns afterwards. A second test switches the site to server prerendering
 * and checks that reads still answer while nothing is written to browser local storage.
 */
using Grpc.Core;
using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class GameplayTests
{
    [Fact]
    public async Task GameplayFormats()
    {
        using var site = new Site();
        var gameplay = site.Get<IGameplayService>();
        await gameplay.AddGameplay(new GameplayType { Name = "Speed Duel", Slug = "speed-duel", SortOrder = 2, IsShow = true });
        await gameplay.AddGameplay(new GameplayType { Name = "Master Duel", Slug = "master-duel", SortOrder = 1, IsFeature = true });

        var all = await gameplay.GetAllGamePlay();
        // The list order differs from insertion order: master-duel, added second, is expected
        // first.
        Assert.Equal(["master-duel", "speed-duel"], all.Select(g => g.Slug));
        Assert.Equal("Speed Duel", (await gameplay.GetSingleGameplay("speed-duel")).Name);
        // The shown query returns only the entry with IsShow set, and the featured query only the
        // one with IsFeature set, so the two flags are checked apart.
        Assert.Equal(["speed-duel"], (await gameplay.GetShowGamePlay()).Select(g => g.Slug));
        Assert.Equal(["master-duel"], (await gameplay.GetFeatureGamePlay()).Select(g => g.Slug));

        // Given the order asserted above, all[1] is speed-duel; the edit changes only Name, so its
        // slug still serves the later lookup.
        var speed = all[1];
        speed.Name = "Speed Duel 2";
        await gameplay.EditGameplay(speed);
        Assert.Equal("Speed Duel 2", (await gameplay.GetAllGamePlay())[1].Name);
        // Within two hours the slug is read from local storage, not from the server.
        Assert.Equal("Speed Duel", (await gameplay.GetSingleGameplay("speed-duel")).Name);

        // master-duel was never fetched by slug, so no local copy exists; after the delete the
        // lookup reaches the server and must fail with an RpcException rather than return an empty
        // entry.
        await gameplay.DeleteGameplay(all[0]);
        Assert.Equal(["speed-duel"], (await gameplay.GetAllGamePlay()).Select(g => g.Slug));
        await Assert.ThrowsAsync<RpcException>(() => gameplay.GetSingleGameplay("master-duel"));
    }

    [Fact]
    public async Task PrerenderingReadsRestAndSkipsStorage()
    {
        using var site = new Site();
        var gameplay = site.Get<IGameplayService>();
        await gameplay.AddGameplay(new GameplayType { Name = "Rush Duel", Slug = "rush-duel", SortOrder = 1, IsShow = true });
        // From here on an HttpContext marks the page as prerendered; the entry added earlier must
        // still read back, and local storage must stay empty.
        site.Prerender();

        Assert.Equal("Rush Duel", (await gameplay.GetSingleGameplay("rush-duel")).Name);
        Assert.Equal(["rush-duel"], (await gameplay.GetShowGamePlay()).Select(g => g.Slug));
        Assert.Empty(site.Browser.LocalStorage);
    }
}
