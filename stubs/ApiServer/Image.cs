// Stand-in server, image area: the blob routes, and the stored pictures served at their own URLs.
using ZENRETIA2.Shared;

namespace ApiServer;

public static class ImageArea
{
    public static void MapImage(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Image");
        api.MapGet("GetBlogImageDirectory", () => store.Of<AzureBlob>());
        api.MapPost("UploadImage", (AzureBlob blob, HttpRequest request) =>
        {
            if (string.IsNullOrEmpty(blob.ContentType))
            {
                return Results.BadRequest("An image needs a content type.");
            }
            store.Add(blob);
            return Results.Text(blob.Url = $"{request.Scheme}://{request.Host}/storage/Images/{blob.Id}.{blob.ContentType.Split('/').Last()}");
        });
        api.MapPost("DeleteBlob", (AzureBlob blob) => store.Delete(blob));
        app.MapGet("storage/Images/{id:int}.{extension}", (int id) => store.Find<AzureBlob>(b => b.Id == id) is { } blob ? Results.Bytes(blob.ImageData, blob.ContentType) : Results.NotFound());
    }
}
