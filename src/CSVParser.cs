/*
 * Loads a language sheet from a Resources text asset and parses it into a key-to-text dictionary.
 * If the requested asset is missing it falls back to the English one. The name of the language
 * actually loaded is stored under the LanguageInUse key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CSVParser
{
	private const string LanguagePath = "/_Master/_Script/_NeoInternationalization/Resources/";
	public const string DefaultLanguage = "English";
	
	public static Dictionary<string, string> Load(string language)
	{
		TextAsset asset = Resources.Load(language) as TextAsset;

		if (asset == null)
		{
			language = DefaultLanguage;
			asset = Resources.Load(language) as TextAsset;
		}
		
        byte[] data = asset.bytes;
        UTF8Encoding utf8 = new UTF8Encoding();
        string contents = utf8.GetString(data);

        Dictionary<string, string> languageSheet = parseLanguage(contents);
        languageSheet.Add("LanguageInUse", language);
        return languageSheet; 
	}

    
    
     
	public static Dictionary<string, string> parseLanguage(string fromString)
	{
		Dictionary<string, string> returnDic = new Dictionary<string, string>();
        
		string[] rows = fromString.Split("\n"[0]);
        
		string[] columns = new string[2];
		char[] charSplit = ";".ToCharArray();
        
        for (int i = 0; i < rows.Length; i++)
        {
			if (string.IsNullOrEmpty(rows[i]))
			{
				continue;
			}
			// Quotes are stripped and a row needs exactly one semicolon, so other rows are
			// skipped. The first occurrence of a key wins, and Trim also drops a trailing carriage
			// return.
			columns = rows[i].Replace("\"", "").Replace("\n", "").Split(charSplit);
			if (columns.Length == 2 && !returnDic.ContainsKey(columns[0].Trim()))
			{
                returnDic.Add(columns[0].Trim(), columns[1].Trim());
			}
        }
        return returnDic;
    }
}
