/*
 * Runs a Topicer and a full-screen colour overlay. While a fade runs, nothing else advances in a
 * frame. Otherwise the Topicer is driven by its mode and leaves WAIT on a left click or Return.
 * Fades lerp the overlay between two colours over a set duration, and OnGUI draws the overlay
 * before the Topicer's own GUI.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
	private float		m_fVersion = 0.5f;
	private Color		m_clrFillter = new Color( 0f, 0f, 0f, 0f );
	private float		m_FadeTime;
	private float		m_StartTime;
	private Texture2D	m_TextureFillter;
	private Color		m_clrFrom;
	private Color		m_clrTo;
	private Topicer		m_Topicer;

	public Game(){
	}

	void Awake(){
		m_Topicer = new Topicer( gameObject );
	}

	void Update(){
		// A nonzero m_FadeTime marks a fade in progress; FadeUpdate sets it back to zero when the
		// fade finishes, and that also makes Fade report false.
		if( m_FadeTime != 0 ){
			FadeUpdate();
			return;
		}

		if( m_Topicer.Mode == Topicer.MODE.BEFORE ) return;
		if( m_Topicer.Mode == Topicer.MODE.WAIT ){
			if( Input.GetMouseButtonDown( 0 ) || Input.GetKeyDown( KeyCode.Return ) ) m_Topicer.Run();
		}

		if( m_Topicer.Mode == Topicer.MODE.FADE ){
			m_Topicer.Fade();
		}

		if( m_Topicer.Mode == Topicer.MODE.END ){
			m_Topicer.End();
		}
	}

	void OnGUI(){
		if( m_clrFillter.a != 0 ){
			GUI.color = m_clrFillter;
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), m_TextureFillter );
		}
		m_Topicer.OnGUI();
	}

	public void StartTopic( Scene scene ){
		m_Topicer.Start( scene );
	}

	//  色で塗りつぶし
    public void FillScreen( Color color ){
		m_clrFillter = color;

		//  テクスチャの作成
		Destroy( m_TextureFillter );
		// The 1x1 texture is stretched over the whole screen; the old one is destroyed first so
		// repeated calls don't pile up textures.
		m_TextureFillter = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
		m_TextureFillter.SetPixel( 0, 0, m_clrFillter );
		m_TextureFillter.Apply();
	}

	//  α値でフェード
	private void FadeUpdate(){
		// Example: a 2 second fade started at time 10 gives localTime 0.5 at time 11, so the
		// colour is halfway; at time 12 or later it clamps to 1 and ends the fade.
		float localTime = ( Time.time - m_StartTime ) / m_FadeTime;
		if( localTime >= 1 ){
			localTime = 1;
			m_FadeTime = 0;
		}

		m_clrFillter = Color.Lerp( m_clrFrom, m_clrTo, localTime );
	}

	public void FadeIn( float time ){
		FadeIn( time, Color.black );
	}

	public void FadeIn( float time, Color color  ){
		//  色の接収
		m_clrTo = new Color( color.r, color.g, color.b, color.a );
		m_clrFrom = new Color( color.r, color.g, color.b, color.a );
		m_clrTo.a = 0f;
		m_FadeTime = time;
		m_StartTime = Time.time;

		Destroy( m_TextureFillter );
		m_TextureFillter = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
		m_TextureFillter.SetPixel( 0, 0, color );
		m_TextureFillter.Apply();
		return;
	}

	public void FadeOut( float time ){
		FadeOut( time, Color.black );
	}

	public void FadeOut( float time, Color color ){
		//  色の接収
		m_clrTo = new Color( color.r, color.g, color.b, color.a );
		m_clrFrom = new Color( color.r, color.g, color.b, color.a );
		m_clrFrom.a = 0f;
		m_FadeTime = time;
		m_StartTime = Time.time;

		Destroy( m_TextureFillter );
		m_TextureFillter = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
		m_TextureFillter.SetPixel( 0, 0, color );
		m_TextureFillter.Apply();
		return;
	}

	public bool Fade {
		get { return !( m_FadeTime == 0 ); }
	}

	public bool Topic {
		get { return m_Topicer.Mode != Topicer.MODE.BEFORE; }
	}

	public float Version {
		get { return m_fVersion; }
	}
}
