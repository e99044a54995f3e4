/*
 * Draws an integer of up to five digits, one sprite object per digit, picked from ten digit
 * sprites. The constructor creates the digit objects once under a Num child of the parent. Ready
 * must load the ten sprites before SetNum is called; SetNum lays out the positions, scales each
 * digit to the requested size and shows only the digits needed. SetMove then makes Update slide
 * the digits vertically and hide them when the time is up.
 */
using UnityEngine;

public class NumSPT
{
	private const int MAX_DIGIT = 5;

	private GameObject[] m_GameObject;
	private Sprite[] m_Sprite;
	private Vector2 m_vtScale;
	private Vector2[] m_vtPos;

	private int m_nDigit;

	private bool m_bMove;
	private float m_fMove;
	private float m_fTime;
	private float m_fStart;
	private float m_fPre;
	private Vector2 m_vtTemp;

	public NumSPT( GameObject parent ){

		string szObject;
		GameObject groupObject;
		
		Transform findObject = parent.transform.FindChild( "Num" );
		if( findObject == null ){
			groupObject = new GameObject( "Num" );
			groupObject.transform.parent = parent.transform;
		}else{
			groupObject = findObject.gameObject;
		}
		
		m_GameObject = new GameObject[ MAX_DIGIT ];
		m_Sprite = new Sprite[ 10 ];
		m_vtPos = new Vector2[ MAX_DIGIT ];
		for( int i = 0; i < MAX_DIGIT; i++ ){
			szObject = "Num" + i;
			
			m_GameObject[ i ] = new GameObject( szObject );
			m_GameObject[ i ].transform.parent = groupObject.transform;
			m_GameObject[i].AddComponent<SpriteRenderer>().sprite = null;
			m_GameObject[i].GetComponent<SpriteRenderer>().enabled = false;
			m_vtPos[ i ] = new Vector2( 0, 0 );
		}

		m_bMove = false;
		m_fMove = 0;
		m_fTime = 0;
		m_fStart = 0;
		m_vtTemp = new Vector2( 0, 0 );
	}

	//  オーダーの設定
	public void SetOrder( int order ){
		for( int i = 0; i < MAX_DIGIT; i++ ){
			m_GameObject[ i ].GetComponent<SpriteRenderer>().sortingOrder = order;
		}
	}

	public void SetAlpha( float a ){
		for( int i = 0; i < MAX_DIGIT; i++ ){
			C.SetAlpha( m_GameObject[ i ], a );
		}
	}

	public void Ready( string str ){
		// At least ten sprites must load, in digit order from 0 to 9, because SetNum uses a
		// digit's value as its index.
		m_Sprite = Resources.LoadAll<Sprite>( "Num/" + str );
		Ready( m_Sprite );
	}

	public void Ready( Sprite[] sprite ){
		for( int i = 0; i < 10; i++ ){
			m_Sprite[ i ] = sprite[ i ];
		}
	}

	public bool Update(){
		if( !m_bMove ) return false;

		// Positions are updated at most about every 0.01 seconds, but the move is still reported
		// as running.
		if( Time.time - m_fPre < 0.01 ) return true;

		float localTime = ( Time.time - m_fStart ) / m_fTime;
		if( localTime > 1.0f ) localTime = 1.0f;

		// The offset grows linearly, so moving 40 units over 2 seconds gives 20 after 1 second,
		// added to each digit's base y.
		float move = m_fMove * localTime;
		m_fPre = Time.time;
		for( int i = 0; i < m_nDigit; i++ ){
			m_vtTemp.x = m_vtPos[ i ].x;
			m_vtTemp.y = m_vtPos[ i ].y + move;
			C.SetPosition( m_GameObject[ i ], m_vtTemp.x, m_vtTemp.y );
		}

		// The digits are hidden once the move completes, so a move also makes the number
		// disappear.
		if( localTime >= 1.0f ){
			m_bMove = false;
			EraseNum();
			return false;
		}

		return true;
	}

	public void SetMove( float move, float time ){
		m_bMove = true;
		m_fMove = move;
		m_fTime = time;
		m_fStart = Time.time;
		m_fPre = Time.time;
	}

	public void SetNum( int num, Point point, Size size, int nPos ){
		Vector2 pos = C.ConvertWorldPos( point.x, point.y );
		Vector2 siz = C.ConvertWorldSize(size);
		SetNum( num, pos, siz, nPos );
	}

	public void SetNum( int num, Point point, Size size ){
		SetNum( num, point, size, 0 );
	}

	public void SetNum( int num, Vector2 point, Vector2 size, int nPos ){
		m_bMove = false;
		string s = num.ToString();
		m_nDigit = s.Length;
		C.ASSERT( m_nDigit <= MAX_DIGIT );

		// The scale comes from the bounds of the 0 sprite, so all ten sprites are treated as
		// having its size.
		Bounds bounds = m_Sprite[ 0 ].bounds;
		m_vtScale = new Vector2( size.x / bounds.size.x, size.y / bounds.size.y );

		float fAll = size.x * m_nDigit;
		for( int i = 0; i < m_nDigit; i++ ){
			// nPos picks the alignment. Example for 123 with size.x 10 and point.x 100: 0 places
			// digits at 100, 110 and 120; 1 fills leftward so the number ends at the point, giving
			// 70, 80 and 90; 2 centres them at 85, 95 and 105.
			if( nPos == 0 ){
				m_vtPos[ i ].x = point.x + size.x * i;
				m_vtPos[ i ].y = point.y;
			}
			if( nPos == 1 ){
				m_vtPos[ m_nDigit - 1 - i ].x = point.x - size.x * ( i + 1 );
				m_vtPos[ m_nDigit - 1 - i ].y = point.y;
			}
			if( nPos == 2 ){
				m_vtPos[ i ].x = point.x + size.x * i - fAll / 2;
				m_vtPos[ i ].y = point.y;
			}
		}

		// All five objects are hidden first so that digits left over from a longer previous number
		// disappear.
		for( int i = 0; i < MAX_DIGIT; i++ ){
			m_GameObject[ i ].GetComponent<SpriteRenderer>().enabled = false;
		}
		
		int d;
		for( int i = 0; i < m_nDigit; i++ ){
			d = int.Parse( string.Empty + s[ i ] );
			C.ASSERT( d >= 0 && d < 10 );
			C.SetObject( m_GameObject[ i ], m_Sprite[ d ], m_vtPos[ i ].x, m_vtPos[ i ].y, 0, true );
			m_GameObject[ i ].transform.localScale = m_vtScale;
		}
	}

	public void SetNum( int num, Vector2 point, Vector2 size ){
		SetNum( num, point, size, 0 );
	}

	public void SetNumRight( int num, Point point, Size size ){
		SetNum( num, point, size, 1 );
	}

	public void SetNumRight( int num, Vector2 point, Vector2 size ){
		SetNum( num, point, size, 1 );
	}

	public void SetNumCenter( int num, Point point, Size size ){
		SetNum( num, point, size, 2 );
	}

	public void SetNumCenter( int num, Vector2 point, Vector2 size ){
		SetNum( num, point, size, 2 );
	}

	public void EraseNum()
	{
		m_bMove = false;
		for( int i = 0; i < MAX_DIGIT; i++ ){
			m_GameObject[ i ].GetComponent<SpriteRenderer>().enabled = false;
		}
	}
}
