using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace ZENRETIA2.Shared;

/// <summary>
/// The ban-list status a card can have in a tournament.
/// </summary>
public enum TournamentBanlistType
{
    [Display(Name = "Forbidden")]
    Forbidden,
    [Display(Name = "Limited")]
    Limited,
    [Display(Name = "Semi-Limited")]
    SemiLimited,
    [Display(Name = "Unlimited")]
    Unlimited,
    [Display(Name = "Unprinted")]
    Unprinted
}

public static class EnumExtensions
{
    /// <summary>
    /// The member's [Display(Name = ...)], or its own name when it has none.
    /// </summary>
    public static string GetDisplayName(this Enum value)
    {
        return value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
    }

    public static int GetIntValue(this Enum value)
    {
        return Convert.ToInt32(value);
    }
}
