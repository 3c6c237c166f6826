/*
 * Masks blocked words in text with asterisks. LoadDictionary normalizes each word to half-width
 * lowercase, adds simplified forms of words holding Chinese characters, then sorts them and groups
 * each word's remainder under its first character. Filter normalizes the input the same way and
 * looks up each character's group. CheckStr then matches the remainder while skipping characters
 * that are neither CJK ideographs nor Latin letters, and leaves the span length in the shared
 * wordlength field for Filter to mask.
 */
using System;
using System.Collections.Generic;

public class FilterHelper
{

	private Dictionary<int, WordGroup> MemoryLexicon;
	private int wordlength;
	private const char PeplaceChar = '*';

	public FilterHelper()
	{
		
		this.MemoryLexicon = new Dictionary<int, WordGroup>();
		this.MemoryLexicon.Clear();
	}

	private bool IsCHS(char character)
	{
		return character >= 0x4E00 && character <= 0x9FA5; 
	}

	private bool IsNum(char chararcter)
	{
		if((chararcter>='a' && chararcter<='z') || (chararcter>='A') && chararcter<='Z'){
			return true;
		}else{
			return false;
		}
	}

	private bool IsAlphabet(char character)
	{
		if ((character >= 'a' && character <= 'z') || (character >= 'A' && character <= 'Z')){
			return true;
		}
		return false;
	}

	private string ToDBC(string input)
	{
		char[] c = input.ToCharArray();
		for (int i = 0; i < c.Length; i++)
		{
			// The ideographic space becomes a normal space, and full-width ASCII forms shift down
			// by 65248, e.g. 'Ａ' (65313) becomes 'A' (65).
			if (c[i] == 12288)
				c[i] = (char)32;
			else if (c[i] > 65280 && c[i] < 65375)
				c[i] = (char)(c[i] - 65248);
		}
		return new string(c).ToLower();
	}

	public void LoadDictionary(string[] words)
	{
		List<string> tempList = new List<string>();
		foreach (var word in words)
		{
			string temp = word.TrimEnd('\r');
			string t2 = ToDBC(temp);
			tempList.Add(t2);
			//load Simplified Chinese
			char[] c = temp.ToCharArray();
			for (int i = 0; i < c.Length; i++)
			{
				if (IsCHS(c[i]))
				{
					// Each Chinese character in the word adds another simplified copy, so the list
					// can hold duplicates.
					t2 = CUtility.ToSimplified(t2);
					tempList.Add(ToDBC(t2));
				}
			}
		}
		//sort for find
		tempList.Sort(new Comparison<string>((key1, key2) =>
		{
			return key1.CompareTo(key2);
		}));

		int i2;
		string strWord;
		for (int i = 0; i < tempList.Count; i++)
		{
			if (tempList[i].Length > 0)
			{
				strWord = tempList[i].Substring(1);
				// Single-character words are dropped here, so they are never masked.
				if (strWord == string.Empty)
					continue;
				i2 = tempList[i][0];
				if (!MemoryLexicon.ContainsKey(i2))
				{
					MemoryLexicon.Add(i2, new WordGroup());
				}
				MemoryLexicon[i2].Add(strWord);
			}
		}
	}


	private bool CheckStr(string blackWord, string sourceText, int cursor)
	{
		
		wordlength = 0;
		int length = cursor + 1;  
		bool pass = false;
		for (int i = 0; i < blackWord.Length; i++)
		{
			int ii = 0;
			if (length >= sourceText.Length)
			{
				pass = false;
				break;
			}
			
			for (int n = length; n < sourceText.Length; n++)
			{
				if(IsCHS(sourceText[n])||IsNum(sourceText[n])||IsAlphabet(sourceText[n])){
					break;		
				}
				ii++;
				if (length + ii >= sourceText.Length)
				{
					return false;
				}
				wordlength++;
			}

			if (blackWord[i] == sourceText[length + ii])
			{
				pass = true;
			}
			else
			{
				pass = false;
				break;
			}
			length = length + 1 + ii;  
			wordlength++;
		}
		return pass;
	}

	public String Filter(String sourceText)
	{
        if (string.IsNullOrEmpty(sourceText))
            return null;

        int i = 0;
		String s2 = ToDBC(sourceText);
		char[] source = sourceText.ToCharArray();

		for (int n = 0; n < sourceText.Length; n++)
		{
			WordGroup v;
			if (MemoryLexicon.TryGetValue(s2[n], out v))
			{
				for (int m = 0; m < v.Count(); m++)
				{
					string sg = v.GetWord(m);
					if (sg.Length != 0 && !CheckStr(sg, s2, i))
						continue;
					// This masks the first character plus wordlength more, e.g. 'ab' found in
					// 'a-b' gives wordlength 2 and masks three characters; i and n then jump past
					// the span.
					for (int sgIndex = 0; sgIndex < wordlength + 1; sgIndex++)
					{
						source[sgIndex + i] = '*';
					}
					i += wordlength;
					n += wordlength;
					break;
				}
			}
			i++;
		}

		return new string(source);
	}
}
