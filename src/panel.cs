/*
 * Holds one panel's type, level, hit and check flags, and its GameObject, which the caller assigns
 * before use. SetEnemy attaches a semi-transparent child sprite to that object. SetPosition
 * records the object's current world position as InitPos.
 */
using System;
using UnityEngine;

public class Panel
{
	private GameObject	m_GameObject;
	private GameObject	m_Enemy;
	private int			m_nType;
	private int			m_nLV;
	private bool		m_bHit;
	private bool		m_bCheck;
	private Vector2		m_vtInitPos;

	public Panel( int nType ){
		m_nType = nType;
		m_nLV = 1;
		m_bHit = false;
		m_bCheck = false;
	}

	public GameObject GameObject {
		get { return m_GameObject; } set{ m_GameObject = value; }
	}

	public GameObject Enemy {
		get { return m_Enemy; } set { m_Enemy = value; }
	}

	public int Type {
		get { return m_nType; } set { m_nType = value; }
	}

	public int LV {
		get { return m_nLV; } set{ m_nLV = value; }
	}

	public bool Hit {
		get { return m_bHit; } set{ m_bHit = value; }
	}

	public bool Check {
		get { return m_bCheck; } set{ m_bCheck = value; }
	}

	public Vector2 InitPos {
		get { return m_vtInitPos; }
	}

	public Vector2 Position {
		get { return m_GameObject.transform.position; }
	}

	//  枠を作る
	public void SetEnemy( Sprite sprite ){
		// Each panel may have only one enemy child, and GameObject must already be set before this
		// is called.
		C.ASSERT( m_Enemy == null );

		//  枠の作成
		m_Enemy = new GameObject( "Enemy" );
		m_Enemy.transform.parent = m_GameObject.transform;
		C.SetObject( m_Enemy, sprite, 0, 0, 5, true );
		//  オブジェクトの座標設定
		Vector3 pos = m_Enemy.transform.localPosition;
		pos.x = 0;
		pos.y = 0;
		pos.z = 0;
		m_Enemy.transform.localPosition = pos;
		//  オブジェクトのサイズ設定
		Vector3 scale = m_Enemy.transform.localScale;
		scale.x = 1;
		scale.y = 1;
		scale.z = 1;
		m_Enemy.transform.localScale = scale;
		C.SetAlpha( m_Enemy, 0.8f );
	}

	public void SetPosition(){
		m_vtInitPos = m_GameObject.transform.position;
	}
}
