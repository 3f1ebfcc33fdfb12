/*
 * Every call goes straight to the injected PersistentComponentState, which SiteWiring registers as
 * the ComponentStatePersistenceManager's State. All instances therefore read and write that one
 * store.
 */
using Microsoft.AspNetCore.Components;

namespace InterfaceService.Services
{
    /// <summary>
    /// The web's IPersistentComponentState: hands each member on to Blazor's
    /// PersistentComponentState.
    /// </summary>
    public class BlazorPersistentComponentState : IPersistentComponentState
    {
        private readonly PersistentComponentState _persistentComponentState;

        public BlazorPersistentComponentState(PersistentComponentState persistentComponentState)
        {
            _persistentComponentState = persistentComponentState;
        }

        public void PersistAsJson<T>(string key, T instance)
        {
            _persistentComponentState.PersistAsJson(key, instance);
        }

        public PersistingComponentStateSubscription RegisterOnPersisting(Func<Task> callback)
        {
            return _persistentComponentState.RegisterOnPersisting(callback);
        }

        /// <summary>
        /// When this returns false, instance may be null or default, as MaybeNullWhen(false)
        /// states. Blazor removes a key once it is taken, so a second call for the same key returns
        /// false.
        /// </summary>
        public bool TryTakeFromJson<T>(string key, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out T instance)
        {
            return _persistentComponentState.TryTakeFromJson(key, out instance);
        }
    }
}
