/*
 * Cart message channel: an async event raised with a Cart, plus send, remove and clear.
 */
using System;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.State
{
    public interface IShoppingCart
    {
        /// <summary>
        /// Handlers return a Task, so the code that raises the event can await them.
        /// </summary>
        event Func<Cart, Task> OnMessage;
        Task SendMessage(Cart cart);

        Task RemoveMessage(Cart cart);

        Task ClearMessages();
    }
}
