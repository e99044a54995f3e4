// Stand-in for the Unity engine (not Unity's code): drawing state, no drawing. Sprites and GUI calls
// keep what they were asked to show, so that the player and the tests can read it.
namespace UnityEngine
{
	public class Sprite : Object
	{
		Bounds m_Bounds;

		internal Sprite( string name, Vector3 size ){
			this.name = name;
			m_Bounds.size = size;
		}

		public Bounds bounds { get { return m_Bounds; } }

		// A blank sprite of the rect's size, at Unity's default 100 pixels a unit.
		public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot ){
			return new Sprite( "", new Vector3( rect.width / 100, rect.height / 100, 0 ) );
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D( int width, int height, TextureFormat format, bool mipmap ){}
		public void SetPixel( int x, int y, Color color ){}
		public void Apply(){}
	}

	public static class GUI
	{
		public static Color color = Color.white;

		public static void DrawTexture( Rect position, Texture image ){ Engine.Fills.Add( ( position, color ) ); }
		public static void Label( Rect position, string text, GUIStyle style ){ Engine.Labels.Add( ( position, text, style.normal.textColor ) ); }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIContent
	{
		public string text;
		public GUIContent( string text ){ this.text = text; }
	}

	public class GUIStyle
	{
		public int fontSize = 12;
		public GUIStyleState normal = new GUIStyleState();

		// Half the font size a character, a whole one for wide (CJK) characters; a line per "\n".
		public Vector2 CalcSize( GUIContent content ){
			string[] lines = ( content.text ?? "" ).Split( '\n' );
			float width = 0;
			foreach( string line in lines ){
				float w = 0;
				foreach( char c in line ) w += c >= 0x2E80 ? fontSize : fontSize * 0.5f;
				if( w > width ) width = w;
			}
			return new Vector2( width, fontSize * lines.Length );
		}
	}
}
