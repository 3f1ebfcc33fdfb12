using InterfaceService.Services;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Browser;
using ZENRETIA2.Shared;

namespace Example;

/// <summary>
/// The library's example: against the stand-in server (first argument, default
/// http://127.0.0.1:5080/) it adds two gameplay formats and reads them back.
/// </summary>
public static class Program
{
    public static async Task Main(string[] args)
    {
        var server = new Uri(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
        // The site sets _currentUrl to the page's address; the HTTP clients take its scheme, host
        // and port as their base address.
        Environment.SetEnvironmentVariable("_currentUrl", new Uri(server, "home").ToString());
        using var provider = new ServiceCollection().AddInterfaceService(server, () => new BrowserNetworkHandler(server)).BuildServiceProvider();
        var gameplay = provider.GetRequiredService<IGameplayService>();

        await gameplay.AddGameplay(new GameplayType { Name = "Speed Duel", Slug = "speed-duel", SortOrder = 2, IsShow = true });
        await gameplay.AddGameplay(new GameplayType { Name = "Master Duel", Slug = "master-duel", SortOrder = 1, IsShow = true, IsFeature = true });

        Console.WriteLine("All formats, by sort order:");
        foreach (var game in await gameplay.GetAllGamePlay())
        {
            Console.WriteLine($"  {game.SortOrder}. {game.Name} ({game.Slug})");
        }
        var fromServer = await gameplay.GetSingleGameplay("master-duel");
        var fromStorage = await gameplay.GetSingleGameplay("master-duel");
        Console.WriteLine($"By slug over gRPC: {fromServer.Name}; again from local storage: {fromStorage.Name}");
    }
}
