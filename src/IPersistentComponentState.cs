/*
 * Component state kept across a persist step: values are stored under string keys as JSON, an
 * async callback is registered to run on persisting, and values are read back by key.
 */
using System;
using System.Threading.Tasks;

namespace InterfaceService.Services
{
    public interface IPersistentComponentState
    {
        void PersistAsJson<T>(string key, T instance);
        Microsoft.AspNetCore.Components.PersistingComponentStateSubscription RegisterOnPersisting(Func<Task> callback);
        /// <summary>
        /// When this returns false, the out value may be null, as the MaybeNullWhen(false)
        /// attribute marks.
        /// </summary>
        bool TryTakeFromJson<T>(string key, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out T instance);
    }
}
