/*
 * A character record tied to a Battle, holding a type, ID, pattern and level, with a GameObject
 * that the caller assigns.
 */
using System;
using UnityEngine;

public class Pawn
{
	private Battle		m_Battle;
	private GameObject	m_GameObject;
	
	private int			m_nType;
	private int			m_nID;
	private int			m_nPattern;
	private int			m_nLV;

	public Pawn( Battle battle, int nType ){
		m_Battle = battle;
		m_nType = nType;
		m_nID = 0;
		m_nPattern = 0;
		m_nLV = 1;
	}

	public GameObject GameObject {
		get { return m_GameObject; } set{ m_GameObject = value; }
	}

	public int Type {
		get { return m_nType; } set { m_nType = value; }
	}

	public int ID {
		get { return m_nID; } set { m_nID = value; }
	}

	public int Pattern {
		get { return m_nPattern; }
		set {
			// Setting Pattern also swaps the sprite through Battle.GetChara using the current ID,
			// so ID and GameObject must be set first.
			m_nPattern = value;
			m_GameObject.GetComponent<SpriteRenderer>().sprite = m_Battle.GetChara( m_nID, m_nPattern );
		}
	}

	public int LV {
		get { return m_nLV; } set{ m_nLV = value; }
	}
}
