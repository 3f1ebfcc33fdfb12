using System.Text.Json;
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Infrastructure;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.JSInterop;
using Stubs.Browser;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class BrowserTests
{
    /// <summary>
    /// The state a prerendered page hands to the browser.
    /// </summary>
    private class StateStore : Dictionary<string, byte[]>, IPersistentComponentStateStore
    {
        public Task<IDictionary<string, byte[]>> GetPersistedStateAsync() => Task.FromResult<IDictionary<string, byte[]>>(this);

        public Task PersistStateAsync(IReadOnlyDictionary<string, byte[]> state)
        {
            foreach (var (key, value) in state)
            {
                this[key] = value;
            }
            return Task.CompletedTask;
        }
    }

    private class PageRenderer() : Renderer(new ServiceCollection().BuildServiceProvider(), NullLoggerFactory.Instance)
    {
        public override Dispatcher Dispatcher { get; } = Dispatcher.CreateDefault();
        protected override void HandleException(Exception exception) => throw exception;
        protected override Task UpdateDisplayAsync(in RenderBatch renderBatch) => Task.CompletedTask;
    }

    private static async Task<PersistentComponentState> Restored(StateStore store)
    {
        var manager = new ComponentStatePersistenceManager(NullLogger<ComponentStatePersistenceManager>.Instance);
        await manager.RestoreStateAsync(store);
        return manager.State;
    }

    private static Task<PersistentComponentState> Persisted(AuthUserInfo user)
    {
        return Restored(new StateStore { ["AuthUserInfo"] = JsonSerializer.SerializeToUtf8Bytes(user, JsonSerializerOptions.Web) });
    }

    [Fact]
    public async Task SignInStateAndRole()
    {
        var live = new BrowserAuthenticationStateProvider("ann", "Admin");
        var user = new AuthUserInfo { Email = "ann@site.example", Role = "Editor" };
        var auth = new BlazorAuthenticationStateProvider(live, await Persisted(user));
        Assert.Equal((true, "ann@site.example"), await auth.GetAuthenticationStateAsync());
        Assert.Equal((true, "ann"), await auth.GetAuthenticationStateAsync());
        Assert.Equal("Admin", await auth.GetRoleAsync());

        auth = new BlazorAuthenticationStateProvider(live, await Persisted(user));
        Assert.Equal("Editor", await auth.GetRoleAsync());
        Assert.Equal("Admin", await auth.GetRoleAsync());

        using var site = new Site();
        var anonymous = site.Get<IAuthenticationStateProvider>();
        Assert.Equal((false, null), await anonymous.GetAuthenticationStateAsync());
        Assert.Null(await anonymous.GetRoleAsync());
    }

    private static void Expired(DateTime time, int hour) => Assert.InRange((DateTime.Now - time).TotalHours, 2 * hour - 0.01, 2 * hour + 0.01);

    [Fact]
    public async Task LocalStorageWithExpiry()
    {
        using var site = new Site();
        var storage = site.Get<ILocalStorage>();
        await storage.SetItemWithTime("deck", new Deck { Id = 3 }, 2);
        Assert.InRange((DateTime.Now - await storage.GetItemTime("deck", 2)).TotalSeconds, 0, 5);
        Assert.Equal(3, (await storage.GetItem<Deck>("deck")).Id);
        Expired(await storage.GetItemTime("deck", 5), 5);
        Expired(await storage.GetItemTime("none", 2), 2);
        await storage.SetItemWithTime("blank", "", 2);
        Expired(await storage.GetItemTime("blank", 2), 2);
        await storage.RemoveItem("deck", 2);
        Assert.DoesNotContain(site.Browser.LocalStorage.Keys, key => key.StartsWith("deck"));
        await storage.SetItem("count", 5);
        Assert.Equal(5, await storage.GetItem<int>("count"));
        Assert.Null(await storage.GetItem<Deck>("missing"));

        // A service's cache end to end: within the window storage answers, after it the server.
        var gameplay = site.Get<IGameplayService>();
        await gameplay.AddGameplay(new GameplayType { Name = "Duel Links", Slug = "duel-links" });
        await gameplay.GetSingleGameplay("duel-links");
        await gameplay.EditGameplay(new GameplayType { Id = 1, Name = "Links", Slug = "duel-links" });
        Assert.Equal("Duel Links", (await gameplay.GetSingleGameplay("duel-links")).Name);
        await storage.SetItem("GetSingleGameplay-duel-links-SetTime-2", DateTime.Now.AddHours(-2));
        Assert.Equal("Links", (await gameplay.GetSingleGameplay("duel-links")).Name);
    }

    [Fact]
    public async Task Clipboard()
    {
        using var site = new Site();
        var clipboard = site.Get<IClipboardService>();
        await clipboard.WriteTextAsync("Dark Magician");
        Assert.Equal("Dark Magician", await clipboard.ReadTextAsync());
        site.Browser.PageFunctions.Remove("CopyToClipboard");
        await Assert.ThrowsAsync<JSException>(() => clipboard.WriteTextAsync("Kuriboh"));
    }

    [Fact]
    public async Task PersistedComponentState()
    {
        using var site = new Site();
        var state = site.Get<IPersistentComponentState>();
        state.RegisterOnPersisting(() =>
        {
            state.PersistAsJson("deck", new Deck { Id = 7 });
            return Task.CompletedTask;
        });
        var store = new StateStore();
        await site.Get<ComponentStatePersistenceManager>().PersistStateAsync(store, new PageRenderer());

        var restored = new BlazorPersistentComponentState(await Restored(store));
        Assert.True(restored.TryTakeFromJson<Deck>("deck", out var deck));
        Assert.Equal(7, deck.Id);
        Assert.False(restored.TryTakeFromJson<Deck>("deck", out _));
        Assert.False(restored.TryTakeFromJson<Deck>("other", out _));
    }
}
