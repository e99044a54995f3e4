/*
 * Holds one screen filter's settings: an area rectangle, a percentage, a colour, a bore flag with
 * its own rectangle, and three more ints. Load reads these from a binary stream in a fixed order,
 * and the copy constructor duplicates an existing filter.
 */
using System.IO;

public class Filter{
	private RECT m_rcArea;
	private int m_nPer;
	private COLOR m_clrArea;
	private bool m_bBore;
	private int m_nType;
	private RECT m_rcBore;
	private int m_nBand;
	private int m_nRound;

	public Filter(){
		m_rcArea = new RECT(0,0,C.DESIGN_CX,C.DESIGN_CY);
		m_nPer = 50;
		m_clrArea = new COLOR(0,0,0);
		m_bBore = false;
		m_nType = 0;
		m_rcBore = new RECT();
		m_nBand = 0;
		m_nRound = 0;
	}

	public Filter(Filter filter){
		m_rcArea = filter.m_rcArea.Clone();
		m_nPer = filter.m_nPer;
		m_clrArea = filter.m_clrArea.Clone();
		m_bBore = filter.m_bBore;
		m_nType = filter.m_nType;
		m_rcBore = filter.m_rcBore.Clone();
		m_nBand = filter.m_nBand;
		m_nRound = filter.m_nRound;
	}

	public RECT Area {
		get { return m_rcArea; }
	}

	public int Per {
		get { return m_nPer; }
	}

	public COLOR AreaColor {
		get { return m_clrArea; }
	}

	public bool Bore {
		get { return m_bBore; }
	}

	public RECT BoreRect {
		get { return m_rcBore; }
	}

	/// <summary>
	/// Fields must be read in exactly this order to match the stored layout; moving any line shifts
	/// every value read after it.
	/// </summary>
	public void Load( BinaryReader br ){
		m_rcArea = Conv.ReadRect( br );
		m_nPer = Conv.ReadInt( br );
		m_clrArea = Conv.ReadColor( br );
		m_bBore = Conv.ReadBool( br );
		m_nType = Conv.ReadInt( br );
		m_rcBore = Conv.ReadRect( br );
		m_nBand = Conv.ReadInt( br );
		m_nRound = Conv.ReadInt( br );
	}
}
