/*
 * Registers a caller-chosen INavigationService implementation with the requested
 * dependency-injection lifetime, and binds NavitationServiceOptions through the options pattern so
 * they can be read as IOptions<NavitationServiceOptions>.
 */
using Microsoft.Extensions.DependencyInjection;

namespace InterfaceService.Services.Common
{
    public static class INavigationServiceExtensions
    {
        public static IServiceCollection AddNavigationService<T>(this IServiceCollection services, ServiceLifetime lifetime, Action<NavitationServiceOptions> options)
                where T : class, INavigationService
        {
            // The options delegate is registered before the lifetime branches and apart from them,
            // so it takes effect even when none of the three branches matches.
            services.Configure(options);
            if (lifetime == ServiceLifetime.Transient)
            {
                services.AddTransient<INavigationService, T>();
            }
            else if (lifetime == ServiceLifetime.Scoped)
            {
                services.AddScoped<INavigationService, T>();
            }
            else if (lifetime == ServiceLifetime.Singleton)
            {
                services.AddSingleton<INavigationService, T>();
            }
            return services;
        }
    }

    public class NavitationServiceOptions
    {
        /// <summary>
        /// Nothing assigns this here, so it stays null unless the options delegate sets it.
        /// </summary>
        public Dictionary<string, string> Routes { get; set; }
    }
}
