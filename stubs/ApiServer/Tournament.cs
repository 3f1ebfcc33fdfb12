// Stand-in server, tournament area: api/Tournaments routes.
using ZENRETIA2.Shared;

namespace ApiServer;

public static class TournamentArea
{
    public static void MapTournament(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Tournaments");
        api.MapGet("GetBanlistByTournamentId/{id:int}", (int id) => store.Find<TournamentBanlist>(b => b.TournamentId == id)?.Cards ?? []);
        api.MapPost("SaveBanlist", (TournamentBanlist banlist) =>
        {
            if (banlist.TournamentId <= 0)
            {
                return Results.BadRequest("A ban list belongs to a tournament.");
            }
            store.Of<TournamentBanlist>().RemoveAll(b => b.TournamentId == banlist.TournamentId);
            return Results.Ok(store.Add(banlist));
        });
    }
}
