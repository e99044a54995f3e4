/// <summary>
/// The user's progress as Puzzle.SaveUser writes it and LoadUser reads it; LitJson maps the public
/// fields by name.
/// </summary>
public class UserFile{
	public double m_Version;
	public string m_strUUID;
	public string m_strName;
	public bool m_bBGM;
	public bool m_bSE;
	public int[] m_nHeroRank = new int[2];
	public int[] m_nPlayNum = new int[2];
	public RankUnit[] m_Ranking = new RankUnit[30];
	public int[] m_nAddItem = new int[30];
}
