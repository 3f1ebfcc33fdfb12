/*
 * Turns image data into strings and manages images as blobs. The DecodeFile members take raw bytes
 * with a content type, or a URL or image string, and return a string synchronously; there is one
 * method for each target, such as brand, blog post, avatar, cart and home-page slots. The
 * AzureBlob members run asynchronously: listing, byte conversion, upload that returns a nullable
 * string, and deletion.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IImageService
{
    string DecodeFile(byte[] imageData, string contentType, string url);
    string DecodeFileCard(string image, string url);
    string DecodeFileForBrand(byte[] imageData, string contentType);
    string DecodeFileBlogPost(byte[] imageData, string contentType);
    string DecodeFileCharacterSkill(byte[] imageData, string contentType);
    string DecodeFileAvatar(byte[] imageData, string contentType);
    string DecodeFileForCart(byte[] imageData, string contentType);
    string DecodeFileForHomeBanner(byte[] imageData, string contentType);
    string DecodeFileForHomeCarousel(byte[] imageData, string contentType);
    string DecodeFileForHomeAdvertise(byte[] imageData, string contentType);
    string DecodeFileForProductListAdvertise(byte[] imageData, string contentType);
    string DecodeFileAvatarUrl(string url);
    string DecodeFileBlogUrl(string url);
    Task<List<AzureBlob>?> GetBlogImageDirectory();
    Task<AzureBlob?> ConvertToByteArray(AzureBlob AzureBlob);
    Task<string?> UploadImage(AzureBlob AzureBlob);
    Task DeleteBlob(AzureBlob AzureBlob);
}
