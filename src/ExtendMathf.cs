/*
 * Regex checks for text-field input plus a keyboard event filter, CanEnter, which uses IsNumber to
 * pass only digit keys.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ExtendMathf
{
    public ExtendMathf()
    {

    }

    public static bool IsNumber(string value)
    {
        // Accepts up to 60 ASCII digits; the empty string also matches.
        return Regex.IsMatch(value, @"^[0-9]{0,60}$");
    }
    public static bool IsNumberDot(string value)
    {
        // Matches digits with at most one dot; an empty string also matches.
        return Regex.IsMatch(value, @"^[0-9]*\.?[0-9]*$");
    }
    public static bool NoCharacter(string value)
    {
        // Accepts one or more CJK ideographs in U+4E00–U+9FA5, ASCII letters, digits or
        // underscores.
        return Regex.IsMatch(value, @"^[\u4E00-\u9FA5A-Za-z0-9_]+$");
    }
    public static bool CanEnter(Event e)
    {
        // Non-key events and Backspace pass; other keys pass only when their character is a digit.
        if (e.isKey)
        {
            if (e.keyCode.ToString() != "Backspace")
            {
                if (IsNumber(e.character.ToString()))
                {
                    return true;
                }
                else
                {

                    return false;
                }
            }
        }

        return true;
    }

}
