/*
 * Turns stored image bytes into data URIs or fallback paths for display, and wraps the image
 * endpoints for listing, uploading and deleting blobs. Most Decode methods build strings only:
 * they return a fixed fallback image when the input is missing, and otherwise a base64 data URI or
 * the given URL. Each async method except ConvertToByteArray sends through the authenticated
 * client, first filling a missing base address from "_currentUrl". ConvertToByteArray instead
 * downloads a blob's URL itself and returns the bytes with a content type taken from the file
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http.Json;
using ZENRETIA2.Shared;
using System.Net.Http;
using System.Linq;

namespace InterfaceService.Services
{
    public class ImageService : IImageService
    {
        /// <summary>
        /// Used by the list, upload and delete calls. ConvertToByteArray does not use it.
        /// </summary>
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;

        public ImageService(IAuthenticatedHttpClient httpClient)
        {
            _authenticatedHttpClient = httpClient;
        }

        /// <summary>
        /// When either the bytes or the content type is null, the caller's URL is returned
        /// unchanged. Otherwise the bytes are encoded inline. For example, bytes {1, 2, 3} with
        /// "image/png" give "data:image/png;base64,AQID".
        /// </summary>
        public string DecodeFile(byte[] imageData, string contentType, string url)
        {
            if (imageData is null || contentType is null)
            {
                return url;
            }
            // An empty array is not treated as missing. It encodes to an empty string, which gives
            // "data:image/png;base64," with no payload.
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }

        /// <summary>
        /// The same data-URI building as DecodeFile, with a fixed placeholder in place of a caller
        /// URL.
        /// </summary>
        public string DecodeFileBlogPost(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "https://via.placeholder.com/750x300";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }

        public string DecodeFileCharacterSkill(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "https://cdn.example/storage/Assets/skill.png";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }

        public string DecodeFileForBrand(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "https://via.placeholder.com/330x80";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }

        /// <summary>
        /// Only imageData is checked here. A null contentType is concatenated as an empty string,
        /// giving "data:;base64,…".
        /// </summary>
        public string DecodeFileForCart(byte[] imageData, string contentType)
        {
            if (imageData is null)
            {
                return "https://placehold.it/100x100";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }

        /// <summary>
        /// Like DecodeFileForCart, this checks only the bytes, and a missing image falls back to
        /// the default avatar.
        /// </summary>
        public string DecodeFileAvatar(byte[] imageData, string contentType)
        {
            if (imageData is null)
            {
                return "https://cdn.example/storage/Assets/avatar.jpg";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }

        /// <summary>
        /// The fallbacks for the home and catalog images are relative paths, so they resolve
        /// against the page's base address.
        /// </summary>
        public string DecodeFileForHomeBanner(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "img/home/banners/banner-sm01.png";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }



        public string DecodeFileForHomeCarousel(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "img/home/hero-slider/05.jpg";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }


        public string DecodeFileForHomeAdvertise(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "img/home/banners/offer.jpg";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }
        public string DecodeFileForProductListAdvertise(byte[] imageData, string contentType)
        {
            if (imageData is null || contentType is null)
            {
                return "img/shop/catalog/banner.jpg";
            }
            var convertedValue = Convert.ToBase64String(imageData);
            return "data:" + contentType + ";base64," + convertedValue;
        }


        /// <summary>
        /// Both null and empty URLs fall back to the default avatar. Any other string, including
        /// whitespace, is returned as is.
        /// </summary>
        public string DecodeFileAvatarUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "https://cdn.example/storage/Assets/avatar.png";
            }
            return url;

        }
        public string DecodeFileBlogUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "https://via.placeholder.com/750x300";
            }
            return url;
        }


        public string DecodeFileCard(string image, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            return image;
        }

        /// <summary>
        /// Lists the blog image blobs from the image API. A failed status or invalid JSON throws
        /// from GetFromJsonAsync.
        /// </summary>
        public async Task<List<AzureBlob>> GetBlogImageDirectory()
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            var returnValue = new List<AzureBlob>();
            if (_httpClient.BaseAddress is null)
            {
                var url = new Uri(( Environment.GetEnvironmentVariable( "_currentUrl" ) ));
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));

            }
            return await _httpClient.GetFromJsonAsync<List<AzureBlob>>("api/Image/GetBlogImageDirectory");
        }



        /// <summary>
        /// Returns the response body as a string when the upload succeeds, and null for any other
        /// status. Callers must check for null before using the result.
        /// </summary>
        public async Task<string> UploadImage(AzureBlob AzureBlob)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            if (_httpClient.BaseAddress is null)
            {
                var url = new Uri(( Environment.GetEnvironmentVariable( "_currentUrl" )) );
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));

            }

            var response = await _httpClient.PostAsJsonAsync("api/Image/UploadImage", AzureBlob);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }

            return null;
        }

        public async Task DeleteBlob(AzureBlob AzureBlob)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            if (_httpClient.BaseAddress is null)
            {
                var url = new Uri(( Environment.GetEnvironmentVariable( "_currentUrl" )) );
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));

            }

            var response = await _httpClient.PostAsJsonAsync("api/Image/DeleteBlob", AzureBlob);
            // A non-success status throws HttpRequestException, so callers learn of a failed
            // delete, unlike the unchecked posts in the guide service.
            response.EnsureSuccessStatusCode();
        }


        /// <summary>
        /// The image is fetched with a new HttpClient, outside the authenticated client.
        /// </summary>
        public async Task<AzureBlob> ConvertToByteArray(AzureBlob AzureBlob)
        {
            // On a failed status, this empty AzureBlob is returned with default fields. Even on
            // success, only ImageData and ContentType are set, and the input's Url is not copied.
            AzureBlob returnValue = new AzureBlob();

            // The client is disposed when the block ends, once the body has been read.
            using (HttpClient client = new HttpClient())
            {
                var response = await client.GetAsync(AzureBlob.Url);
                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsByteArrayAsync();
                    // The content type comes from the text after the last dot in the URL's path.
                    // For example, "a/b.png?t=1" gives "image/png". A path with no dot yields a
                    // wrong value.
                    var contentType = "image/" + new Uri(AzureBlob.Url).AbsolutePath.Split(".").LastOrDefault();
                    // ToArray copies the bytes into a new array before they are stored on the
                    // result.
                    returnValue.ImageData = body.ToArray();
                    returnValue.ContentType = contentType;
                }


            }
            return returnValue;


        }
    }
}
