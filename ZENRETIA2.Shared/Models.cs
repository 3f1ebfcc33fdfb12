// Shared models of the site: what the client library sends and reads back.
namespace ZENRETIA2.Shared;

/// <summary>
/// Decks has no initializer, so a new AccountDeckModel holds null rather than an empty list until a
/// caller sets it. The same holds for every list and object property in these models, so readers
/// must allow for null.
/// </summary>
public class AccountDeckModel
{
    public List<Deck> Decks { get; set; }
}

/// <summary>
/// A user carries a single Role string here, not a set of roles. GetUserRoles likewise pairs one
/// UserId with one RoleName.
/// </summary>
public class AuthUserInfo
{
    public string Email { get; set; }
    public string Role { get; set; }
}

/// <summary>
/// ImageData holds the raw bytes and ContentType describes them. Url is a separate string, and
/// nothing in this class ties it to the bytes.
/// </summary>
public class AzureBlob
{
    public int Id { get; set; }
    public string Url { get; set; }
    public byte[] ImageData { get; set; }
    public string ContentType { get; set; }
}

public class BanListInfo
{
    public string Name { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// Each row names its card by CardName, not by card id. Status is a plain string, not the
/// TournamentBanlistType enum. CardBanlistModel pairs one ChangeLogId with a list of these rows.
/// </summary>
public class BanlistHistory
{
    public int Id { get; set; }
    public int ChangeLogId { get; set; }
    public string CardName { get; set; }
    public string Status { get; set; }
}

/// <summary>
/// Gameplay here is a string, unlike the int GameplayTypeId that most models use.
/// </summary>
public class BanlistHistoryRequest
{
    public int Id { get; set; }
    public string Gameplay { get; set; }
    public string Name { get; set; }
}

public class BlogCategory
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Slug { get; set; }
}

public class BlogComment
{
    public int Id { get; set; }
    public int BlogPostId { get; set; }
    public string Content { get; set; }
    public string CustomUserId { get; set; }
}

/// <summary>
/// BlogPost holds no body text. Content and ImageUrl live on BlogPostDetails, which points back
/// through BlogPostId and adds an IsEnglish flag, and nothing limits a post to one such row.
/// </summary>
public class BlogPost
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Slug { get; set; }
    public int CategoryId { get; set; }
    public string CustomUserId { get; set; }
    public bool IsProductionReady { get; set; }
    public int GameplayTypeId { get; set; }
}

public class BlogPostDetails
{
    public int Id { get; set; }
    public int BlogPostId { get; set; }
    public string Content { get; set; }
    public string ImageUrl { get; set; }
    public bool IsEnglish { get; set; }
}

public class BlogRightNavModel
{
    public List<BlogPost> Posts { get; set; }
    public List<BlogCategory> Categories { get; set; }
    public List<BlogTag> Tags { get; set; }
}

public class BlogTag
{
    public int Id { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// GameplayTypeId and BoxTypeId are the keys. The GameplayType and BoxType objects beside them are
/// separate properties, and nothing here keeps the two in step, so an object may be null while its
/// id is set. Character, World and MenuSelection follow the same pattern.
/// </summary>
public class Box
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int GameplayTypeId { get; set; }
    public int BoxTypeId { get; set; }
    public GameplayType GameplayType { get; set; }
    public BoxType BoxType { get; set; }
}

public class BoxDetailsPageModel
{
    public Box Box { get; set; }
    public List<Card> Cards { get; set; }
}

public class BoxType
{
    public int Id { get; set; }
    public string Name { get; set; }
}

public class BreakDownPageModel
{
    public DeckArchetype Archetype { get; set; }
    public List<Deck> Decks { get; set; }
}

/// <summary>
/// Archetype is a name string, not a DeckArchetype id. BanList, DuelLinksBanList and
/// MasterDuelBanList are three separate strings, and ConvertToV1 copies them from CardV4 as they
/// stand.
/// </summary>
public class Card
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Desc { get; set; }
    public string Archetype { get; set; }
    public int BoxId { get; set; }
    public int Views { get; set; }
    public string EnglishDesc { get; set; }
    public string BanList { get; set; }
    public string DuelLinksBanList { get; set; }
    public string MasterDuelBanList { get; set; }
}

public class CardBanlistModel
{
    public int ChangeLogId { get; set; }
    public List<BanlistHistory> BanlistHistories { get; set; }
}

public class CardDetailModel
{
    public Card Card { get; set; }
}

public class CardStatisticRecord
{
    public string Name { get; set; }
    public int Count { get; set; }
}

public class CardSuggestion
{
    public int Id { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// Cart has no members; FileResultModel is empty as well.
/// </summary>
public class Cart { }

public class Character
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int WorldId { get; set; }
    public int GameplayTypeId { get; set; }
    public World World { get; set; }
    public GameplayType GameplayType { get; set; }
}

public class CharacterDetailsModel
{
    public Character Character { get; set; }
    public List<CharacterSkill> Skills { get; set; }
}

public class CharacterSkill
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Content { get; set; }
    public int CharacterId { get; set; }
    public int GameplayTypeId { get; set; }
    public bool IsNoSkill { get; set; }
}

/// <summary>
/// Every property here has a namesake on ComboV2, and ConvertToV1 copies all eight. A property
/// added here needs a matching assignment there, or it stays at its default.
/// </summary>
public class Combo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Content { get; set; }
    public string Archetype { get; set; }
    public int GameplayTypeId { get; set; }
    public int DeckId { get; set; }
    public string CustomUserId { get; set; }
    public bool IsBreakDown { get; set; }
}

public class Competitor
{
    public int Id { get; set; }
    public int TournamentId { get; set; }
    public string Name { get; set; }
    public int Rank { get; set; }
    public int BracketPosition { get; set; }
}

public class ContactForm
{
    public string Subject { get; set; }
    public string Email { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Message { get; set; }
}

/// <summary>
/// The string Id here has the same type as every CustomUserId in these models.
/// </summary>
public class CustomUser
{
    public string Email { get; set; }
    public string Id { get; set; }
    public string UserName { get; set; }
    public string Role { get; set; }
    public string Password { get; set; }
    public int DeckNumber { get; set; }
}

public class CustomUserProfile
{
    public CustomUser CustomUser { get; set; }
    public List<Deck> Decks { get; set; }
}

/// <summary>
/// Archetype, Skill and Character are held as strings, not ids. The cards are split over three
/// lists, Cards, ExtraCards and SideCards, and each holds full Card objects rather than ids.
/// </summary>
public class Deck
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string CustomUserId { get; set; }
    public int GameplayTypeId { get; set; }
    public string Archetype { get; set; }
    public string Skill { get; set; }
    public string Character { get; set; }
    public int GuideId { get; set; }
    public int TournamentId { get; set; }
    public List<Card> Cards { get; set; }
    public List<Card> ExtraCards { get; set; }
    public List<Card> SideCards { get; set; }
}

/// <summary>
/// GamePlayTypeId is spelled with a capital P, unlike GameplayTypeId on the other models. Both
/// ConvertToV1 overloads map it under this spelling, so renaming it means changing both.
/// </summary>
public class DeckArchetype
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int GamePlayTypeId { get; set; }
    public bool IsSpecial { get; set; }
    public bool IsNoArchetype { get; set; }
}

public class DeckPackBoxModel
{
    public Box Box { get; set; }
    public List<Card> Cards { get; set; }
}

public class DeckTournamentsStatistics
{
    public string Archetype { get; set; }
    public int Count { get; set; }
}

/// <summary>
/// This model adds EnglishWord to the OldWord and NewWord pair that ReplaceWordModel holds on its
/// own.
/// </summary>
public class DoubleReplaceWordModel
{
    public string EnglishWord { get; set; }
    public string OldWord { get; set; }
    public string NewWord { get; set; }
}

/// <summary>
/// A duelist links to both TournamentId and CompetitorId. Competitor has its own TournamentId, and
/// nothing here checks that the two agree.
/// </summary>
public class Duelist
{
    public int Id { get; set; }
    public int TournamentId { get; set; }
    public int CompetitorId { get; set; }
    public string Name { get; set; }
    public string CustomUserId { get; set; }
}

/// <summary>
/// EntityComment has no Id. ConvertToV1 builds it from the gRPC message of the same name, copying
/// Content, CustomUserId, EntityId and Entity.
/// </summary>
public class EntityComment
{
    public string Content { get; set; }
    public string CustomUserId { get; set; }
    public int EntityId { get; set; }
    public string Entity { get; set; }
}

public class FileResultModel { }

/// <summary>
/// Name and Slug may be null here. ConvertToV2 turns null into an empty string before they reach
/// GameplayTypeV2, so a type with Name null arrives with Name "".
/// </summary>
public class GameplayType
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Slug { get; set; }
    public int SortOrder { get; set; }
    public bool IsShow { get; set; }
    public bool IsFeature { get; set; }
}

public class GetPostModel
{
    public string UserId { get; set; }
}

public class GetRoles
{
    public int Id { get; set; }
    public string Name { get; set; }
}

public class GetUserRoles
{
    public string UserId { get; set; }
    public string RoleName { get; set; }
}

/// <summary>
/// A Guide points to its topic through GuideTopicId. GuideDetailsModel gathers one GuideTopic with
/// its Guides and GuideCards, and GuideCard names its card by CardName rather than by id.
/// </summary>
public class Guide
{
    public int Id { get; set; }
    public int GuideTopicId { get; set; }
    public string Content { get; set; }
    public string ImageUrl { get; set; }
}

public class GuideCard
{
    public int Id { get; set; }
    public int GuideId { get; set; }
    public string CardName { get; set; }
}

public class GuideDetailsModel
{
    public GuideTopic GuideTopic { get; set; }
    public List<Guide> Guides { get; set; }
    public List<GuideCard> GuideCards { get; set; }
}

/// <summary>
/// ConvertToV2 copies all nine properties into GuideTopicV2, and Name, Slug, Archetype and
/// CustomUserId default to empty strings when null.
/// </summary>
public class GuideTopic
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Slug { get; set; }
    public int GameplayTypeId { get; set; }
    public string Archetype { get; set; }
    public int DeckId { get; set; }
    public string CustomUserId { get; set; }
    public int View { get; set; }
    public bool IsEnglish { get; set; }
}

public class LeaderBoard
{
    public string CustomUserId { get; set; }
    public int Point { get; set; }
}

public class ManageBoxModel
{
    public Box Box { get; set; }
}

public class ManageCardModel
{
    public List<Card> Cards { get; set; }
}

/// <summary>
/// ConvertToV2 carries GameplayTypeId but not this GameplayType object, so the object does not
/// reach MenuSelectionV2.
/// </summary>
public class MenuSelection
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public int GameplayTypeId { get; set; }
    public bool IsHot { get; set; }
    public GameplayType GameplayType { get; set; }
}

public class QARulling
{
    public int Id { get; set; }
    public int CardId { get; set; }
    public string CardName { get; set; }
    public string Content { get; set; }
}

/// <summary>
/// CustomUserIds has no size rule in this class, which rejects neither an empty list nor a null
/// one.
/// </summary>
public class RegisterTeamTournamentModel
{
    public int TournamentId { get; set; }
    public string TeamName { get; set; }
    public List<string> CustomUserIds { get; set; }
}

public class RegisterTournamentModel
{
    public int TournamentId { get; set; }
    public string CustomUserId { get; set; }
    public string Name { get; set; }
}

public class ReplaceWordModel
{
    public string OldWord { get; set; }
    public string NewWord { get; set; }
}

public class SelectDropDown
{
    public string Name { get; set; }
    public string Value { get; set; }
    public int Id { get; set; }
}

public class ShortBanlist
{
    public string CardName { get; set; }
    public string Status { get; set; }
}

public class SkillDetailsModel
{
    public CharacterSkill CharacterSkill { get; set; }
    public List<Character> Characters { get; set; }
}

/// <summary>
/// Unlike CardStatisticRecord, which has only Name and Count, this model adds Archetype.
/// ConvertToV1 fills all three from StatisticsCardV4.
/// </summary>
public class StatisticsCard
{
    public string Name { get; set; }
    public int Count { get; set; }
    public string Archetype { get; set; }
}

public class StatisticsSkill
{
    public string Name { get; set; }
    public int Count { get; set; }
}

public class Tier
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int GameplayTypeId { get; set; }
}

public class TierlistHistory
{
    public int Id { get; set; }
    public string Gameplay { get; set; }
    public string Name { get; set; }
    public List<Tier> Tiers { get; set; }
}

public class TournamentBanlist
{
    public int Id { get; set; }
    public int TournamentId { get; set; }
    public List<Card> Cards { get; set; }
}

public class TournamentDeck
{
    public int TournamentId { get; set; }
    public Deck Deck { get; set; }
}

public class TournamentDeckModel
{
    public Tournaments Tournament { get; set; }
    public List<Duelist> Duelists { get; set; }
}

public class TournamentDetailsPage
{
    public Tournaments Tournament { get; set; }
    public List<Competitor> Competitors { get; set; }
    public List<Duelist> Duelists { get; set; }
}

public class TournamentRequest
{
    public int TournamentId { get; set; }
}

/// <summary>
/// Count and Percent are stored side by side. Nothing here derives one from the other, so both must
/// be set.
/// </summary>
public class TournamentStatistics
{
    public int Id { get; set; }
    public int TournamentId { get; set; }
    public string Archetype { get; set; }
    public int Count { get; set; }
    public double Percent { get; set; }
}

public class TournamentTeamAndDuelistModel
{
    public List<Competitor> Competitors { get; set; }
    public List<Duelist> Duelists { get; set; }
}

/// <summary>
/// Tournaments holds one tournament together with its Competitors list. TournamentDetailsPage
/// carries a Competitors list of its own beside it, and the two are separate properties.
/// </summary>
public class Tournaments
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int TournamentsTypeId { get; set; }
    public string CustomUserId { get; set; }
    public int GameplayTypeId { get; set; }
    public bool IsActive { get; set; }
    public List<Competitor> Competitors { get; set; }
}

public class TournamentsType
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string CustomUserId { get; set; }
    public int GameplayTypeId { get; set; }
}

public class TrackingNumber
{
    public string Value { get; set; }
}

public class TranslateGuide
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Content { get; set; }
}

public class VideoGameplay
{
    public int Id { get; set; }
    public string Url { get; set; }
    public string CustomUserId { get; set; }
    public string Archetype { get; set; }
    public int GameplayTypeId { get; set; }
    public int DeckId { get; set; }
}

public class VoteRequest
{
    public int TournamentId { get; set; }
    public int CompetitorId { get; set; }
    public string CustomUserId { get; set; }
}

/// <summary>
/// VoteView reports a Count and a Name for each CompetitorId. VoteViewRequest asks only by
/// TournamentId.
/// </summary>
public class VoteView
{
    public int CompetitorId { get; set; }
    public string Name { get; set; }
    public int Count { get; set; }
}

public class VoteViewRequest
{
    public int TournamentId { get; set; }
}

public class World
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int GameplayTypeId { get; set; }
    public GameplayType GameplayType { get; set; }
}
