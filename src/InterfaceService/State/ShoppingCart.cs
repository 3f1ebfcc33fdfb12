/*
 * Relays cart changes to subscribers through an async event. Each of the three methods walks the
 * OnMessage invocation list and awaits every handler in turn, so handlers run one after another in
 * subscription order, and an exception from one stops the rest. SendMessage and RemoveMessage pass
 * the cart on unchanged, and ClearMessages passes null, which handlers must accept.
 */
using System;
using System.Threading.Tasks;
using ZENRETIA2.Shared;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;

namespace InterfaceService.State
{
    public class ShoppingCart : IShoppingCart
    {
        public  event Func<Cart, Task> OnMessage;
        public async Task SendMessage(Cart cart)
        {
            // Handlers are awaited one by one because invoking a multicast Func<Cart, Task>
            // directly would run them all but return only the last handler's Task. With no
            // subscribers, the empty collection means nothing runs.
            foreach (Func<Cart, Task> handler in OnMessage?.GetInvocationList() ?? []) await handler(cart);
        }
        public async Task RemoveMessage(Cart cart)
        {
            foreach (Func<Cart, Task> handler in OnMessage?.GetInvocationList() ?? []) await handler(cart);
        }
        public async Task ClearMessages()
        {
            foreach (Func<Cart, Task> handler in OnMessage?.GetInvocationList() ?? []) await handler(null);
        }
    }

}
