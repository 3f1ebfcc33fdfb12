/*
 * Each method builds a new object and copies the listed properties one to one, with no lookup or
 * validation. The list overloads run Select and then ToList, so an empty input gives an empty list
 * and a null input throws ArgumentNullException from LINQ. In the ConvertToV2 direction, null
 * strings become string.Empty, because generated protobuf setters reject null; ints and bools pass
 * through unchanged. The Combo and GameplayType list overloads call the single-item overload, so a
 * field change there is made once. The other list overloads repeat the mapping inline.
 */
using Google.Protobuf.Collections;
using ZENRETIA2.Shared.gRPCService;
using ZENRETIA2.Shared.gRPCService.V3;
using ZENRETIA2.Shared.gRPCService.V4;

namespace ZENRETIA2.Shared.Extension;

/// <summary>
/// Maps gRPC messages to the shared models (ConvertToV1) and the models to gRPC messages
/// (ConvertToV2), field by field under the same names.
/// </summary>
public static class Converters
{
    /// <summary>
    /// DeckArchetypeV2 and DeckArchetypeV3 carry the same five fields, so both overloads map them
    /// identically. A field added to one message must be added to its own overload separately.
    /// </summary>
    public static DeckArchetype ConvertToV1(this DeckArchetypeV2 archetype)
    {
        return new DeckArchetype { Id = archetype.Id, Name = archetype.Name, GamePlayTypeId = archetype.GamePlayTypeId, IsSpecial = archetype.IsSpecial, IsNoArchetype = archetype.IsNoArchetype };
    }

    public static DeckArchetype ConvertToV1(this DeckArchetypeV3 archetype)
    {
        return new DeckArchetype { Id = archetype.Id, Name = archetype.Name, GamePlayTypeId = archetype.GamePlayTypeId, IsSpecial = archetype.IsSpecial, IsNoArchetype = archetype.IsNoArchetype };
    }

    public static List<Card> ConvertToV1(this List<CardV4> cards)
    {
        return cards.Select(c => new Card { Id = c.Id, Name = c.Name, Desc = c.Desc, Views = c.Views, Archetype = c.Archetype, BoxId = c.BoxId, EnglishDesc = c.EnglishDesc, BanList = c.BanList, DuelLinksBanList = c.DuelLinksBanList, MasterDuelBanList = c.MasterDuelBanList }).ToList();
    }

    public static List<StatisticsCard> ConvertToV1(this List<StatisticsCardV4> cards)
    {
        return cards.Select(c => new StatisticsCard { Name = c.Name, Count = c.Count, Archetype = c.Archetype }).ToList();
    }

    public static Combo ConvertToV1(this ComboV2 combo)
    {
        return new Combo { Id = combo.Id, Name = combo.Name, Content = combo.Content, Archetype = combo.Archetype, GameplayTypeId = combo.GameplayTypeId, DeckId = combo.DeckId, CustomUserId = combo.CustomUserId, IsBreakDown = combo.IsBreakDown };
    }

    public static List<Combo> ConvertToV1(this List<ComboV2> combos)
    {
        return combos.Select(c => c.ConvertToV1()).ToList();
    }

    /// <summary>
    /// This overload takes a protobuf RepeatedField rather than a List. The gRPCService prefix
    /// tells the message apart from the shared EntityComment model of the same name.
    /// </summary>
    public static List<EntityComment> ConvertToV1(this RepeatedField<gRPCService.EntityComment> comments)
    {
        return comments.Select(c => new EntityComment { Content = c.Content, CustomUserId = c.CustomUserId, EntityId = c.EntityId, Entity = c.Entity }).ToList();
    }

    public static GameplayTypeV2 ConvertToV2(this GameplayType game)
    {
        return new GameplayTypeV2 { Id = game.Id, Name = game.Name ?? string.Empty, Slug = game.Slug ?? string.Empty, SortOrder = game.SortOrder, IsShow = game.IsShow, IsFeature = game.IsFeature };
    }

    public static IList<GameplayTypeV2> ConvertToV2(this List<GameplayType> games)
    {
        return games.Select(g => g.ConvertToV2()).ToList();
    }

    public static IList<MenuSelectionV2> ConvertToV2(this List<MenuSelection> menus)
    {
        // Only GameplayTypeId crosses over. The MenuSelection.GameplayType object has no
        // counterpart here and is dropped.
        return menus.Select(m => new MenuSelectionV2 { Id = m.Id, Name = m.Name ?? string.Empty, Url = m.Url ?? string.Empty, GameplayTypeId = m.GameplayTypeId, IsHot = m.IsHot }).ToList();
    }

    public static IList<GuideTopicV2> ConvertToV2(this List<GuideTopic> topics)
    {
        return topics.Select(t => new GuideTopicV2 { Id = t.Id, Name = t.Name ?? string.Empty, Slug = t.Slug ?? string.Empty, GameplayTypeId = t.GameplayTypeId, Archetype = t.Archetype ?? string.Empty, DeckId = t.DeckId, CustomUserId = t.CustomUserId ?? string.Empty, View = t.View, IsEnglish = t.IsEnglish }).ToList();
    }
}
