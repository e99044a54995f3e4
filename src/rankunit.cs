/*
 * One ranking entry holding a score, a mode, three bonus values and a timestamp, with a
 * constructor that copies another entry.
 */
using System;

public class RankUnit{
	public int m_nScore;
	public int m_nMode;
	public int[] m_nBonus = new int[3];
	public DateTime m_DateTime;

	public RankUnit() {
		m_nScore = 0;
	}

	public RankUnit( RankUnit unit ) {
		this.m_nScore = unit.m_nScore;
		this.m_nMode = unit.m_nMode;
		for( int i = 0; i < 3; i++ ){
			this.m_nBonus[i] = unit.m_nBonus[i];
		}
		this.m_DateTime = unit.m_DateTime;
	}
}
