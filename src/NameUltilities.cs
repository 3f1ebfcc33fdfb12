/*
 * Provides string extension helpers for display text and names. FixName and RevertFixName swap the
 * characters / # ? . and " for multi-character tokens and back, then trim the result. Other
 * helpers capitalize words, strip HTML tags and entities, and split a deck title at the word "giải
 * " into its tournament name and the rest.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace InterfaceService.Services;
public static class NameUltilities
{
    public static string FixName(this string name)
    {
        return name.FixNameHelper().Trim();
    }
    public static string RevertFixName(this string name)
    {
        return name.RevertFixNameHelper().Trim();
    }
    public static string FixNameHelper(this string name)
    {
        // Whitespace-only input returns empty here, while RevertFixNameHelper only returns early
        // for null or empty.
        if (string.IsNullOrWhiteSpace(name))
            return string.Empty;
        StringBuilder sb = new(name);
        // Slash is replaced first; the replacement tokens are themselves made of * and &, so the
        // reverse steps undo them in the opposite order.
        sb.Replace("/", "***");
        // Traced example: "a/b.c" becomes "a***b*$dot$*c" through the slash and dot steps, and the
        // revert steps turn it back into "a/b.c".
        sb.Replace("#", "*&*");
        sb.Replace("?", "&&&");
        sb.Replace(".", "*$dot$*");
        sb.Replace("\"", "*&doublequotes&*");
        return sb.ToString();
    }

    public static string RevertFixNameHelper(this string name)
    {
        if (string.IsNullOrEmpty(name))
            return string.Empty;
        StringBuilder sb = new(name);

        // The long quote token goes first because it contains "*&", which the later "*&*" step
        // could otherwise match partway.
        sb.Replace("*&doublequotes&*", "\"");
        sb.Replace("*$dot$*", ".");
        sb.Replace("&&&", "?");
        sb.Replace("*&*", "#");
        sb.Replace("***", "/");
        return sb.ToString();
    }
    public static string UppercaseFirst(this string s)
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // Splitting on a single space keeps empty pieces from repeated spaces and the Join
        // restores them, so "hello  world" becomes "Hello  World" with its double space intact.
        var nameFirts = s.Split(" ").ToList();
        List<string> newName = new();
        foreach (var name in nameFirts)
        {
            newName.Add(name.Length == 0 ? name : char.ToUpper(name[0]) + name.Substring(1));
        }
        return string.Join(" ", newName);
    }
    public static string RemoveHtml(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return string.Empty;
        // Entities are handled before tags are stripped: "&quot;" is dropped, "&nbsp;" becomes a
        // space and double quotes become single quotes. The lazy "<.*?>" then removes each tag
        // separately, so "<b>Hi&nbsp;there</b>" yields "Hi there".
        return Regex.Replace(s.Replace("&quot;", string.Empty).Replace("&nbsp;", " ").Replace("\"", "'"), "<.*?>", string.Empty);
    }
    public static string GetTournamentName(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return string.Empty;
        // Returns the text after the last "giải "; a title without it has no tournament name.
        var index = s.LastIndexOf("giải ");
        if (index < 0)
            return string.Empty;
        // Adding 5 skips the five characters of "giải ", so "Deck thắng giải ABC" yields "ABC".
        var result = s.Substring(index + 5);
        return result;
    }
    public static string GetDeckTitleWithOutTournament(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return string.Empty;
        var nameOfTournament = s.GetTournamentName();
        if (string.IsNullOrEmpty(nameOfTournament))
            return s;
        // Replace removes every occurrence of the tournament text, and the "giải " before it
        // stays, so "Deck giải ABC" becomes "Deck giải ".
        var result = s.Replace(nameOfTournament, string.Empty);
        return result;
    }
}
