/*
 * Regex-based split helpers: the pattern is a regular expression, so characters such as "." or "|"
 * act as regex syntax, and the index variants return null when the index is past the last piece.
 */
using System;
using System.Text.RegularExpressions;

public static class StringUtil
{
    //返回分割数组的第index个字符串，若不存在，返回null
    public static string GetStringSplitAt(string input, string pattern, int index)
    {
        Regex regex = new Regex(pattern);
        string[] ss =regex.Split(input);
        // For example, input "a,b,c" with pattern "," and index 1 gives "b", while index 3 gives
        // null.
        if (index >= ss.Length)
        {
            return null;
        }
        return ss[index];
    }

    public static string[] Split(this string input, string pattern)
    {
        Regex r = new Regex(pattern);
        return r.Split(input);
    }
    public static string Split(this string input, string pattern, int returnStringIndex)
    {
        Regex r = new Regex(pattern);
        string[] ss = r.Split(input);
        if (returnStringIndex >= ss.Length)
            return null;
        return ss[returnStringIndex];
    }
}
