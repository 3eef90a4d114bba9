// Stand-in for Unity's UI text (UnityEngine.UI.Text): holds its text; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		string mText = "";
		public string text { get { return mText; } set { mText = value ?? ""; } }
		public Color color = Color.white;
		public int fontSize = 14;
		public Font font;
	}
}
