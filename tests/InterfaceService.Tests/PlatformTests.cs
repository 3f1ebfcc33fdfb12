/*
 * Covers the smaller platform services resolved from Site: image source selection and blob
 * storage, the cart message event, the upload, app and permission answers, and the navigation
 * registration extension. The blob test uses a loopback site, which Site provides for code that
 * builds its own HttpClient.
 */
using InterfaceService.Services;
using InterfaceService.Services.Common;
using InterfaceService.State;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class PlatformTests
{
    [Fact]
    public void ImageSources()
    {
        using var site = new Site();
        var images = site.Get<IImageService>();
        byte[] data = [1, 2, 3];
        // The data URL joins the content type with the bytes in base64, so 1, 2, 3 gives AQID;
        // when either the bytes or the type is missing, the url argument comes back instead.
        Assert.Equal("data:image/png;base64,AQID", images.DecodeFile(data, "image/png", "url"));
        Assert.Equal("url", images.DecodeFile(null, "image/png", "url"));
        Assert.Equal("url", images.DecodeFile(data, null, "url"));
        // Each per-use variant returns its own fallback image when bytes or type is missing, but
        // the cart and avatar variants still encode bytes that have a null type, which leaves the
        // media type blank.
        Assert.Equal("https://via.placeholder.com/750x300", images.DecodeFileBlogPost(data, null));
        Assert.Equal("https://cdn.example/storage/Assets/skill.png", images.DecodeFileCharacterSkill(null, "image/png"));
        Assert.Equal("https://via.placeholder.com/330x80", images.DecodeFileForBrand(null, "image/png"));
        Assert.Equal("img/home/banners/banner-sm01.png", images.DecodeFileForHomeBanner(data, null));
        Assert.Equal("img/home/hero-slider/05.jpg", images.DecodeFileForHomeCarousel(null, "image/png"));
        Assert.Equal("img/home/banners/offer.jpg", images.DecodeFileForHomeAdvertise(data, null));
        Assert.Equal("img/shop/catalog/banner.jpg", images.DecodeFileForProductListAdvertise(null, "image/png"));
        Assert.Equal("https://placehold.it/100x100", images.DecodeFileForCart(null, "image/png"));
        Assert.Equal("data:;base64,AQID", images.DecodeFileForCart(data, null));
        Assert.Equal("https://cdn.example/storage/Assets/avatar.jpg", images.DecodeFileAvatar(null, "image/png"));
        Assert.Equal("data:;base64,AQID", images.DecodeFileAvatar(data, null));
        Assert.Equal("https://cdn.example/storage/Assets/avatar.png", images.DecodeFileAvatarUrl(""));
        Assert.Equal("a.png", images.DecodeFileAvatarUrl("a.png"));
        Assert.Equal("https://via.placeholder.com/750x300", images.DecodeFileBlogUrl(null));
        // The image argument is returned when url is non-empty, and an empty string when url is
        // empty.
        Assert.Equal("image", images.DecodeFileCard("image", "url"));
        Assert.Equal("", images.DecodeFileCard("image", ""));
    }

    [Fact]
    public async Task ImageBlobs()
    {
        using var site = new Site(loopback: true);
        var images = site.Get<IImageService>();
        // The returned url locates the stored blob; reading it back must give the same bytes and
        // content type.
        var url = await images.UploadImage(new AzureBlob { ImageData = [1, 2, 3], ContentType = "image/png" });
        var blob = await images.ConvertToByteArray(new AzureBlob { Url = url });
        Assert.Equal([1, 2, 3], blob.ImageData);
        Assert.Equal("image/png", blob.ContentType);

        // After DeleteBlob the directory is empty, and reading the url gives null ImageData
        // instead of throwing.
        var directory = await images.GetBlogImageDirectory();
        Assert.Equal(url, directory.Single().Url);
        await images.DeleteBlob(directory[0]);
        Assert.Empty(await images.GetBlogImageDirectory());
        Assert.Null((await images.ConvertToByteArray(new AzureBlob { Url = url })).ImageData);
    }

    [Fact]
    public async Task CartMessages()
    {
        using var site = new Site();
        var cart = site.Get<IShoppingCart>();
        // A message sent before any handler subscribes reaches no one and adds nothing to seen.
        await cart.SendMessage(new Cart());
        var seen = new List<Cart>();
        cart.OnMessage += c => { seen.Add(c); return Task.CompletedTask; };
        cart.OnMessage += async c => { await Task.Delay(100); seen.Add(c); };
        var mine = new Cart();
        await cart.SendMessage(mine);
        // Both handlers run on one send, and the delayed one has finished before SendMessage
        // returns.
        Assert.Equal([mine, mine], seen);
        await cart.RemoveMessage(mine);
        await cart.ClearMessages();
        // RemoveMessage raises the event with the cart, and ClearMessages raises it with null,
        // each time to both handlers.
        Assert.Equal([mine, mine, mine, mine, null, null], seen);
    }

    [Fact]
    public async Task UploadAppAndPermissionAnswers()
    {
        using var site = new Site();
        Assert.Equal("abc", site.Get<IUploadService>().PrepareUrl("a/b/c"));
        Assert.True(await site.Get<IAppService>().IsTheSameVersion());
        Assert.Equal("https://dradanex.com/", site.Get<IAppService>().GetAppDownloadUrl());
        Assert.Null(await site.Get<IPermissionService>().OpenFilePicker());
    }

    /// <summary>
    /// Routes are read from the configured options, so the resolved service shows whether the
    /// configure delegate took effect.
    /// </summary>
    private class Navigator(IOptions<NavitationServiceOptions> options) : INavigationService
    {
        public Dictionary<string, string> Routes => options.Value.Routes;
        public void GoTo(string location) { }
    }

    [Fact]
    public void NavigationRegistration()
    {
        // The cast 42 is no defined lifetime: options are still configured, but no
        // INavigationService gets registered.
        foreach (var lifetime in new[] { ServiceLifetime.Transient, ServiceLifetime.Scoped, ServiceLifetime.Singleton, (ServiceLifetime)42 })
        {
            var services = new ServiceCollection().AddNavigationService<Navigator>(lifetime, o => o.Routes = new() { ["home"] = "/" });
            var provider = services.BuildServiceProvider();
            Assert.Equal("/", provider.GetRequiredService<IOptions<NavitationServiceOptions>>().Value.Routes["home"]);
            var registered = services.SingleOrDefault(d => d.ServiceType == typeof(INavigationService));
            if (lifetime == (ServiceLifetime)42)
            {
                Assert.Null(registered);
                continue;
            }
            Assert.Equal(lifetime, registered.Lifetime);
            Assert.Equal("/", provider.GetRequiredService<INavigationService>().Routes["home"]);
        }
    }
}
