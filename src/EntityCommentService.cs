/*
 * Creates and reads comments attached to an entity by id over gRPC, picking one of two clients on
 * every call. When the current navigation URI satisfies IsSelroRel, the client built in the
 * constructor on its own gRPC-Web channel is used; otherwise the injected one is. Reads during
 * prerendering skip gRPC and fetch the list as JSON over HTTP from api/Comment with the anonymous
 * client, blocking until the reply arrives.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

namespace InterfaceService.Services
{
    public class EntityCommentService : IEntityCommentService
    {
        /// <summary>
        /// Injected client, used whenever the current URI does not satisfy IsSelroRel.
        /// </summary>
        private readonly ZENRETIA2.Shared.gRPCService.EntityCommentService.EntityCommentServiceClient _entityCommentService;
        /// <summary>
        /// A second client built here rather than injected. It is used only when the current URI
        /// satisfies IsSelroRel.
        /// </summary>
        private readonly ZENRETIA2.Shared.gRPCService.EntityCommentService.EntityCommentServiceClient _selrorelEntityCommentService;
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        private readonly IPrerenderService _prerenderService;
        private readonly NavigationManager _navigationManager;

        public EntityCommentService(
            ZENRETIA2.Shared.gRPCService.EntityCommentService.EntityCommentServiceClient entityCommentService,
            IAnonymousHttpClient anonymousHttpClient,
            IPrerenderService prerenderService,
            NavigationManager navigationManager)
        {
            _entityCommentService = entityCommentService;
            _anonymousHttpClient = anonymousHttpClient;
            _prerenderService = prerenderService;
            _navigationManager = navigationManager;

            // A new channel is created for each service instance, and its calls go out as gRPC-Web
            // through a fresh HttpClientHandler.
            var channel = GrpcChannel.ForAddress("https://duel-comments.example/", new GrpcChannelOptions
            {
                HttpHandler = new GrpcWebHandler(new HttpClientHandler())
            });
            _selrorelEntityCommentService = new ZENRETIA2.Shared.gRPCService.EntityCommentService.EntityCommentServiceClient(channel);
        }

        public async Task CreateComment(EntityComment entityComment)
        {
            // The client is chosen from the current URI on each call, so navigating between calls
            // can switch which one is used.
            if(_navigationManager.Uri.IsSelroRel())
            {
                // Only content, user id, entity id and entity type are copied into the gRPC
                // message, and the reply is discarded.
                _ = await _selrorelEntityCommentService.CreateCommentAsync(new ZENRETIA2.Shared.gRPCService.EntityComment
                {
                    Content = entityComment.Content,
                    CustomUserId = entityComment.CustomUserId,
                    EntityId = entityComment.EntityId,
                    Entity = entityComment.Entity
                });
            }
            else
            {
                _ = await _entityCommentService.CreateCommentAsync(new ZENRETIA2.Shared.gRPCService.EntityComment
                {
                    Content = entityComment.Content,
                    CustomUserId = entityComment.CustomUserId,
                    EntityId = entityComment.EntityId,
                    Entity = entityComment.Entity
                });
            }
        }

        public async Task<List<EntityComment>> GetComment(int deckId, string entity)
        {
            // Prerendering takes the HTTP path whatever IsSelroRel says, waiting synchronously on
            // a Task.Run request; deckId 4 and entity deck give the path api/Comment/4/deck.
            if (_prerenderService.IsPrerendering())
            {
                var client = _anonymousHttpClient.CreateAnonymousClient();
                var results = new List<EntityComment>();
                results = Task.Run(async () =>
                {
                    return await client
                        .GetFromJsonAsync<List<EntityComment>>($"api/Comment/{deckId}/{entity}");
                }).GetAwaiter().GetResult();

                return results;
            }

            // Both branches send the same RequestDeck shape and turn the reply's Comments into the
            // returned list with ConvertToV1.
            if(_navigationManager.Uri.IsSelroRel())
            {
                return (await _selrorelEntityCommentService.GetCommentAsync(new ZENRETIA2.Shared.gRPCService.RequestDeck { Id = deckId, Entity = entity })).Comments.ConvertToV1();
            }
            else
            {
                return (await _entityCommentService.GetCommentAsync(new ZENRETIA2.Shared.gRPCService.RequestDeck { Id = deckId, Entity = entity })).Comments.ConvertToV1();
            }
        }
    }
}
