using System.Globalization;
using System.Net;
using System.Text;

namespace InterfaceService.Services
{
    /// <summary>
    /// Makes URL slugs from titles, and asks the server whether a slug of each kind is taken.
    /// </summary>
    public class SlugService : ISlugService
    {
        private readonly IAnonymousHttpClient _anonymousHttpClient;

        public SlugService(IAnonymousHttpClient anonymousHttpClient)
        {
            _anonymousHttpClient = anonymousHttpClient;
        }

        /// <summary>
        /// Lower-case words joined by hyphens: accents and "đ" are folded to plain letters, other
        /// signs are dropped, e.g. "Đội hình Rồng!" gives "doi-hinh-rong".
        /// </summary>
        public string URLFriendly(string title)
        {
            if (string.IsNullOrWhiteSpace(title))
            {
                return string.Empty;
            }
            var folded = title.ToLowerInvariant().Replace('đ', 'd').Normalize(NormalizationForm.FormD);
            var words = new StringBuilder();
            foreach (var c in folded)
            {
                if (char.IsLetterOrDigit(c))
                {
                    words.Append(c);
                }
                else if (char.IsWhiteSpace(c) || c == '-')
                {
                    words.Append(' ');
                }
            }
            return string.Join("-", words.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        public Task<bool> IsUniqueBlogCategory(string slug)
        {
            return IsNotFound("api/Blog/GetSingleCategoryBySlug/" + slug);
        }

        public Task<bool> IsUniquePost(string slug)
        {
            return IsNotFound("api/Blog/GetSinglePost/" + slug);
        }

        public Task<bool> IsUniqueGame(string slug)
        {
            return IsNotFound("api/Gameplay/GetSingleGameplay/" + slug);
        }

        /// <summary>
        /// A slug is unique when the server finds nothing under it.
        /// </summary>
        private async Task<bool> IsNotFound(string route)
        {
            var response = await _anonymousHttpClient.CreateAnonymousClient().GetAsync(route);
            return response.StatusCode == HttpStatusCode.NotFound;
        }
    }
}
