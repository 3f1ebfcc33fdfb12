// Stand-in server, user area: api/User routes. Users are kept by their Guid Id; roles are the ones
// the stored users hold.
using ZENRETIA2.Shared;

namespace ApiServer;

public static class UserArea
{
    public static void MapUser(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/User");
        CustomUser User(string id) => store.Find<CustomUser>(u => u.Id == id);
        IResult Change(string id, Action<CustomUser> change) => User(id) is { } user ? Results.Ok(user.With(change)) : Results.NotFound();
        TrackingNumber Add(CustomUser user) => new() { Value = store.Keep(user.With(u => u.Id = Guid.NewGuid().ToString())).Id };
        List<string> Roles() => store.Of<CustomUser>().Where(u => u.Role != null).Select(u => u.Role).Distinct().ToList();

        api.MapPost("AddCustomUser", (CustomUser user) => Add(user));
        api.MapPost("AddShopCustomUser", (CustomUser user) => Add(user));
        api.MapPost("EditCustomUser", (CustomUser user) => store.Of<CustomUser>().FindIndex(u => u.Id == user.Id) is var index && index >= 0 ? Results.Ok(store.Of<CustomUser>()[index] = user) : Results.NotFound());
        api.MapPost("ChangeUserEmail", (CustomUser user) => Change(user.Id, u => u.Email = user.Email));
        api.MapPost("ChangeUserPassword", (CustomUser user) => User(user.Id) is { } stored ? Results.Ok(new GetPostModel { UserId = stored.With(u => u.Password = user.Password).Id }) : Results.NotFound());
        api.MapPost("DeleteCustomUser", (CustomUser user) => store.Of<CustomUser>().RemoveAll(u => u.Id == user.Id));
        api.MapGet("UpdateUserDeck/{number:int}/{userId}", (int number, string userId) => Change(userId, u => u.DeckNumber = number));
        api.MapGet("GetAllUser/{isInclude:bool}", (bool isInclude) => store.Of<CustomUser>());
        api.MapGet("GetAllRole", () => Roles().Select((role, i) => new GetRoles { Id = i + 1, Name = role }).ToList());
        api.MapGet("GetUserRole", () => store.Where<CustomUser>(u => u.Role != null).Select(u => new GetUserRoles { UserId = u.Id, RoleName = u.Role }).ToList());
        api.MapGet("GetListUserInAboutPage", () => store.Where<CustomUser>(u => u.Role != null));
        api.MapGet("GetSingleUserByEmail/{email}", (string email) => store.Single<CustomUser>(u => u.Email == email));
        api.MapGet("GetUserProfile/{userId:guid}", (Guid userId) => User(userId.ToString()) is { } user ? Results.Ok(new CustomUserProfile { CustomUser = user, Decks = store.Where<Deck>(d => d.CustomUserId == user.Id) }) : Results.NotFound());
    }
}
