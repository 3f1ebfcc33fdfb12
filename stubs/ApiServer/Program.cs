// Stand-in for the site's server, which this repository does not hold: the web API routes
// (api/<Area>/<Action>), the gRPC-Web services and the CDN JSON files that the client library
// calls, answered from an in-memory store. Run: dotnet run --project stubs/ApiServer --urls http://127.0.0.1:5080
using ApiServer;
using Grpc.AspNetCore.Web;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton<Store>();
builder.Services.AddGrpc();

var app = builder.Build();
app.UseGrpcWeb(new GrpcWebOptions { DefaultEnabled = true });
var store = app.Services.GetRequiredService<Store>();

app.MapGameplay(store);
app.MapImage(store);
app.MapCard(store);
app.MapBanlistHistory(store);
app.MapTournament(store);
app.MapDeck(store);
app.MapArchetype(store);
app.MapBox(store);
app.MapCombo(store);
app.MapBlog(store);
app.MapGuide(store);
app.MapTier(store);
app.MapMenu(store);
app.MapCharacter(store);
app.MapUser(store);

app.Run();

public partial class Program { }
