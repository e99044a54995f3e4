/*
 * Keeps, for the whole scene, the sprites it has placed, the GUI texts with their colours and the
 * filter rectangles with their colours. The From indexes mark where the current step's items
 * begin, so SetAlpha fades only those while earlier items keep their alpha. Sprites are child
 * objects of the given GameObject in world space, while OnGUI draws the texts and filters from the
 * lists in screen pixels. Fade must be called again and again while Mode is FADE, since only Fade
 * moves the fade forward and goes on to the next step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a topic scene for Game: its steps in order from the first up to the first empty slot. What a
/// TOPIC or FILTER step shows fades in (Mode FADE) and stays until the scene ends; a KEY_WAIT step
/// waits (Mode WAIT) for Run; after the last step Mode is END until End removes it all.
/// Areas and points are in the 540 by 960 design space; a topic's pictures and texts sit at their
/// points inside its area.
/// </summary>
public class Topicer
{
	public enum MODE { BEFORE, WAIT, FADE, END }

	private const float	FADE_TIME = 0.3f;
	private const int	ORDER = 20;

	private GameObject		m_GameObject;
	private MODE			m_Mode = MODE.BEFORE;
	private Scene			m_Scene;
	private int				m_nStep;
	private float			m_fStartTime;
	/// <summary>
	/// A white pixel that GUI.color tints to draw every filter rectangle.
	/// </summary>
	private Texture2D		m_Texture;
	//  表示中の画像、文字列、フィルター（各ステップの最初の番号から先がフェード中）
	private List<GameObject>	m_Sprite = new List<GameObject>();
	private List<TextGUI>		m_Text = new List<TextGUI>();
	private List<Color>			m_clrText = new List<Color>();
	private List<Rect[]>		m_Filter = new List<Rect[]>();
	private List<Color>			m_clrFilter = new List<Color>();
	private int				m_nSpriteFrom;
	private int				m_nTextFrom;
	private int				m_nFilterFrom;
	private float			m_fAlpha;		//  フェード中のフィルターのα

	public Topicer( GameObject gameObject ){
		m_GameObject = gameObject;
		m_Texture = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
		m_Texture.SetPixel( 0, 0, Color.white );
		m_Texture.Apply();
	}

	public MODE Mode {
		get { return m_Mode; }
	}

	public void Start( Scene scene ){
		m_Scene = new Scene( scene );
		m_nStep = 0;
		Next();
	}

	//  キー待ちの終了
	public void Run(){
		if( m_Mode == MODE.WAIT ) Next();
	}

	//  フェードイン、終われば次のステップへ
	public void Fade(){
		// 0.15 s into a step the alpha is 0.5; past 0.3 s it is held at 1, and Next starts the
		// following step in the same call.
		float localTime = ( Time.time - m_fStartTime ) / FADE_TIME;
		if( localTime > 1 ) localTime = 1;
		SetAlpha( localTime );
		if( localTime >= 1 ) Next();
	}

	//  表示したものをすべて消す
	public void End(){
		foreach( GameObject go in m_Sprite ){
			Object.Destroy( go );
		}
		m_Sprite.Clear();
		// Texts and filters are only list entries, so clearing the lists removes them from what
		// OnGUI draws.
		m_Text.Clear();
		m_clrText.Clear();
		m_Filter.Clear();
		m_clrFilter.Clear();
		m_Scene = null;
		m_Mode = MODE.BEFORE;
	}

	/// <summary>
	/// Draws the filters and texts; Game.OnGUI calls it, as GUI works only there.
	/// </summary>
	public void OnGUI(){
		for( int i = 0; i < m_Filter.Count; i++ ){
			Color clr = m_clrFilter[ i ];
			// Only filters added by the step now fading are scaled: a Per of 50 at alpha 0.4 draws
			// at 0.2.
			if( i >= m_nFilterFrom ) clr.a *= m_fAlpha;
			GUI.color = clr;
			foreach( Rect rect in m_Filter[ i ] ){
				GUI.DrawTexture( rect, m_Texture );
			}
		}
		foreach( TextGUI text in m_Text ){
			GUI.Label( text.Area, text.Text, text.Style );
		}
	}

	private void Next(){
		while( m_nStep < Scene.MAX_NUM && m_Scene.m_Step[ m_nStep ] != null ){
			// m_nStep moves past a KEY_WAIT before returning, so Run resumes with the step after
			// it.
			Step step = m_Scene.m_Step[ m_nStep++ ];
			if( step.m_nType == Step.KEY_WAIT ){
				m_Mode = MODE.WAIT;
				return;
			}
			// These are set before the step adds anything, so SetAlpha reaches only this step's
			// items; a topic that adds nothing still fades for 0.3 s.
			m_nSpriteFrom = m_Sprite.Count;
			m_nTextFrom = m_Text.Count;
			m_nFilterFrom = m_Filter.Count;
			if( step.m_nType == Step.TOPIC ) ShowTopic( step.m_Topic );
			else if( step.m_nType == Step.FILTER ) ShowFilter( step.m_Filter );
			else continue;
			m_Mode = MODE.FADE;
			m_fStartTime = Time.time;
			// Zero alpha is set at once so the new items are hidden before they are first drawn.
			SetAlpha( 0 );
			return;
		}
		m_Mode = MODE.END;
	}

	private void ShowTopic( Topic topic ){
		RECT rc = topic.m_rcArea;
		Sprite image = Resources.Load<Sprite>( topic.m_strImage );
		if( image != null ){
			//  領域いっぱいに広げる
			GameObject go = AddSprite( image, rc.left, rc.top, ORDER );
			Vector2 size = C.ConvertWorldSize( new Size( rc.Width(), rc.Height() ) );
			// Stretches the image to the area: on Program's screen, a 1 unit wide image in a 270
			// design wide area gets an x scale of 3.
			C.SetScale( go, new Vector2( size.x / image.bounds.size.x, size.y / image.bounds.size.y ) );
		}
		for( int i = 0; i < topic.PictureNum; i++ ){
			TOPIC_PICTURE picture = topic.GetPicture( i );
			Sprite sprite = Resources.Load<Sprite>( picture.strName );
			if( picture.bValid && sprite != null ){
				AddSprite( sprite, rc.left + picture.ptPos.x, rc.top + picture.ptPos.y, ORDER + 1 );
			}
		}
		for( int i = 0; i < topic.TextNum; i++ ){
			TOPIC_TEXT text = topic.GetText( i );
			if( !text.bValid ) continue;
			TextGUI textGUI = new TextGUI();
			textGUI.Text = text.strText;
			textGUI.SetArea( rc.left + text.ptPos.x, rc.top + text.ptPos.y, text.nHeight, new GUIStyle() );
			m_Text.Add( textGUI );
			m_clrText.Add( new Color( text.clrText.r / 255f, text.clrText.g / 255f, text.clrText.b / 255f ) );
		}
	}

	private GameObject AddSprite( Sprite sprite, int x, int y, int order ){
		GameObject go = new GameObject( "Topic" );
		go.transform.parent = m_GameObject.transform;
		Vector2 pos = C.ConvertWorldPos( x, y );
		C.SetObject( go, sprite, pos.x, pos.y, order, true );
		m_Sprite.Add( go );
		return go;
	}

	//  領域を色で覆う、穴あきなら穴を囲む４つの矩形で
	private void ShowFilter( Filter filter ){
		RECT rc = filter.Area;
		RECT bore = filter.BoreRect;
		List<Rect> rects = new List<Rect>();
		if( filter.Bore ){
			// For area 0,0,540,960 with bore 100,200,300,400, this gives full-width bands above
			// 200 and below 400, then the pieces from 0 to 100 and from 300 to 540 between them.
			rects.Add( DeviceRect( rc.left, rc.top, rc.right, bore.top ) );
			rects.Add( DeviceRect( rc.left, bore.bottom, rc.right, rc.bottom ) );
			rects.Add( DeviceRect( rc.left, bore.top, bore.left, bore.bottom ) );
			rects.Add( DeviceRect( bore.right, bore.top, rc.right, bore.bottom ) );
		}else{
			rects.Add( DeviceRect( rc.left, rc.top, rc.right, rc.bottom ) );
		}
		m_Filter.Add( rects.ToArray() );
		COLOR clr = filter.AreaColor;
		m_clrFilter.Add( new Color( clr.r / 255f, clr.g / 255f, clr.b / 255f, filter.Per / 100f ) );
	}

	private Rect DeviceRect( int left, int top, int right, int bottom ){
		Point pt1 = C.DevicePoint( left, top );
		Point pt2 = C.DevicePoint( right, bottom );
		return new Rect( pt1.x, pt1.y, pt2.x - pt1.x, pt2.y - pt1.y );
	}

	//  このステップで表示したもののα値
	private void SetAlpha( float a ){
		for( int i = m_nSpriteFrom; i < m_Sprite.Count; i++ ){
			C.SetAlpha( m_Sprite[ i ], a );
		}
		for( int i = m_nTextFrom; i < m_Text.Count; i++ ){
			Color clr = m_clrText[ i ];
			clr.a = a;
			m_Text[ i ].Style.normal.textColor = clr;
		}
		m_fAlpha = a;
	}
}
