/*
 * Transforms a string by XORing each character's code point with a repeating key. It also shows an
 * on-screen field and button that apply the transform, log the output and append it as a line to a
 * text file under the data path.
 */
using UnityEngine;
using System.IO;

public class StringEncryption : MonoBehaviour {
	
	private const string mKey = "Banana";
	
	private string mToEncrypt = "To Encrypt";
	
	public static string Encrypt(string data) {
		string result = "";
		for (int i = 0; i < data.Length; i++) {
			int codePoint = char.ConvertToUtf32(data, i);
			// Wrap brings i into the range 0 to key length minus 1, so the key repeats along the
			// string; for example, index 7 with a six-character key uses key index 1.
			codePoint = codePoint ^ char.ConvertToUtf32(mKey, Wrap(i, mKey.Length));
			result += char.ConvertFromUtf32(codePoint);
		}
		return result;
	}
	
	static int Wrap(int value, int max) {
		while (value >= max) {
			value -= max;
		}
		
		while (value < 0) {
			value += max;
		}
		return value;
	}
	
	private void OnGUI()
	{
		mToEncrypt = GUI.TextField( new Rect( Screen.width/2f - 200, Screen.height/2f - 50, 400, 100 ), mToEncrypt );
		
		if( GUI.Button( new Rect( Screen.width/2f - 50, Screen.height/2f + 50, 100, 100 ), "Encrypt" ) )
		{
			mToEncrypt = Encrypt(mToEncrypt);
			
			Debug.Log(mToEncrypt);
			
			// The second argument opens the file for appending, so each press adds one line.
			var wr = new StreamWriter(Application.dataPath + "/Encryption.txt", true);
			wr.WriteLine(mToEncrypt);
			wr.Flush();
			wr.Close();
		}
	}
}
