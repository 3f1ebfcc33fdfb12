/*
 * A synchronous check that reports whether rendering is a prerender.
 */
namespace InterfaceService.Services
{
    public interface IPrerenderService
    {
        bool IsPrerendering();
    }
}
