/*
 * String extension helpers for object and asset names. They strip the "(Clone)" suffix, read, add
 * and remove file extensions, build lower-case names with a given extension, trim paths and
 * namespaces, and reformat casing. GetExtension's regex decides what counts as an extension for
 * HasAnyExtension and RemoveExtension.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
public static class StringUtils
{
	public static string RemoveSuffix(this string value, string suffix)
	{
		if (value.EndsWith(suffix))
		{
			value = value.Substring(0, value.Length - suffix.Length);
		}
		return value;
	}
	public static string RemoveCloneSuffix(this string value)
	{
		return value.RemoveSuffix("(Clone)");
	}
	public static bool HasAnyExtension(this string value)
	{
		return !String.IsNullOrEmpty(value.GetExtension());
	}
	public static bool HasExtension(this string value, string extension)
	{
		return value.ToLowerInvariant().EndsWith("." + extension.ToLowerInvariant());
	}
	public static bool HasPrefabExtension(this string value)
	{
		return value.HasExtension("prefab");
	}
	public static void AddExtension(GameObject go, string extension)
	{
        go.name = go.name.AddExtension(extension);
	}
	public static string AddExtension(this string value, string extension)
	{
		return value + "." + extension;	
	}
	public static string RemoveExtension(this string value)
	{
		// This cuts at the last dot, so "a.b.prefab" becomes "a.b". A name ending in a lone dot is
		// returned unchanged, because GetExtension needs a character after the dot.
		return value.HasAnyExtension() ? value.Substring(0, value.LastIndexOf('.')) : value;
	}
	public static string GetExtension(this string value)
	{
		// The match begins at the first dot and runs to the end, so "a.b.prefab" yields
		// "b.prefab".
		var regex = new Regex(@"\.(.+)$");
		var match = regex.Match(value);
		return match.Success ? match.Groups[1].Value : String.Empty;
	}
	public static string ToBundlePrefabString(this string value)
	{
		return value.ToBundleStringWithExtension("prefab");
	}
	public static bool IsPrefabString(this string value)
	{
		return value.Contains("prefab");
	}
	public static string ToBundleStringWithExtension(this string value, string extension)
	{
		// For example, "Models/Tree.FBX" with "prefab" gives "models/tree.prefab", since the whole
		// result is lower-cased.
		return value.RemoveExtension().AddExtension(extension).ToLowerInvariant();
	}
    public static string ToBabelSignalString(this string value)
    {
		if (value.Length > 8) value = value.Substring(0, 8);
        return value; 
    }

    public static T ToEnum<T>(this string strEnumValue, T defaultValue)
    {
        // Enum.IsDefined matches names exactly and case-sensitively, so unknown text returns
        // defaultValue without reaching Parse.
        if (!Enum.IsDefined(typeof(T), strEnumValue))
            return defaultValue;

        return (T)Enum.Parse(typeof(T), strEnumValue);
    }

	public static string CamelCaseToHuman(this string input)
	{
		if (string.IsNullOrEmpty(input))
			return string.Empty;

		var firstLetter = input.First().ToString();
		var capitalized = firstLetter.ToUpper() + input.Substring(1);

		// A space goes before a capitalized word that follows a run of capitals, before a capital
		// that follows a non-capital, and after a letter followed by a non-letter. "HTTPServerV2"
		// becomes "HTTP Server V 2".
		var regex = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);

		return regex.Replace(capitalized, " ");
	}
	public static string RemovePath(this string value)
	{
		// LastIndexOf gives -1 when there is no slash, and the +1 then keeps the whole string.
		return value.Substring(value.LastIndexOf("/")+1);
	}
	public static string RemoveAllCaps(this string value)
	{
		value = value.ToLowerInvariant();
		var splitted = value.Split(new []{'_'});
		// Each underscore-separated part is capitalized and followed by an underscore, and the
		// trailing underscore is cut below. "MAX_SPEED" gives "Max_Speed".
		value = splitted.Aggregate(string.Empty, (current, s) => current + (s.FirstToCapital() + "_"));
		return value.Substring(0, value.Length - 1);
	}
	public static string FirstToCapital(this string value)
	{
		if (value.Length > 1)
			return value.Substring(0,1).ToUpperInvariant() + value.Substring(1, value.Length - 1);
		return value.ToUpperInvariant();
	}
	public static string RemoveNamespaceFromClassName(this string className)
	{
        return GetLastSubstring(className, '.');
	}
	public static string GetLastSubstring(string s, char separator)
	{
		if (string.IsNullOrEmpty(s))
			return s;
		// Without the separator, the whole string is the last part. "Game.Player" gives "Player",
		// and "Player" stays "Player".
		var paths = s.Split(separator);
		var length = paths.Length;

		if (length == 0)
			return s;
		
		return paths[length - 1];
	}
}
