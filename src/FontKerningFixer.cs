/*
 * When the on-screen button is pressed, reads a font description text file and writes a second
 * file next to it, with one kerning line pairing mCharID with every other char entry and a final
 * line count.
 */
using System.IO;
using UnityEngine;

public class FontKerningFixer : MonoBehaviour
{
	public string mFontFilePath = "/_Master/_Font/_Shruti Bold/font_shruti_bold.txt";
	
	public string mCharID = "237";
	public int mKerning = 10;

	private StreamWriter mWriter;

	private void OnGUI()
	{
		if(GUI.Button(new Rect(0, Screen.height / 2f, Screen.width, Screen.height / 2f), "GENERATE"))
		{
			FixKerning();
		}
	}

	private void FixKerning()
	{
		if(string.IsNullOrEmpty(mCharID))
		{
			return;
		}

		// A zero amount or empty character id writes no file.
		if(mKerning == 0)
		{
			return;
		}

		var reader = new StreamReader(Application.dataPath + mFontFilePath);
		var fileContents = reader.ReadToEnd();
		reader.Close();

		var fileLines = fileContents.Split("\n"[0]);

		mWriter = new StreamWriter(Application.dataPath + mFontFilePath.Replace(".txt", string.Empty) + "GeneratedKerning.txt");

		string otherChar;
		int totalLines = 0;

		for (int i = 0; i < fileLines.Length; i++)
		{
			if (fileLines[i].Contains("char id="))
			{
				// For "char id=65   x=0" the split gives "65   x", and removing "x" leaves "65   "
				// with its spaces, which is written as it is.
				otherChar = fileLines[i].Split("="[0])[1].Replace("x", string.Empty);
				// Skips mCharID's own line; the trailing space keeps "23" from matching "237".
				if (otherChar.StartsWith(mCharID + " "))
				{
					continue;
				}
				AddKerning(otherChar);
				totalLines++;
			}
		}

		mWriter.Write("Total lines: " + totalLines);
		mWriter.Flush();
		mWriter.Close();
	}

	private void AddKerning(string otherChar)
	{
		var generationString = "kerning first=";
		generationString += mCharID;
		generationString += " second=";
		generationString += otherChar;
		generationString += " amount=";
		generationString += mKerning;

		mWriter.WriteLine(generationString);
	}
}
