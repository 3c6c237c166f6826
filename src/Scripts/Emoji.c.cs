/*
 * Reports whether a string contains a surrogate code unit or a character from U+2702 to U+27B0;
 * the pattern list is built on the first call, and the check stops at the first match.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
public class Emoji
{
	private static List<string> patterns;
    public static bool isEmoji(string s)
    {
		if (patterns == null)
		{
			patterns = new List<string>();
			patterns.Add("\\p{Cs}");
			patterns.Add("[\\u2702-\\u27B0]");
		}
        bool result= false;
        for(int i = 0;i<patterns.Count;i++){
            result = Regex.IsMatch(s, patterns[i]);
            if(result){
                break;
            }
        }
		return result;
    }
}
