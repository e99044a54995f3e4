/*
 * Runs the puzzle scene and hands off to the battle scene, which is loaded additively alongside
 * it. Update calls one state handler per frame: title, ranking, help, or the puzzle loop START →
 * READY → NORMAL → UNION. An open yes/no dialog (m_bSelect) or text window (m_bText) takes
 * precedence and holds those handlers back. On the 6×6 board, rows fill bottom-up from three
 * queued panels. A tap flood-fills same-type neighbours, UnionPanel merges them into the tapped
 * panel, and UpdateUnion animates the level-up before gravity lets the board refill. Skills go
 * through Select/UpdateSelect and play as step sequences in UpdateNormal, sharing m_nStep and
 * m_fTime with the state handlers. User data is loaded in Start and saved by SaveUser, ranking
 * runs through a chain of Lobi callbacks, and ads come from IMobileSdkAdsUnityPlugin for Japanese
 * and an AdMob banner otherwise.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GoogleMobileAds.Api;
using Kayac.Lobi.SDK;

/**
 *  パズルシーンを管理するMonoBehaviourです。
 */
public class Puzzle : MonoBehaviour
{
	/// <summary>
	/// Board width and height in cells; m_Board is indexed [row, column] with row 0 at the bottom,
	/// and column c has world x = c + 0.5.
	/// </summary>
	public const int	PANEL_CX = 6;
	public const int	PANEL_CY = 6;
	
	/// <summary>
	/// Mode indices into the two-slot arrays m_nHeroRank and m_nPlayNum.
	/// </summary>
	public const int	NORMAL = 0;
	public const int	HARD = 1;
	public const int	BOTH = 2;
	
	/// <summary>
	/// Panel types: the four colours 0–3, BOSS for a colour panel that reached level 10, and STAR
	/// for one merged beyond it. Each value indexes m_sptPanel, and colour enemies use
	/// m_sptEnemy[type * 10 + level].
	/// </summary>
	public const int	RED = 0;
	public const int	GREEN = 1;
	public const int	CYAN = 2;
	public const int 	YELLOW = 3;
	public const int	BOSS = 4;
	public const int	STAR = 5;
	
	/// <summary>
	/// Skill indices shared by m_nSkillNum, m_Skill, m_NumSkill and the first four m_sptSkill
	/// sprites.
	/// </summary>
	public const int	SHUFFLE = 0;
	public const int	BOMB = 1;
	public const int	SEAL = 2;
	public const int	THUNDER = 3;
	
	/// <summary>
	/// Panel alpha runs linearly from INIT_ALPHA at level 1 to END_ALPHA at level 9; BOSS and STAR
	/// panels use END_ALPHA.
	/// </summary>
	public const float	INIT_ALPHA = 0.9f;
	public const float	END_ALPHA = 0.98f;
	
	/// <summary>
	/// Bomb hits exactly this many distinct cells, and m_Target holds one cross marker per hit.
	/// </summary>
	public const int	MAX_BOMB_PANEL = 5;
	
	/// <summary>
	/// Language index, also used as the sprite index in GetSprite and as the first index of
	/// m_strEnemy.
	/// </summary>
	public const int	ENGLISH = 0;
	public const int	JAPANESE = 1;
	
	/// <summary>
	/// Indices into the persisted m_nAddItem counters; InitThunder reads them to grant extra
	/// starting thunder.
	/// </summary>
	public enum ADD
	{
		CM,				// 広告
		SNS,			// SNS
		REVIEW,			// レビュー
		NORMAL_RANK5,	// Normal Rank5
		HARD_RANK5,		// Hard Rank5
		REGIST_NUM,		// 登録人数
		REGIST_DAMAGE,	// ダメージ
	}
	
	// ステート
	private enum STATE
	{
		/// <summary>
		/// READY_GAME waits for the battle scene and BATTLE hands control to it; START, READY,
		/// NORMAL and UNION make up the puzzle loop.
		/// </summary>
		READY_GAME,
		TITLE,
		RANKING,
		HELP,
		BATTLE,
		START,
		READY,
		NORMAL,
		UNION
	}
	/// <summary>
	/// Says which confirmation the dialog is asking for; the first four values match the skill
	/// constants, and UpdateSelect and UpdateNormal branch on it.
	/// </summary>
	private enum TYPE
	{
		SHUFFLE,
		BOMB,
		SEAL,
		THUNDER,
		BACK,
		GO,
		EXIT
	}
	
	private GameObject m_MainPack;
	private GameObject m_BattlePack;
	private Battle m_Battle;
	private Game m_Game;
	private STATE m_State;
	/// <summary>
	/// Sub-step and start time of whichever state or skill animation is running; DrawText also
	/// resets m_fTime.
	/// </summary>
	private int m_nStep;
	private float m_fTime;
	private int m_nMode;
	/// <summary>
	/// Set when entering BATTLE; Update starts StartBattle once the fade is over, then clears the
	/// flag.
	/// </summary>
	private bool m_bStartBattle;
	/// <summary>
	/// While either flag is set, Update runs only UpdateText or UpdateSelect, and the state
	/// handlers wait.
	/// </summary>
	private bool m_bText;
	private bool m_bSelect;
	/// <summary>
	/// Dialog result: -1 for none or pending, 0 for Yes, 1 for No. In the seal dialog, 0–3 is the
	/// chosen colour and 4 is the close icon.
	/// </summary>
	private int m_nSel = -1;
	private TYPE m_SelType = TYPE.THUNDER;
	private int m_nHelpPage;
	// image
	private GameObject m_Title;
	private GameObject m_Normal;
	private GameObject m_Hard;
	private GameObject m_NormalMsg;
	private GameObject m_HardMsg;
	private GameObject m_Fillter;
	private GameObject m_Back;
	private GameObject m_Frame;
	private GameObject m_Enemy;
	private GameObject m_Yes;
	private GameObject m_No;
	private GameObject m_Close;
	/// <summary>
	/// Small preview sprites for the three queued m_NextPanel entries.
	/// </summary>
	private GameObject[]	m_Next = new GameObject[3];
	private GameObject[]	m_Wall = new GameObject[5];
	private GameObject[]	m_Icon = new GameObject[5];
	private GameObject[]	m_Ranking = new GameObject[7];
	private GameObject[] 	m_Help = new GameObject[10];
	/// <summary>
	/// Cross markers with several uses: all five mark bomb targets, [0] also marks the thunder
	/// target, and [1] and [2] are the BGM and SE mute marks on the title icons.
	/// </summary>
	private GameObject[]	m_Target = new GameObject[MAX_BOMB_PANEL];
	/// <summary>
	/// Six slots fit the largest thunder bonus DrawText can award: HARD with enemy 20 gives (20 -
	/// 5) / 3 + 1 = 6.
	/// </summary>
	private GameObject[]	m_Bonus = new GameObject[6];
	private GameObject[] 	m_SelPanel = new GameObject[4];
	private GameObject 		m_Prefab;
	// image asset
	private Sprite[] 		m_sptPanel;
	private Sprite[] 		m_sptTitle;
	private Sprite[] 		m_sptNormal;
	private Sprite[] 		m_sptHard;
	private Sprite[] 		m_sptEnemy;
	private Sprite[] 		m_sptFrame;
	private Sprite[] 		m_sptYes;
	private Sprite[] 		m_sptNo;
	private Sprite[] 		m_sptClose;
	private Sprite[] 		m_sptSkill;
	private Sprite[] 		m_sptRanking;
	private Sprite[] 		m_sptHelp;
	private Sprite[][] 		m_sptTopic;
	// game
	private Panel[,]		m_Board = new Panel[PANEL_CY, PANEL_CX];
	/// <summary>
	/// Queued panels; CreatePanel consumes them from the lowest non-null index, and CreateNextPanel
	/// compacts them to the front.
	/// </summary>
	private Panel[]		m_NextPanel = new Panel[3];
	/// <summary>
	/// Set by TouchPanel when a non-STAR panel is tapped; m_ptTouch then holds its column in x and
	/// its row in y.
	/// </summary>
	private bool 			m_bHit;
	private Point 			m_ptTouch;
	/// <summary>
	/// Number of successful unions this game; UpdateReady uses it for the turn bonuses.
	/// </summary>
	private int				m_nUnion;
	/// <summary>
	/// In HARD mode, the colour excluded from spawns while m_nSealTurn counts down; -1 means no
	/// seal.
	/// </summary>
	private int				m_nSealColor = -1;
	private int				m_nSealTurn;
	private Panel 			m_UnionPanel;
	/// <summary>
	/// World position of the tapped panel; merged panels slide to it, and the rank badge is placed
	/// relative to it.
	/// </summary>
	private Vector2 		m_vtUnion;
	private List <Panel>	m_UnionList;
	private List <Point> 	m_BombList;
	/// <summary>
	/// Level the tapped panel climbs to in UpdateUnion: 1–10 for colour panels, 10–30 for BOSS and
	/// STAR panels.
	/// </summary>
	private int				m_nUnionLV;
	private int 			m_nMaxLV;
	private Vector2			m_vtScale = new Vector2(1.0f, 1.0f);
	private GameObject		m_Rank;
	private Sprite[] 		m_sptRank;
	private GameObject[]	m_Skill = new GameObject[4];
	private NumSPT[] 		m_NumSkill = new NumSPT[4];
	/// <summary>
	/// Remaining uses per skill; every bonus caps it at 99.
	/// </summary>
	private int[] 			m_nSkillNum = new int[4];
	private GameObject		m_Go;
	private Sprite[] 		m_sptGo;
	/// <summary>
	/// True when IsEndPanel finds no move left; RefreshGo then highlights the Go button.
	/// </summary>
	private bool			m_bFocusGo;
	// ranking
	private TouchScreenKeyboard m_Keyboard;
	/// <summary>
	/// True when the pending name update should also submit the score.
	/// </summary>
	private bool			m_bSendRanking;
	/// <summary>
	/// Set by GetRankingListCallback; UpdateRanking then restores the dimmed screen and opens the
	/// ranking view.
	/// </summary>
	private bool 			m_bFadeRanking;
	/// <summary>
	/// Set when the registration count reaches exactly 5 or 20, so the thunder message appears
	/// before the ranking view.
	/// </summary>
	private bool			m_bPlusThunder;
	// user data
	public 	int[]			m_nHeroRank = new int[2];
	public 	int[]			m_nPlayNum = new int[2];
	/// <summary>
	/// Persisted counters indexed by ADD; only the first seven slots have names.
	/// </summary>
	public 	int[]			m_nAddItem = new int[30];
	private int 			m_nLang;
	private double			m_Version = 1;
	private string 			m_strUUID;
	private string 			m_strName;
	private bool			m_bBGM = true;
	private bool			m_bSE = true;
	public	RankUnit[] 		m_RankTbl;
	// gui
	private TextGUI			m_TextGUI;
	private GUIStyle		m_styleText;
	private string			m_strText;
	/// <summary>
	/// Colour shared by the two ranking labels; its alpha dims them to 0.3 while a request is in
	/// flight.
	/// </summary>
	private Color			m_clrRanking = new Color(1, 1, 1, 1);
	private TextGUI[]		m_RankingGUI;
	private GUIStyle		m_styleRanking;
	private string[]		m_strRanking;
	/// <summary>
	/// Enemy names per language, indexed 1–20 by STAR level minus 10; index 0 is never filled.
	/// </summary>
	private string[][]		m_strEnemy;
	// lobi and admob
	private bool			m_bNormalBgm = true;
	private int				m_nIconID;
	/// <summary>
	/// Handle of the icon ad; it is hidden at start and shown after a minute of play.
	/// </summary>
	private int				m_nIconID2 = 1;
	/// <summary>
	/// Lets each animation pulse play its sound effect only once; reset when the pulse ends.
	/// </summary>
	private bool			m_bPlaySE = true;
	/// <summary>
	/// Start time of the current game, used for the icon ad delay.
	/// </summary>
	private float			m_fGameTime;
	private bool			m_bShowTopIcon;
	private const string	IMOBILE_BANNER_PID = "YOUR_IMOBILE_PUBLISHER_ID";
	private const string	IMOBILE_BANNER_MID = "YOUR_IMOBILE_MEDIA_ID";
	private const string	IMOBILE_BANNER_SID = "YOUR_IMOBILE_BANNER_SPOT_ID";
	private const string	IMOBILE_ICON_PID = "YOUR_IMOBILE_PUBLISHER_ID";
	private const string	IMOBILE_ICON_MID = "YOUR_IMOBILE_MEDIA_ID";
	private const string	IMOBILE_ICON_SID2 = "YOUR_IMOBILE_ICON_SPOT_ID";
	private BannerView		bannerView;
	/// <summary>
	/// Time of the last banner failure; while m_bFailedBanner is set, Update re-requests the banner
	/// 60 seconds later.
	/// </summary>
	private	float			m_fAdBannerTime;
	private	bool			m_bFailedBanner;
		
	/** 
	 *  言語を取得します。
	 *  @return 言語
	 *  @see #ENGLISH
	 *  @see #JAPANESE
	 */
	public int Lang
	{
		get { return m_nLang;	}
	}
	
	/** 
	 *  プレイ中のモードを取得します。
	 *  @return プレイ中のモード
	 *  @see #NORMAL
	 *  @see #HARD
	 */
	public int Mode
	{
		get { return m_nMode;	}
	}
	
	/** 
	 *  BGMの再生を取得します。
	 *  @return BGMの再生
	 */
	public bool BGM
	{
		get { return m_bBGM;	}
	}
	
	/** 
	 *  SEの再生を取得します。
	 *  @return SEの再生
	 */
	public bool SE
	{
		get { return m_bSE;	}
	}
	
	/** 
	 *  uuidを取得します。
	 *  @return uuid
	 */
	public string UUID
	{
		get { return m_strUUID;	}
	}
	
	/** 
	 *  ユーザー名を取得します。
	 *  @return ユーザー名
	 */
	public string Name
	{
		get { return m_strName; }
	}
	
	/** 
	 *  パズルシーンの初期化をします。
	 */
    public void Awake()
	{
		// The battle scene is loaded additively and is not available yet, so Update looks up its
		// "Battle" object lazily.
		Application.LoadLevelAdditive("Battle");
		m_MainPack = GameObject.Find("Main");
		GameObject gameGo = GameObject.Find("Game");
		m_Game = gameGo.GetComponent<Game>();
		// image
		m_Title = gameObject.transform.FindChild("Title").gameObject;
		m_Normal = gameObject.transform.FindChild("Normal").gameObject;
		m_Hard = gameObject.transform.FindChild("Hard").gameObject;
		m_NormalMsg = gameObject.transform.FindChild("Normal_Msg").gameObject;
		m_HardMsg = gameObject.transform.FindChild("Hard_Msg").gameObject;
		m_Back = gameObject.transform.FindChild("Back").gameObject;
		m_Frame = gameObject.transform.FindChild("Frame").gameObject;
		m_Enemy	= gameObject.transform.FindChild("Enemy").gameObject;
		m_Yes = gameObject.transform.FindChild("Yes").gameObject;
		m_No = gameObject.transform.FindChild("No").gameObject;
		m_Close = gameObject.transform.FindChild("Close").gameObject;
		// The frame and dialog buttons start hidden; Select and DrawText enable them.
		m_Frame.GetComponent<SpriteRenderer>().enabled = false;
		m_Yes.GetComponent<SpriteRenderer>().enabled = false;
		m_Yes.GetComponent<Collider2D>().enabled = false;
		m_No.GetComponent<SpriteRenderer>().enabled = false;
		m_No.GetComponent<Collider2D>().enabled = false;
		m_Close.GetComponent<SpriteRenderer>().enabled = false;
		// Preview slots for the three next panels, left to right at x = 3.8, 4.2 and 4.6.
		for(int i = 0; i < 3; i++)
		{
			m_Next[i] = new GameObject("Next");
			C.SetObject(m_Next[i], null, 3.8f + 0.4f * i, 8.52f, 11, false);
			C.SetScale(m_Next[i], new Vector2(0.3f, 0.3f));
			m_Next[i].transform.parent = gameObject.transform;
		}
		// Semi-transparent overlay centred on the board, shown behind dialogs, the ranking screen
		// and help pages.
		m_Fillter = new GameObject("Fillter");
		Sprite fillterSpt = Resources.Load <Sprite>("Puzzle/fillter");
		C.SetObject(m_Fillter, fillterSpt, PANEL_CX * 0.5f, PANEL_CY * 0.5f, 6);
		m_Fillter.transform.parent = gameObject.transform;
		C.SetAlpha(m_Fillter, 0.7f);
		// panel
		m_Prefab = Resources.Load <GameObject>("Prefabs/Panel");
		m_sptPanel = Resources.LoadAll <Sprite>("Puzzle/panel");
		Vector2 vtScale = new Vector2(0.6f, 0.6f);
		// Colour choices for the seal dialog; UpdateSelect hit-tests each one in a 0.6 × 0.82 box
		// around its centre.
		for(int i = 0; i < 4; i++)
		{
			m_SelPanel[i] = new GameObject("Sel");
			C.SetObject(m_SelPanel[i], m_sptPanel[i], 0.8f + 0.97f * i, 3.55f, 11, false);
			m_SelPanel[i].transform.parent = gameObject.transform;
			C.SetScale(m_SelPanel[i], vtScale);
		}
		m_sptTitle = Resources.LoadAll <Sprite>("Puzzle/title");
		m_sptNormal = Resources.LoadAll <Sprite>("Puzzle/normal_msg");
		m_sptHard = Resources.LoadAll <Sprite>("Puzzle/hard_msg");
		m_sptEnemy = Resources.LoadAll <Sprite>("Puzzle/enemy");
		string[] strFrame = { "frame", "frame2" };
		m_sptFrame = new Sprite[2];
		for(int i = 0; i < 2; i++)
		{
			m_sptFrame[i] = Resources.Load <Sprite>("Puzzle/" + strFrame[i]);
		}
		m_sptYes = Resources.LoadAll <Sprite>("Puzzle/yes");
		m_sptNo = Resources.LoadAll <Sprite>("Puzzle/no");
		m_sptClose = Resources.LoadAll <Sprite>("Puzzle/close");
		GameObject wallGo = gameObject.transform.FindChild("Wall").gameObject;
		for(int i = 0; i < 5; i++)
		{
			// The wall pieces are children named "1" to "5" under the Wall object.
			m_Wall[i] = wallGo.transform.FindChild("" + (i + 1)).gameObject;
		}
		m_UnionList = new List <Panel>();
		m_BombList = new List <Point>();
		Sprite[] iconSpt = Resources.LoadAll <Sprite>("Puzzle/icon");
		// Title icons: 0 BGM, 1 SE, 2 ranking, 3 help, 4 exit. UpdateTitle identifies them by the
		// object name "Icon" + index, so those names must stay.
		for(int i = 0; i < 5; i++)
		{
			m_Icon[i] = new GameObject("Icon" + i);
			if(i < 4)
			{
				C.SetObject(m_Icon[i], iconSpt[i], 0.6f + 1.1f * i, 8.3f, 5, true);
			}
			else
			{
				C.SetObject(m_Icon[i], iconSpt[i], 5.4f, 8.3f, 5, true);
			}
			m_Icon[i].transform.parent = gameObject.transform;
			m_Icon[i].AddComponent <BoxCollider2D>();
			m_Icon[i].GetComponent <BoxCollider2D>().offset = new Vector2(0, 0);
			m_Icon[i].GetComponent <BoxCollider2D>().size = new Vector2(0.7f, 0.7f);
			m_Icon[i].layer = LayerMask.NameToLayer("Icon");
		}
		m_sptRanking = Resources.LoadAll <Sprite>("Puzzle/ranking2");
		// Ranking screen slots. Ranking() assigns their sprites, and only slots 1–4 get colliders,
		// which UpdateRanking matches by the name "Ranking" + index.
		for(int i = 0; i < 7; i++)
		{
			m_Ranking[i] = new GameObject("Ranking" + i);
			C.SetObject(m_Ranking[i], null, 0, 0, 7);
			m_Ranking[i].transform.parent = gameObject.transform;
		}
		for(int i = 1; i <= 4; i++)
		{
			m_Ranking[i].AddComponent <BoxCollider2D>();
			m_Ranking[i].GetComponent <BoxCollider2D>().enabled = false;
		}	
		for(int i = 1; i <= 2; i++)
		{
			m_Ranking[i].GetComponent <BoxCollider2D>().offset = new Vector2(2.27f, -0.6f);
			m_Ranking[i].GetComponent <BoxCollider2D>().size = new Vector2(4.5f, 1.2f);
		}
		// Slot 3 is the close button and slot 4 the name field, as UpdateRanking handles them;
		// each hit box is sized to its sprite.
		m_Ranking[3].GetComponent <BoxCollider2D>().offset = new Vector2(0.32f, -0.32f);
		m_Ranking[3].GetComponent <BoxCollider2D>().size = new Vector2(0.62f, 0.62f);
		m_Ranking[4].GetComponent <BoxCollider2D>().offset = new Vector2(2.05f, -0.23f);
		m_Ranking[4].GetComponent <BoxCollider2D>().size = new Vector2(4.1f, 0.42f);
		m_sptHelp = Resources.LoadAll <Sprite>("Help/help");
		// Thirteen language-dependent help texts; together the PaintHelp pages use indices 0–12.
		m_sptTopic = new Sprite[13][];
		for(int i = 0; i < 13; i++)
		{
			m_sptTopic[i] = Resources.LoadAll <Sprite>("Help/topic" + i);
		}
		// Ten help slots cover the largest page, which needs 1 background, 5 topic sprites and 3
		// text sprites.
		for(int i = 0; i < 10; i++)
		{
			m_Help[i] = new GameObject("Help");
			C.SetObject(m_Help[i], null, 0, 0, 10);
			m_Help[i].transform.parent = gameObject.transform;
		}
		for(int i = 0; i < 3; i++)
		{
			m_NextPanel[i] = null;
		}
		Sprite pekeSpt = Resources.Load <Sprite>("Puzzle/peke");
		for(int i = 0; i < MAX_BOMB_PANEL; i++)
		{
			m_Target[i] = new GameObject("Target");
			C.SetObject(m_Target[i], pekeSpt, 0, 0, 8);
			m_Target[i].transform.parent = gameObject.transform;
			C.SetAlpha(m_Target[i], 0.6f);
		}
		for(int i = 0; i < 6; i++)
		{
			m_Bonus[i] = new GameObject("Bonus");
			C.SetObject(m_Bonus[i], null, 0, 0, 12);
			m_Bonus[i].transform.parent = gameObject.transform;
		}
		m_Rank = new GameObject("Rank");
		C.SetObject(m_Rank, null, 0, 0, 6);
		m_Rank.transform.parent = gameObject.transform;
		m_sptRank = Resources.LoadAll <Sprite>("Puzzle/rank");
		m_sptSkill = Resources.LoadAll <Sprite>("Puzzle/skill");
		Sprite[] skillNumSpt = Resources.LoadAll <Sprite>("Puzzle/num0");
		// Skill icons sit along the bottom at x = 1.68 + 1.06 * i, each with its own number
		// renderer for the remaining count.
		for(int i = 0; i < 4; i++)
		{
			m_Skill[i] = new GameObject("Skill");
			C.SetObject(m_Skill[i], m_sptSkill[i], 1.68f + 1.06f * i, -0.15f, 6);
			m_Skill[i].transform.parent = gameObject.transform;
			m_NumSkill[i] = new NumSPT(gameObject);
			m_NumSkill[i].Ready(skillNumSpt);
		}
		// The skill sheet also holds the back button at index 4 and four Go sprites at 5–8,
		// ordered focused then unfocused for each language.
		m_Back.GetComponent<SpriteRenderer>().sprite = m_sptSkill[4];
		m_Go = new GameObject("Go");
		m_sptGo = new Sprite[4];
		for(int i = 0; i < 4; i++)
		{
			m_sptGo[i] = m_sptSkill[i + 5];
		}
		if(m_nLang == JAPANESE)
		{
			C.SetObject(m_Go, m_sptGo[m_nLang * 2	+ 1], 0.1f, -0.13f, 6);
		}
		else
		{
			C.SetObject(m_Go, m_sptGo[1], 0.1f, -0.13f, 6);
		}
		m_Go.transform.parent = gameObject.transform;
		// gui
		m_TextGUI = new TextGUI();
		m_styleText = new GUIStyle();
		m_RankingGUI = new TextGUI[2];
		m_styleRanking = new GUIStyle();
		m_strRanking = new string[2];
		for(int i = 0; i < 2; i++)
		{
			m_RankingGUI[i] = new TextGUI();
			m_strRanking[i] = null;
		}
		// language
		m_nLang = ENGLISH;
		if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			m_nLang = JAPANESE;
		}
		// ad
		if(m_nLang == JAPANESE)
		{
			IMobileSdkAdsUnityPlugin.addObserver(name);
			// banner
			IMobileSdkAdsUnityPlugin.registerInline(IMOBILE_BANNER_PID, IMOBILE_BANNER_MID, IMOBILE_BANNER_SID);
			IMobileSdkAdsUnityPlugin.start(IMOBILE_BANNER_SID);
			IMobileSdkAdsUnityPlugin.show(IMOBILE_BANNER_SID, IMobileSdkAdsUnityPlugin.AdType.Banner, IMobileSdkAdsUnityPlugin.AdAlignPosition.Center, IMobileSdkAdsUnityPlugin.AdValignPosition.Bottom);
			// icon
			IMobileSdkAdsUnityPlugin.registerInline(IMOBILE_ICON_PID, IMOBILE_ICON_MID, IMOBILE_ICON_SID2);
			IMobileSdkAdsUnityPlugin.start(IMOBILE_ICON_SID2);
			IMobileIconParams imobilePara = new IMobileIconParams();
			imobilePara.iconTitleEnable = true;
			imobilePara.iconNumber = 3;
			imobilePara.iconSize = 48;
			m_nIconID2 = IMobileSdkAdsUnityPlugin.show(IMOBILE_ICON_SID2, IMobileSdkAdsUnityPlugin.AdType.Icon, IMobileSdkAdsUnityPlugin.AdAlignPosition.Left, IMobileSdkAdsUnityPlugin.AdValignPosition.Top, imobilePara);
			IMobileSdkAdsUnityPlugin.setVisibility(m_nIconID2, false);
		}
		else
		{
			// Other languages use an AdMob banner; the failure time feeds the retry in Update.
			m_fAdBannerTime = Time.time;
			m_bFailedBanner = false;
			RequestBanner();
		}
    }

	/** 
	 *  パズルシーンのスタートをします。
	 *  ユーザデータを読み込み、バトルシーンの表示をします。
	 */
    public void Start ()
	{
		// READY_GAME waits in UpdateReadyGame until the battle scene reports that it has started.
		m_State = STATE.READY_GAME;
		m_Version = 1;
		// A new UUID is generated on every launch, but LoadUser replaces it when a user file
		// exists, so the UUID from the first SaveUser is the one kept.
		Guid guid = Guid.NewGuid();
		m_strUUID = guid.ToString();
		m_strName = "";
		m_bBGM = true;
		m_bSE = true;
		m_nHeroRank[NORMAL] = 1;
		m_nHeroRank[HARD] = 1;
		m_nPlayNum[NORMAL] = 0;
		m_nPlayNum[HARD] = 0;
		m_RankTbl = new RankUnit[30];
		for(int i = 0; i < 30; i++)
		{
			m_RankTbl[i] = new RankUnit();
		}
		for(int i = 0; i < 30; i++)
		{
			m_nAddItem[i] = 0;
		}
		// Without a user file, the defaults above stay. Sprites are chosen after loading, using
		// the language set in Awake.
		LoadUser();
		m_Title.GetComponent<SpriteRenderer>().sprite = GetSprite(m_sptTitle);
		m_NormalMsg.GetComponent<SpriteRenderer>().sprite = GetSprite(m_sptNormal);
		m_HardMsg.GetComponent<SpriteRenderer>().sprite = GetSprite(m_sptHard);
		m_Yes.GetComponent<SpriteRenderer>().sprite = GetSprite(m_sptYes);
		m_No.GetComponent<SpriteRenderer>().sprite = GetSprite(m_sptNo);
		m_Close.GetComponent<SpriteRenderer>().sprite = GetSprite(m_sptClose);
		// The screen starts black; UpdateReadyGame clears the fill.
		m_Game.FillScreen(new Color(0, 0, 0, 1.0f));
		// Index 0 of each name table stays null because names are looked up by level minus 10,
		// which is at least 1.
		m_strEnemy = new string[2][];
		m_strEnemy[0] = new string[21];
		m_strEnemy[1] = new string[21];
		// english
		m_strEnemy[0][1] = "Centaurus";
		m_strEnemy[0][2] = "Daidarabotchi";
		m_strEnemy[0][3] = "Girimekara";
		m_strEnemy[0][4] = "Aeshma";
		m_strEnemy[0][5] = "Chaos Sphere";
		m_strEnemy[0][6] = "Dahaku";
		m_strEnemy[0][7] = "White Dragon";
		m_strEnemy[0][8] = "Tree Fork";
		m_strEnemy[0][9] = "Oak Lord";
		m_strEnemy[0][10] = "Black Dragon";
		m_strEnemy[0][11] = "Beelzebub";
		m_strEnemy[0][12] = "Suzaku";
		m_strEnemy[0][13] = "Death Gate";
		m_strEnemy[0][14] = "Nizuhegu";
		m_strEnemy[0][15] = "Sphinx";
		m_strEnemy[0][16] = "Agni";
		m_strEnemy[0][17] = "Proserpine";
		m_strEnemy[0][18] = "Behemoth";
		m_strEnemy[0][19] = "Metal Golem";
		m_strEnemy[0][20] = "Yggdrasil";
		// japanese
		m_strEnemy[1][1] = "ケンタウロス";
		m_strEnemy[1][2] = "ダイダラボッチ";
		m_strEnemy[1][3] = "ギリメカラ";
		m_strEnemy[1][4] = "アエーシュマ ";
		m_strEnemy[1][5] = "カオススフィア";
		m_strEnemy[1][6] = "ダハク";
		m_strEnemy[1][7] = "神竜";
		m_strEnemy[1][8] = "ツリーフォーク";
		m_strEnemy[1][9] = "オークロード";
		m_strEnemy[1][10] = "黒龍";
		m_strEnemy[1][11] = "ベルゼバブ";
		m_strEnemy[1][12] = "朱雀";
		m_strEnemy[1][13] = "デスゲイト";
		m_strEnemy[1][14] = "ニーズヘグ";
		m_strEnemy[1][15] = "スフィンクス";
		m_strEnemy[1][16] = "アグニ";
		m_strEnemy[1][17] = "プロセルピナ";
		m_strEnemy[1][18] = "ベヒモス";
		m_strEnemy[1][19] = "メタルゴーレム";
		m_strEnemy[1][20] = "破壊紳";
		// After more than ten plays in either mode, one launch in five switches the title music;
		// Random.Range(0, 5) returns 0–4.
		if(m_nPlayNum[NORMAL] > 10 || m_nPlayNum[HARD] > 10)
		{
			if(UnityEngine.Random.Range(0, 5) == 0)
			{
				m_bNormalBgm = false;
			}
		}
		// Registers a Lobi account under a base name when the player is not signed in and the
		// network is reachable.
		if(LobiCoreBridge.IsSignedIn() == false)
		{
			Signup();
		}
		if(m_nLang != JAPANESE)
		{
			bannerView.Show();
		}
	}
	
	// admob

	/** 
	 *  i-mobile広告のエラー
	 *  @param spotIdAndFailReason スポットIDとエラー理由
	 */
	void imobileSdkAdsSpotDidFail(string spotIdAndFailReason)
	{
		// The message has the form "spot,reason" and only the reason is logged, so the text must
		// contain a comma.
		string[] strBuf = spotIdAndFailReason.Split(',');
		string strMes = strBuf[1];
		Debug.Log("広告エラー " + strMes);
	}
	
	// Requests a banner ad.
    private void RequestBanner()
    {
		// Each call, including every 60-second retry, creates a new BannerView and attaches all
		// six handlers to it.
		string adUnitId = "ca-app-pub-0000000000000000/0000000000";
		
        // Create a banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Register for ad events.
        bannerView.AdLoaded += this.HandleAdLoaded;
        bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
        bannerView.AdOpened += this.HandleAdOpened;
        bannerView.AdClosing += this.HandleAdClosing;
        bannerView.AdClosed += this.HandleAdClosed;
        bannerView.AdLeftApplication += this.HandleAdLeftApplication;
        // Load a banner ad.
        bannerView.LoadAd(this.createAdRequest());
    }
	
	// Returns an ad request with custom ad targeting.
    private AdRequest createAdRequest()
    {
        // Builds the request with test devices, a keyword and targeting extras.
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }
	
	/** 
	 *  admob広告のレスポンスに成功した
	 *  @param sender 送信元のコンポーネント
	 *  @param args 引数
	 */
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
    }
	
	/** 
	 *  admob広告のレスポンスに失敗した
	 *  @param sender 送信元のコンポーネント
	 *  @param args 引数
	 */
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		// Records the failure and its time so Update retries after 60 seconds.
		m_bFailedBanner = true;
		m_fAdBannerTime = Time.time;
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

	/** 
	 *  admob広告のビューアを開いた
	 *  @param sender 送信元のコンポーネント
	 *  @param args 引数
	 */
    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

	/** 
	 *  admob広告のビューアを閉じた
	 *  @param sender 送信元のコンポーネント
	 *  @param args 引数
	 */
    void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

	/** 
	 *  admob広告のビューアが閉じられました
	 *  @param sender 送信元のコンポーネント
	 *  @param args 引数
	 */
    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

	/** 
	 *  admob広告がクリックされました
	 *  @param sender 送信元のコンポーネント
	 *  @param args 引数
	 */
    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

	/** 
	*  言語を指定してスプライトを取得します。
	*  @param sprite スプライト
	*  @return スプライトの配列
	*  @see #ENGLISH
	*  @see #JAPANESE
	*/
	public Sprite GetSprite(Sprite[] sprite)
	{

		// Falls back to the first sprite when an asset has none for the current language; for
		// example, a one-sprite sheet with Japanese selected returns sprite[0].
		if(m_nLang < sprite.Length)
		{
			return sprite[m_nLang];
		}
		return sprite[0];
	}

	/** 
	 *  ユーザデータをロードします。
	 *  データがない場合は何も処理を行いません。
	 */
    private void LoadUser()
	{
		// Without a file, the defaults set in Start remain.
		if(FileController.IsUserFile() == false)
		{
			return;
		}
		UserFile file = FileController.Load <UserFile>();
		m_Version = file.m_Version;
		m_strUUID = file.m_strUUID;
		m_strName = file.m_strName;
		Debug.Log("m_strName = " + m_strName);		
		m_bBGM = file.m_bBGM;
		m_bSE = file.m_bSE;
		for(int i = 0; i < 2; i++)
		{
			m_nHeroRank[i] = file.m_nHeroRank[i];
		}
		for(int i = 0; i < 2; i++)
		{
			m_nPlayNum[i] = file.m_nPlayNum[i];
		}
		for(int i = 0; i < 30; i++)
		{
			// Copies each ranking entry into a new RankUnit, so the table does not share objects
			// with the loaded file.
			m_RankTbl[i] = new RankUnit(file.m_Ranking[i]);
		}
		for(int i = 0; i < 30; i++)
		{
			m_nAddItem[i] = file.m_nAddItem[i];
		}
	}
	
	/**
	 *  ユーザデータを保存します。
	 */
	public void SaveUser()
	{
		// Writes every persisted field. Called when the exit dialog opens and when a registration
		// changes the counters.
		UserFile file = new UserFile();
		file.m_Version = m_Version;
		file.m_strUUID = m_strUUID;
		file.m_strName = m_strName;
		file.m_bBGM = m_bBGM;
		file.m_bSE = m_bSE;
		for(int i = 0; i < 2; i++)
		{
			file.m_nHeroRank[i] = m_nHeroRank[i];
		}
		for(int i = 0; i < 2; i++)
		{
			file.m_nPlayNum[i] = m_nPlayNum[i];
		}
		for(int i = 0; i < 30; i++)
		{
			file.m_Ranking[i] = new RankUnit(m_RankTbl[i]);
		}
		for(int i = 0; i < 30; i++)
		{
			file.m_nAddItem[i] = m_nAddItem[i];
		}
		FileController.Save <UserFile> (file);
	}
	
	/** 
	 *  画面を空にします。
	 */
	public void Clear()
	{
		// Destroys every panel the scene owns: merged panels still animating, board cells, and
		// queued next panels. Each sprite is detached before its Destroy.
		for(int i = 0; i < m_UnionList.Count; i++)
		{
			m_UnionList[i].Enemy.GetComponent<SpriteRenderer>().sprite = null;
			Destroy(m_UnionList[i].Enemy);
			m_UnionList[i].GameObject.GetComponent<SpriteRenderer>().sprite = null;
			Destroy(m_UnionList[i].GameObject);
		}
		m_UnionList.Clear();
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				if(m_Board[x, y] == null)
				{
					continue;
				}
				m_Board[x, y].Enemy.GetComponent<SpriteRenderer>().sprite = null;
				Destroy(m_Board[x, y].Enemy);
				m_Board[x, y].GameObject.GetComponent<SpriteRenderer>().sprite = null;
				Destroy(m_Board[x, y].GameObject);
				m_Board[x, y] = null;
			}
		}
		for(int i = 0; i < 3; i++)
		{
			if(m_NextPanel[i] != null)
			{
				m_NextPanel[i].Enemy.GetComponent<SpriteRenderer>().sprite = null;
				Destroy(m_NextPanel[i].Enemy);
				m_NextPanel[i].GameObject.GetComponent<SpriteRenderer>().sprite = null;
				Destroy(m_NextPanel[i].GameObject);
				m_NextPanel[i] = null;
			}
		}
	}
	
	/** 
	 *  初期化後からバトルの前までを描画します。
	 */
	private void UpdateReadyGame()
	{
		// Waits for the battle scene to start, then hides it and shows the title.
		if(m_Battle.IsStart() == true)
		{
			m_BattlePack.SetActive(false);
			m_Game.FillScreen(new Color(0, 0, 0, 0));
			Title();
		}
	}
	
	/** 
	 *  Titleを表示します。
	 */
	public void Title()
	{
		// Resets dialog, text and touch state so the title handler starts clean, hides the play
		// HUD, and shows the title widgets again.
		m_State = STATE.TITLE;
		m_nStep = 0;
		m_fTime = 0;
		m_bText = false;
		m_strText = null;
		m_styleText.fontSize = 22;
		m_styleText.normal.textColor = Color.white;
		m_Enemy.GetComponent<SpriteRenderer>().enabled = false;
		m_bSelect = false;
		m_nSel = -1;
		m_bHit = false;
		EraseSkill();
		m_Go.GetComponent<SpriteRenderer>().enabled = false;
		m_Title.GetComponent<SpriteRenderer>().enabled = true;
		if(m_nLang == JAPANESE)
		{
			C.SetPosition(m_Title, 3.06f, 6.5f);
		}
		m_Normal.GetComponent<SpriteRenderer>().enabled = true;
		m_Hard.GetComponent<SpriteRenderer>().enabled = true;
		m_NormalMsg.GetComponent<SpriteRenderer>().enabled  = true;
		m_HardMsg.GetComponent<SpriteRenderer>().enabled  = true;
		m_Back.GetComponent<SpriteRenderer>().enabled = false;
		for(int i = 0; i < 5; i++)
		{
			m_Icon[i].GetComponent<SpriteRenderer>().enabled  = true;
			m_Icon[i].GetComponent<Collider2D>().enabled = true;
		}
		// The walls lose their colliders on the title screen; GameStart enables them again.
		for(int i = 0; i < 5; i++)
		{
			m_Wall[i].GetComponent<Collider2D>().enabled = false;
		}
		RefreshBgmMark();
		RefreshSEMark();
		// When the battle scene flags a thunder increase, the message is shown once and the flag
		// is cleared.
		if(m_Battle.Thunder == true)
		{
			StartCoroutine(PlusThunder());
			m_Battle.Thunder = false;
		}
		if(m_bNormalBgm == true)
		{
			PlayBgm("bgm002");
		}
		else
		{
			PlayBgm("bgm003");
		}
	}
	
	/** 
	 *  Rankingを表示します。
	 */
	private void Ranking()
	{
		// Resets the send and fade flags, then shows the name and the best score as GUI labels.
		// The score is m_RankTbl[0] formatted as N0, so 1234567 appears as 1,234,567.
		m_State = STATE.RANKING;
		m_nStep = 0;
		m_fTime = Time.time;
		m_bSendRanking = false;
		m_bFadeRanking = false;
		m_bPlusThunder = false;
		m_strRanking[0] = m_strName;
		m_strRanking[1] = m_RankTbl[0].m_nScore.ToString("N0");
		m_clrRanking = new Color(1, 1, 1, 1);
		m_styleRanking.normal.textColor = m_clrRanking;
		m_RankingGUI[0].SetArea(95, 475, 26, m_styleRanking);
		m_RankingGUI[1].SetArea(95, 560, 26, m_styleRanking);
		for(int i = 0; i < 7; i++)
		{
			C.SetColor(m_Ranking[i], Color.white);
		}
		// Slot 0 is the panel background from the help sheet, placed at screen point (15, 180).
		// Slots 1–2 are the language labels, and slots 3–6 hold the four shared ranking sprites.
		Point pt;
		pt = new Point(15, 180);
		int nNum = 0;
		Vector2 pos;
		pos = C.ConvertWorldPos(pt.x, pt.y);
		C.SetObject(m_Ranking[nNum++], m_sptHelp[0], pos.x, pos.y, 7, true);
		float[] fPosY = { 5.8f, 2.0f };
		for(int i = 0; i < 2; i++)
		{
			if(m_nLang == JAPANESE)
			{
				C.SetObject(m_Ranking[nNum++], m_sptRanking[6 + i], 0.7f, fPosY[i], 8, true);
			}
			else
			{
				C.SetObject(m_Ranking[nNum++], m_sptRanking[4 + i], 0.7f, fPosY[i], 8, true);
			}
		}
		Vector2[] vtFirstPos = {
			new Vector2(5.0f, 6.7f),
			new Vector2(0.9f, 3.63f),
			new Vector2(0.85f, 4.0f),
			new Vector2(0.85f, 2.97f)
		};
		for(int i = 0; i < 4; i++)
		{
			C.SetObject(m_Ranking[nNum++], m_sptRanking[i], vtFirstPos[i].x, vtFirstPos[i].y, 8, true);
		}

		m_Fillter.GetComponent<SpriteRenderer>().enabled = true;
		// Slots 1–4 become clickable; EraseRanking disables them again.
		for(int i = 1; i <= 4; i++)
		{
			m_Ranking[i].GetComponent<BoxCollider2D>().enabled = true;
		}
	}
	
	/** 
	 *  Rankingを消去します。
	 */
	private void EraseRanking()
	{
		// Clearing the strings hides the OnGUI labels.
		for(int i = 0; i < 2; i++)
		{
			m_strRanking[i] = null;
		}
		for(int i = 0; i < 7; i++)
		{
			m_Ranking[i].GetComponent<SpriteRenderer>().enabled = false;
		}	
		for(int i= 1; i <= 4; i++)
		{
			m_Ranking[i].GetComponent<Collider2D>().enabled = false;
		}
		m_Fillter.GetComponent<SpriteRenderer>().enabled = false;
	}
	
	/** 
	 *  Helpを表示(開始)します。
	 */
	private void Help()
	{
		m_State = STATE.HELP;
		m_nStep = 0;
		m_fTime = Time.time;
		m_nHelpPage = 0;
		PaintHelp(m_nHelpPage);
		m_Fillter.GetComponent<SpriteRenderer>().enabled = true;
	}
	
	/** 
	 *  Helpを消去(終了)します。
	 */
	private void EraseHelp()
	{
		for(int i = 0; i < 10; i++)
		{
			m_Help[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		m_Fillter.GetComponent<SpriteRenderer>().enabled = false;
	}
	
	/** 
	 *  Helpのページ数を描画します。
	 *  @param nPage ページ数
	 *  @see #ENGLISH
	 *  @see #JAPANESE
	 *  エリアが固定されています
	 */
	private void PaintHelp(int nPage)
	{
		// Everything on a help page is placed relative to screen point (15, 180) and then
		// converted to world space.
		RECT rect = new RECT(15, 180, 0, 0);
		Point[][] topicPos = new Point[4][];
		Point[][] helpPos = new Point[4][];
		// nTopicNum gives each page's first sprite in m_sptHelp, and nHelpNum its first entry in
		// m_sptTopic. With the array lengths below, the pages cover help sprites 1–11 and topics
		// 0–12 without gaps; for example, page 1 uses help sprites 2–6 and topics 2–4.
		int[] nTopicNum = { 1, 2, 7, 9 };
		int[] nHelpNum = { 0, 2, 5, 11 };
		Point[] pt1 = {
			new Point(72, 106)
		};
		Point[] pt2 = {
			new Point(29, 23),
			new Point(29, 226),
			new Point(257, 305),
			new Point(362, 273),
			new Point(29, 427)
		};
		Point[] pt3 = {
			new Point(30, 95),
			new Point(30, 185)
		};
		Point[] pt4 = {
			new Point(220, 245),
			new Point(114, 99),
			new Point(114, 300)
		};
		Point[] qt1 = {
			new Point(34, 60),
			new Point(34, 525)
		};
		Point[] qt2 = {
			new Point(113, 72),
			new Point(31, 180),
			new Point(29, 538)
		};
		Point[] qt3 = {
			new Point(34, 52),
			new Point(61, 126),
			new Point(31, 284),
			new Point(30, 381),
			new Point(30, 443),
			new Point(30, 526)
		};
		Point[] qt4 = {
			new Point(60, 30),
			new Point(60, 498)
		};
		topicPos[0] = pt1;
		topicPos[1] = pt2;
		topicPos[2] = pt3;
		topicPos[3] = pt4;
		helpPos[0] = qt1;
		helpPos[1] = qt2;
		helpPos[2] = qt3;
		helpPos[3] = qt4;
		// All slots are hidden first so sprites from a longer previous page do not linger.
		for(int i = 0; i < 10; i++)
		{
			m_Help[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		int nNum = 0;
		Vector2 pos;
		pos = C.ConvertWorldPos(rect.left, rect.top);
		C.SetObject(m_Help[nNum++], m_sptHelp[0], pos.x, pos.y, 10, true);
		for(int i = 0; i < topicPos[nPage].Length; i++)
		{
			pos = C.ConvertWorldPos(rect.left + topicPos[nPage][i].x, rect.top + topicPos[nPage][i].y);
			C.SetObject(m_Help[nNum++], m_sptHelp[nTopicNum[nPage] + i], pos.x, pos.y, 11, true);
		}
		for(int i = 0; i < helpPos[nPage].Length; i++)
		{
			pos = C.ConvertWorldPos(rect.left + helpPos[nPage][i].x, rect.top + helpPos[nPage][i].y);
			C.SetObject(m_Help[nNum++], GetSprite(m_sptTopic[nHelpNum[nPage] + i]), pos.x, pos.y, 12, true);
		}		
	}

	/** 
	 *  バトルを開始する処理を行います。
	 */
	IEnumerator StartBattle()
	{
		// Runs only after the fade-out, because Update returns early while a fade is active; the
		// short wait comes before the packs are swapped.
		yield return new WaitForSeconds(0.3f);
		m_MainPack.SetActive(false);
		m_BattlePack.SetActive(true);
		if(m_Battle.State == Battle.STATE.MARCH)
		{
			m_Game.FadeIn(0.5f, new Color(0, 0, 0));
		}
	}
	
	/** 
	 *  ゲーム開始の処理を行います。
	 *  盤面の消去、Nextの表示、盤面の初期化、Nextの作成などを行います。
	 */
	public void GameStart()
	{
		// Every game starts with yellow sealed for 50 unions. CreatePanel ignores the seal in
		// NORMAL mode, which draws from three colours only.
		m_State = STATE.START;
		m_nStep = 0;
		m_fTime = 0;
		m_nUnion = 0;
		m_nSealColor = YELLOW;
		m_nSealTurn = 50;
		m_bText = false;
		m_strText = null;
		m_Enemy.GetComponent<SpriteRenderer>().enabled = false;
		m_bSelect = false;
		m_nSel = -1;
		// Board references are only cleared here; the objects of a previous board are destroyed by
		// Clear.
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				m_Board[x, y] = null;
			}
		}
		m_bHit = false;
		// Starting stock is 1 shuffle, 3 bombs and 0 seals; InitThunder replaces the thunder
		// entry.
		int [] nNum = { 1, 3, 0, 1 };
		for(int i = 0; i < 4; i++)
		{
			m_nSkillNum[i] = nNum[i];
		}
		InitThunder();
		PaintSkill();
		m_Back.GetComponent<SpriteRenderer>().enabled = true;
		m_Go.GetComponent<SpriteRenderer>().enabled = true;
		m_Title.GetComponent<SpriteRenderer>().enabled = false;
		m_Normal.GetComponent<SpriteRenderer>().enabled = false;
		m_Hard.GetComponent<SpriteRenderer>().enabled = false;
		m_NormalMsg.GetComponent<SpriteRenderer>().enabled  = false;
		m_HardMsg.GetComponent<SpriteRenderer>().enabled  = false;
		for(int i = 0; i < 5; i++)
		{
			m_Icon[i].GetComponent<SpriteRenderer>().enabled  = false;
			m_Icon[i].GetComponent<Collider2D>().enabled = false;
		}
		for(int i = 0; i < 5; i++)
		{
			m_Wall[i].GetComponent<Collider2D>().enabled = true;
		}
		// The mute marks in m_Target were scaled to 0.5, so the bomb markers are reset to full
		// size.
		Vector2 vtScale = new Vector2(1, 1);
		for(int i = 0; i < MAX_BOMB_PANEL; i++)
		{
			C.SetScale(m_Target[i], vtScale);
		}
		m_bFocusGo = false;
		RefreshGo();
		PlayBgm("bgm000");
		// Starts the one-minute timer for the icon ad.
		m_fGameTime = Time.time;
		m_bShowTopIcon = false;
	}
	
	/** 
	 *  雷の数を初期化します。
	 */
	private void InitThunder()
	{
		// The base count comes from rank and the per-mode rank-5 unlock: 1, then 2 at rank 2, 3 at
		// rank 4, and 4 with the unlock. Bonuses then add one each for an SNS count of at least 3
		// and for at least 5 and at least 20 registrations. For example, HARD at rank 4 with 6
		// registrations gives 3 + 1 = 4; the maximum is 7.
		int nNum = 1;
		if(m_nHeroRank[m_nMode] >= 2)
		{
			nNum = 2;
		}
		if(m_nHeroRank[m_nMode] >= 4)
		{
			nNum = 3;
		}
		if(m_nMode == NORMAL && m_nAddItem[(int)ADD.NORMAL_RANK5] > 0)
		{
			nNum = 4;
		}
		if(m_nMode == HARD && m_nAddItem[(int)ADD.HARD_RANK5] > 0)
		{
			nNum = 4;
		}
		if(m_nAddItem[(int)ADD.SNS] >= 3)
		{
			nNum++;
		}
		if(m_nAddItem[(int)ADD.REGIST_NUM] >= 5)
		{
			nNum++;
		}
		if(m_nAddItem[(int)ADD.REGIST_NUM] >= 20)
		{
			nNum++;
		}
		m_nSkillNum[THUNDER] = nNum;
	}
	
	/** 
	 *  描画を行います。
	 *  ステートで判定を行い、ごとにUpdateSomthingを描画します。
	 */
	public void Update()
	{
		// Sound updates run every frame, even during fades.
		Singleton<SoundPlayer>.instance.Update();
		// Nothing else runs during a screen fade, which is what delays StartBattle until the
		// fade-out has finished.
		if(m_Game.Fade == true)
		{
			return;
		}
		// Polls until the additively loaded battle scene exists, then passes it the main pack.
		if(m_BattlePack == null)
		{
			m_BattlePack = GameObject.Find("Battle");
			if(m_BattlePack == null)
			{
				return;
			}
			m_Battle = m_BattlePack.GetComponent <Battle>();
			m_BattlePack.SetActive(true);
			m_Battle.SetMain(m_MainPack);
		}
		if(m_bFailedBanner == true)
		{
			if(Time.time - m_fAdBannerTime > 60.0f)
			{
				m_bFailedBanner = false;
				m_fAdBannerTime = Time.time;
				RequestBanner();
			}
		}
		// In BATTLE the puzzle is idle; the battle coroutine starts once and the rest of Update is
		// skipped.
		switch(m_State)
		{
		case STATE.BATTLE :
			if(m_bStartBattle == true)
			{
				StartCoroutine("StartBattle");
				m_bStartBattle = false;
			}
			return;
		}
		// An open dialog or text window takes priority over the state handlers.
		if(m_bSelect == true)
		{
			UpdateSelect();
			return;
		}
		if(m_bText == true)
		{
			UpdateText();
			return;
		}
		if(m_State == STATE.READY_GAME)
		{
			UpdateReadyGame();
			return;
		}
		// The handlers are plain ifs rather than else-ifs, so a handler that switches the state
		// lets the new state's handler run in the same frame.
		if(m_State == STATE.TITLE)
		{
			UpdateTitle();
		}
		if(m_State == STATE.RANKING)
		{
			UpdateRanking();
		}
		if(m_State == STATE.HELP)
		{
			UpdateHelp();
		}
		if(m_State == STATE.START)
		{
			UpdateStart();
		}
		if(m_State == STATE.READY)
		{
			UpdateReady();
		}
		if(m_State == STATE.NORMAL)
		{
			UpdateNormal();
		}
		if(m_State == STATE.UNION)
		{
			UpdateUnion();
		}
    }	
	
	/** 
	 *  GUIScene を実行して、GUI内を制御して描画.
	 */
	void OnGUI()
	{
		// A null string hides each label; EraseText, EraseSelect and EraseRanking clear them.
		if(m_strText != null)
		{
			GUI.Label(m_TextGUI.Area, m_strText, m_styleText);
		}
		for(int i = 0; i < 2; i++)
		{
			if(m_strRanking[i] != null)
			{
				GUI.Label(m_RankingGUI[i].Area, m_strRanking[i], m_styleRanking);
			}
		}
	}
	
	/** 
	 *  選択（Yes / No）ボタンを制御します。
	 */
	private void UpdateSelect()
	{
		// Turns one click into m_nSel. Most effects run later in UpdateNormal or UpdateTitle;
		// Back, Go, Exit and the bomb target pick happen here.
		if(Input.GetMouseButtonDown(0) == false)
		{
			return;
		}
		Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The Yes and No hit tests compare the world distance with each button's circle radius;
		// the object's scale is not applied.
		if(m_SelType != TYPE.SEAL)
		{
			Vector2 posYes = m_Yes.transform.position;
			CircleCollider2D yesRadius = m_Yes.GetComponent<CircleCollider2D>();
			if(Vector2.Distance(pos, posYes) < yesRadius.radius)
			{
				// Resetting the step and timer makes the chosen skill sequence start from step 0
				// in UpdateNormal.
				m_nSel = 0;
				m_nStep = 0;
				m_fTime = Time.time;
				m_bSelect = false;
				if(m_SelType == TYPE.SHUFFLE)
				{
					// Skill counts drop when the player confirms, before the effect plays.
					m_nSkillNum[SHUFFLE]--;
					PaintSkill(SHUFFLE);
				}
				if(m_SelType == TYPE.BOMB)
				{
					// The bomb targets are picked now so UpdateBomb can reveal them one by one.
					EraseSelect();
					Bomb();
					m_nSkillNum[BOMB]--;
					PaintSkill(BOMB);
				}
				if(m_SelType == TYPE.THUNDER)
				{
					m_nSkillNum[THUNDER]--;
					PaintSkill(THUNDER);
					// Hides the thunder marker; UpdateThunder then fades out the panel at
					// m_ptTouch.
					m_Target[0].GetComponent<SpriteRenderer>().enabled = false;
				}
				if(m_SelType == TYPE.BACK)
				{
					if(m_nLang == JAPANESE)
					{
						IMobileSdkAdsUnityPlugin.setVisibility(m_nIconID2, false);
					}
					EraseSelect();
					Clear();
					for(int i = 0; i < 3; i++)
					{
						m_Next[i].GetComponent<SpriteRenderer>().enabled = false;
					}
					Title();
					return;
				}
				// Switches to BATTLE, starts the battle and fades to white; Update starts
				// StartBattle once the fade ends.
				if(m_SelType == TYPE.GO)
				{
					m_State = STATE.BATTLE;
					if(m_nLang == JAPANESE)
					{
						IMobileSdkAdsUnityPlugin.setVisibility(m_nIconID2, false);
					}
					EraseSelect();
					for(int i = 0; i < 3; i++)
					{
						m_Next[i].GetComponent<SpriteRenderer>().enabled = false;
					}
					m_Battle.Play();
					m_bStartBattle = true;
					m_Game.FadeOut(0.5f, new Color(1, 1, 1));	
					return;
				}
				if(m_SelType == TYPE.EXIT)
				{
					EraseSelect();
					Application.Quit();
					return;
				}
			}
			// No also hides the thunder marker in case it was shown.
			Vector2 posNo = m_No.transform.position;
			CircleCollider2D noRadius = m_No.GetComponent<CircleCollider2D>();
			if(Vector2.Distance(pos, posNo) < noRadius.radius)
			{
				m_nSel = 1;
				m_bSelect = false;
				m_Target[0].GetComponent<SpriteRenderer>().enabled = false;
			}
		}
		else
		{
			// select panel
			int nHit = -1;
			// Seal choice: a colour sample is hit within ±0.3 horizontally and ±0.41 vertically of
			// its centre.
			for(int i = 0; i < 4; i++)
			{
				Vector2 obj = m_SelPanel[i].transform.position;
				if(pos.x >= obj.x - 0.3f && pos.x <= obj.x + 0.3f && pos.y >= obj.y - 0.41f && pos.y <= obj.y + 0.41f)
				{
					nHit = i;
					break;
				}
			}
			if(nHit >= 0)
			{
				m_nSel = nHit;
				m_nStep = 0;
				m_fTime = Time.time;
				m_bSelect = false;
				m_nSkillNum[SEAL]--;
				PaintSkill(SEAL);
			}
			// close icon
			Vector2 posClose = m_Close.transform.position;
			// The close icon cancels the dialog with m_nSel = 4 when the click is within 0.47 of
			// its centre.
			if(Vector2.Distance(pos, posClose) < 0.47f)
			{
				m_nSel = 4;
				m_bSelect = false;
			}
		}
	}
	
	/** 
	 *  文章のウインドウを制御します。
	 */
	private void UpdateText()
	{
		// Closes on a click, or once 2.5 seconds have passed since DrawText set m_fTime.
		if(Input.GetMouseButtonDown(0) == true ||
			(Time.time - m_fTime > 0.3f && Time.time - m_fTime > 2.5f))
		{
			m_bText = false;
			EraseText();
		}
	}

	/** 
	 *  開始時の雷の数が増えたことを表示します。
	 */
	IEnumerator PlusThunder()
	{
		// The delay lets the title appear first; the message names the mode the battle scene
		// reported.
		yield return new WaitForSeconds(0.8f);
		m_Fillter.GetComponent<SpriteRenderer>().enabled = true;
		string str = "The number of the starting Thunder has increased!";
		if(m_Battle.ThunderMode == NORMAL)
		{
			str += "\n          (NORMAL)";
		}
		if(m_Battle.ThunderMode == HARD)
		{
			str += "\n          (HARD)";
		}
		if(m_nLang == JAPANESE)
		{
			str = "開始時の雷の数が増えた！";
			if(m_Battle.ThunderMode == NORMAL)
			{
				str += "\n          (NORMAL 限定)";
			}
			if(m_Battle.ThunderMode == HARD)
			{
				str += "\n          (HARD 限定)";
			}
		}
		PlaySE("se004");
		// Code 103 makes DrawText show skill icon 3 (thunder); false forces the dark frame.
		DrawText(str, 103, false);
	}
	
	/** 
	 *  開始時の雷の数が増えたことを表示します。
	 */
	private void PlusThunder2()
	{
		// Variant without a mode, used after ranking registration, whose unlock counts in both
		// modes in InitThunder.
		string str = "The number of the starting Thunder has increased!";
		if(m_nLang == JAPANESE)
		{
			str ="開始時の雷の数が増えた！";
		}
		PlaySE("se004");
		DrawText(str, 103, false);
	}
	
	/** 
	 *  タイトル画面の制御を行います。
	 *  モードボタンでバトルに移行、アイコンで設定やランキング、ヘルプに移行です。
	 */
	private void UpdateTitle()
	{
		// While the exit dialog is open, only No needs handling here; Yes quits inside
		// UpdateSelect.
		if(m_nSel != -1)
		{
			if(m_nSel == 1)
			{
				m_nSel = -1;
				EraseSelect();
			}
			return;
		}
		bool bPlay = false;
		if(Input.GetMouseButtonDown(0) == true)
		{
			Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Each mode button is hit within ±1.67 × ±0.48 of its centre; a click inside both
			// picks HARD because it is tested last.
			Vector2 posMode = m_Normal.transform.position;
			if(point.x >= posMode.x - 1.67f && point.x <= posMode.x + 1.67f &&
				point.y >= posMode.y - 0.48f && point.y <= posMode.y + 0.48f)
			{
				m_nMode = NORMAL;
				bPlay = true;
			}
			posMode = m_Hard.transform.position;
			if(point.x >= posMode.x - 1.67f && point.x <= posMode.x + 1.67f && 
				point.y >= posMode.y - 0.48f && point.y <= posMode.y + 0.48f)
			{
				m_nMode = HARD;
				bPlay = true;
			}
		}
		if(bPlay == true)
		{
			// The battle scene marches first; StartBattle swaps the packs after the black
			// fade-out.
			m_State = STATE.BATTLE;
			m_Battle.March();
			m_bStartBattle = true;
			// Hides the bomb markers and the mute marks before leaving; Title shows the mute marks
			// again.
			for(int i = 0; i < MAX_BOMB_PANEL; i++)
			{
				m_Target[i].GetComponent<SpriteRenderer>().enabled = false;
			}
			m_Game.FadeOut(0.5f, new Color(0, 0, 0));
			return;
		}
		if(Input.GetMouseButtonDown(0) == false)
		{
			return;
		}
		// Finds the collider at the click point, then identifies the icon by its object name.
		Vector3 screenPos = Input.mousePosition;
		screenPos.z = 10.0f;
		Vector2 pos = Camera.main.ScreenToWorldPoint(screenPos);
		Collider2D c = Physics2D.OverlapPoint(pos);
		if(c == false)
		{
			return;
		}
		for(int i = 0; i < 5; i++)
		{
			string strName = "Icon" + i;
			if(c.gameObject.name == strName)
			{
				if(i == 0)
				{
					// Toggling BGM restarts or stops the music through RefreshBgmMark.
					m_bBGM = (m_bBGM == true) ? false : true;
					RefreshBgmMark();
				}
				if(i == 1)
				{
					m_bSE = (m_bSE == true) ? false : true;
					RefreshSEMark();
				}
				if(i == 2)
				{
					Ranking();
				}
				if(i == 3)
				{
					Help();
				}
				if(i == 4)
				{
					m_SelType = TYPE.EXIT;
					string str = "Quit Game?";
					if(m_nLang == JAPANESE)
					{
						str = "ゲームを終了しますか？";
					}
					m_Fillter.GetComponent<SpriteRenderer>().enabled = true;
					Select(str, false);
					// Saves as soon as the exit dialog opens, because Yes quits directly.
					SaveUser();
				}
				break;
			}
		}
	}
	
	/** 
	 *  bgmボタンの制御を行います。
	 *  m_bBGM == false で 非アクティブです。
	 *  @see #BGM
	 */
	private void RefreshBgmMark()
	{
		if(m_bBGM == true)
		{
			m_Target[1].GetComponent<SpriteRenderer>().enabled = false;
			if(m_bNormalBgm == true)
			{
				PlayBgm("bgm002");
			}
			else
			{
				PlayBgm("bgm003");
			}
		}
		else
		{
			// When muted, the cross in m_Target[1] is placed over icon 0 at half scale.
			StopBgm();
			m_Target[1].GetComponent<SpriteRenderer>().enabled = true;
			m_Target[1].transform.position = m_Icon[0].transform.position;
			C.SetScale(m_Target[1], new Vector2(0.5f, 0.5f));
		}
	}
	
	/** 
	 *  seボタンの制御を行います。
	 *  m_bSE == false で 非アクティブです。
	 *  @see #SE
	 */
	private void RefreshSEMark()
	{
		if(m_bSE == true)
		{
			m_Target[2].GetComponent<SpriteRenderer>().enabled = false;
		}
		else
		{
			m_Target[2].GetComponent<SpriteRenderer>().enabled = true;
			m_Target[2].transform.position = m_Icon[1].transform.position;
			C.SetScale(m_Target[2], new Vector2(0.5f, 0.5f));
		}
	}
	
	/** 
	 *  ランキング画面の制御を行います。
	 *  ランキングを表示したり、
	 *  ニックネームを変えて登録したり、
	 *  ランキングを閉じたりなど制御してます。
	 */
	private void UpdateRanking()
	{
		// Step 0 handles clicks and the post-registration sequence; step 1 waits for the on-screen
		// keyboard.
		if(m_nStep == 0)
		{
			if(m_bFadeRanking == true)
			{
				// After the rank text closes, a pending thunder unlock is shown first (it opens
				// another text window). On the next pass, full brightness is restored and the
				// ranking view opens.
				if(m_bPlusThunder == true)
				{
					m_bPlusThunder = false;
					PlusThunder2();
				}
				else
				{
					m_bFadeRanking = false;
					m_clrRanking.a = 1;
					m_styleRanking.normal.textColor = m_clrRanking;
					for(int i = 0; i < 7; i++)
					{
						C.SetColor(m_Ranking[i], Color.white);
					}
					LobiRankingBridge.PresentRanking();
				}
				return;
			}
			if(Input.GetMouseButtonDown(0) == false)
			{
				return;
			}
			Vector3 screenPos;
			screenPos = Input.mousePosition;
			screenPos.z = 10.0f;
			Vector2 pos;
			pos = Camera.main.ScreenToWorldPoint(screenPos);
			Collider2D c;
			c = Physics2D.OverlapPoint(pos);		
			if(c == false)
			{
				return;
			}
			for(int i = 1; i <= 4; i++)
			{
				string strName = "Ranking" + i;
				if(c.gameObject.name == strName)
				{
					if(i == 1)
					{
						LobiRankingBridge.PresentRanking();
					}
					if(i == 2)
					{
						// Register submits under the current name, or asks for a name first.
						// m_bSendRanking stays set, so ChangeName still sends the score after the
						// keyboard closes.
						m_bSendRanking= true;
						if(m_strName.Length > 0)
						{
							ChangeName();
						}
						else
						{
							m_nStep = 1;
							m_Keyboard = TouchScreenKeyboard.Open(m_strName, TouchScreenKeyboardType.Default);
						}
					}
					if(i == 3)
					{
						// Close returns to the title state without calling Title(), so the title
						// widgets and music stay as they were.
						EraseRanking();
						
						m_State = STATE.TITLE;
						m_nStep = 0;
						m_fTime = 0;
					}
					if(i == 4)
					{
						// Edit name only: the keyboard result updates the user name, but no score
						// is sent.
						m_nStep = 1;
						m_bSendRanking = false;
						m_Keyboard = TouchScreenKeyboard.Open(m_strName, TouchScreenKeyboardType.Default);
					}
					break;					
				}
			}
		}
		if(m_nStep == 1)
		{
			// Names are cut to 13 characters in Japanese and 26 otherwise; a 30-character English
			// name keeps its first 26.
			if(m_Keyboard.done == true)
			{
				m_strName = m_Keyboard.text;
				if(m_nLang == JAPANESE)
				{
					if(m_strName.Length > 13)
					{
						m_strName = m_strName.Substring(0, 13);
					}
				}
				else
				{
					if(m_strName.Length > 26)
					{
						m_strName = m_strName.Substring(0, 26);
					}
				}
				m_strRanking[0] = m_strName;
				ChangeName();
				m_nStep = 0;
			}
		}
	}
	
	/** 
	 *  プレイヤーの登録を行います。
	 *  ネットに接続していれば仮の名前で登録されます。
	 */
	private void Signup()
	{
		// Needs a non-empty base name and a reachable network. The result arrives by method name
		// on this GameObject, whose name is passed first.
		if(CanSignup("egg") == false)
		{
			return;
		}
		LobiCoreAPIBridge.SignupWithBaseName(name, "SignupWithBaseNameCallback", "egg");
	}
	
	/** 
	 *  プレイヤーを登録が終わったときのコールバック。run at Signup
	 */
	private void SignupWithBaseNameCallback(string message)
	{
	}
	
	/** 
	 *  プレイヤー名を記録します。
	 */
	private void ChangeName()
	{
		if(CanSignup(m_strName) == false)
		{
			return;
		}
		// The update is asynchronous, and ChangeNameCallback continues the chain. When a score is
		// being sent, the screen dims and a registering text is shown.
		LobiCoreAPIBridge.UpdateUserName(name, "ChangeNameCallback", m_strName);
		if(m_bSendRanking == true)
		{
			if(m_nLang == JAPANESE)
			{
				DrawText("登録中……", -2);
			}
			else
			{
				DrawText("REGISTER...", -2);
			}
			m_clrRanking.a = 0.3f;
			m_styleRanking.normal.textColor = m_clrRanking;
			Color clrGray = new Color(0.3f, 0.3f, 0.3f);
			for(int i = 0; i < 7; i++)
			{
				C.SetColor(m_Ranking[i], clrGray);
			}
		}
	}
	
	/** 
	 *  プレイヤーが登録できるかどうか。
	 *  SignupとChangeNameで呼ばれます
	 */
	private bool CanSignup(string strName)
	{
		// 名前が空
		if(string.IsNullOrEmpty(strName))
		{
			return false;
		}
		// ネットが通じているか調べます Check network Connected
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		return true;
	}
	
	/** 
	 *  ChangeNameが正常に終わった
	 */
	private void ChangeNameCallback(string message)
	{
		if(m_bSendRanking == true)
		{
			// Sends the best score; SendRankingCallback then fetches the player's rank.
			LobiRankingAPIBridge.SendRanking(name, "SendRankingCallback", "total", m_RankTbl[0].m_nScore);
			// 追加アイテム判定
			if(m_RankTbl[0].m_nScore != m_nAddItem[(int)ADD.REGIST_DAMAGE])
			{
				// A registration counts only when the score differs from the last registered one,
				// stored in REGIST_DAMAGE, so resending the same score adds nothing. Reaching
				// exactly 5 or 20 queues the thunder message, matching InitThunder's thresholds.
				m_nAddItem[(int)ADD.REGIST_NUM]++;
				m_nAddItem[(int)ADD.REGIST_DAMAGE] = m_RankTbl[0].m_nScore;
				if(m_nAddItem[(int)ADD.REGIST_NUM] == 5)
				{
					m_bPlusThunder = true;
				}
				if(m_nAddItem[(int)ADD.REGIST_NUM] == 20)
				{
					m_bPlusThunder = true;
				}
				SaveUser();
			}
		}
	}
	
	/** 
	 *  SendRankingが正常に終わった
	 */
	private void SendRankingCallback(string message)
	{
		LobiRankingAPIBridge.GetRankingList(name, "GetRankingListCallback", LobiRankingAPIBridge.RankingRange.All);
	}
	
	/** 
	 *  GetRankingListが正常に終わった
	 */
	private void GetRankingListCallback(string message)
	{
		// パース処理
		string key = "\"rank\":\"";
		// Reads the first "rank" string value from the response text by index search; it returns
		// without changes if the key or the closing quote is missing.
		int rankPos = message.IndexOf(key);
		if (rankPos == -1) 
		{
			return;
		}
		string rankStr = message.Substring(rankPos + key.Length);
		int endPos = rankStr.IndexOf("\"");
		if (endPos == -1) 
		{
			return;
		}
		string rank = rankStr.Substring(0, endPos);
		string rank2 = rank + "th";
		int nNum = int.Parse(rank);
		// Ordinal suffix: st, nd or rd by the last digit, unless the last two digits are 11–13.
		// For example, 21 → 21st, 112 → 112th, 103 → 103rd.
		if(nNum % 100 < 11 || nNum % 100 > 13)
		{
			if(nNum % 10 == 1)
			{
				rank2 = rank + "st";
			}
			if(nNum % 10 == 2)
			{
				rank2 = rank + "nd";
			}
			if(nNum % 10 == 3)
			{
				rank2 = rank + "rd";
			}
		}
		if(m_nLang == JAPANESE)
		{
			DrawText(rank + "位にランクイン！", -2);
		}
		else
		{
			DrawText("Ranked " + rank2 + "!", -2);
		}
		PlaySE("se006");
		// UpdateRanking finishes the sequence once this text window closes.
		m_bFadeRanking = true;
		m_clrRanking.a = 0.3f;
		m_styleRanking.normal.textColor = m_clrRanking;
		Color clrGray = new Color(0.3f, 0.3f, 0.3f);
		for(int i = 0; i < 7; i++)
		{
			C.SetColor(m_Ranking[i], clrGray);
		}
	}
	
	/** 
	 *  ヘルプ画面の制御を行います
	 */
	private void UpdateHelp()
	{
		// Each page waits 0.2 s, then for a click. It then fades all slots out over 0.3 s and
		// pauses 0.2 s before showing the next page, or the title after page 3.
		if(m_nStep == 0)
		{
			if(Time.time - m_fTime < 0.2f)
			{
				return;
			}
			if(Input.GetMouseButtonDown(0) == false)
			{
				return;
			}
			m_nStep = 1;
			m_fTime = Time.time;
		}
		if(m_nStep == 1)
		{
			float ft = (Time.time - m_fTime) / 0.3f;
			if(ft > 1)
			{
				ft = 1;
			}
			for(int i = 0; i < 10; i++)
			{
				C.SetAlpha(m_Help[i], 1 - ft);
			}
			if(ft >= 1)
			{
				m_nStep = 2;
				m_fTime = Time.time;
			}
		}
		if(m_nStep == 2)
		{
			if(Time.time - m_fTime < 0.2f)
			{
				return;
			}
			m_nStep = 3;
			m_fTime = Time.time;
		}
		if(m_nStep == 3)
		{
			m_nHelpPage++;
			for(int i = 0; i < 10; i++)
			{
				// Alpha is restored before repainting because PaintHelp does not reset it.
				C.SetAlpha(m_Help[i], 1);
			}
			if(m_nHelpPage >= 4)
			{
				EraseHelp();
				m_State = STATE.TITLE;
				m_nStep = 0;
				m_fTime = 0;
			}
			else
			{
				m_nStep = 0;
				m_fTime = Time.time;
				PaintHelp(m_nHelpPage);
			}
		}
	}
	
	/** 
	 *  パズルの開始処理がおわったあとの処理です。
	 */
	private void UpdateStart()
	{
		if(Time.time - m_fTime < 0.5f)
		{
			return;
		}
		// Moves to READY, whose step 0 fills the board; m_fTime of 0 lets the first row spawn at
		// once.
		m_State = STATE.READY;
		m_nStep = 0;
		m_fTime = 0;
	}
	
	/** 
	 *  ゲーム終了になるまでパネルの制御を行います。
	 */
	private void UpdateReady()
	{
		// Step 0 drops one row of new panels every 0.3 s until CreatePanel finds no empty cell,
		// then refills the queue; step 1 waits for the physics to settle.
		if(m_nStep == 0)
		{
			if(Time.time - m_fTime < 0.3f)
			{
				return;
			}
			m_fTime = Time.time;
			if(CreatePanel() == false)
			{
				m_nStep = 1;
				CreateNextPanel();
				ShowNextPanel();
			}
		}
		if(m_nStep == 1)
		{
			// Once settled, play resumes. From the first union on, the Go button is highlighted
			// when no move remains, and the turn bonuses are checked.
			if(IsPanelOK() == true)
			{
				m_State = STATE.NORMAL;
				m_nStep = 0;
				if(m_nUnion == 0)
				{
					return;
				}
				if(IsEndPanel() == true)
				{
					if(m_bFocusGo == false)
					{
						m_bFocusGo = true;
						RefreshGo();
					}
				}
				else
				{
					if(m_bFocusGo == true)
					{
						m_bFocusGo = false;
						RefreshGo();
					}
				}
				bool bBonus = false;
				string str = "Bones turning number!";
				if(m_nLang == JAPANESE)
				{
					str = "ターン数ボーナス！";
				}
				// At most one bonus per turn, with shuffle first: every 500 unions give a shuffle.
				// Otherwise NORMAL gives thunder every 200, and HARD gives a seal at 100 mod 200
				// and thunder at 0 mod 200. In HARD, 100 gives a seal, 200 thunder, and 500 a
				// shuffle instead of a seal.
				if(m_nUnion % 500 == 0)
				{
					bBonus = true;
					m_nSkillNum[SHUFFLE]++;
					if(m_nSkillNum[SHUFFLE] > 99)
					{
						m_nSkillNum[SHUFFLE] = 99;
					}
					PaintSkill(SHUFFLE);
					PlaySE("se004");
					// Codes 100–103 show the matching skill icon in the text window.
					DrawText(str, 100);
				}
				if(m_nMode == NORMAL && bBonus == false)
				{
					if(m_nUnion % 200 == 0)
					{
						bBonus = true;
						m_nSkillNum[THUNDER] += 1;
						if(m_nSkillNum[THUNDER] > 99)
						{
							m_nSkillNum[THUNDER] = 99;
						}
						PaintSkill(THUNDER);
						PlaySE("se004");
						DrawText(str, 103);
					}
				}
				if(m_nMode == HARD)
				{
					if(bBonus == false && m_nUnion % 200 == 100)
					{
						bBonus = true;
						m_nSkillNum[SEAL]++;
						if(m_nSkillNum[SEAL] > 99)
						{
							m_nSkillNum[SEAL] = 99;
						}
						PaintSkill(SEAL);
						PlaySE("se004");
						DrawText(str, 102);
					}
					if(bBonus == false && m_nUnion % 200 == 0)
					{
						bBonus = true;
						m_nSkillNum[THUNDER] += 1;
						if(m_nSkillNum[THUNDER] > 99)
						{
							m_nSkillNum[THUNDER] = 99;
						}
						PaintSkill(THUNDER);
						PlaySE("se004");
						DrawText(str, 103);
					}
				}
			}
		}
	}
	
	/** 
	 *  パネルに余裕が残っているか判定しています。
	 *  盤面に空きがない場合は、ゲーム終了判定になります。
	 */
	private bool IsPanelOK()
	{
		// The board counts as settled once the highest panel in the top row is below world y 7.2;
		// panels spawn at y 10, so this holds only after the last row has fallen.
		float py = 0;
		for(int x = 0; x < PANEL_CX; x++)
		{
			C.ASSERT(m_Board[5, x] != null);
			Vector2 obj = m_Board[5, x].GameObject.transform.position;
			if(obj.y > py)
			{
				py = obj.y;
			}
		}
		if(py < 7.2f)
		{
			return true;
		}
		return false;
	}
	
	/** 
	 *  Goボタンの表示を変えています。
	 */
	private void RefreshGo()
	{
		// The sprite index is language * 2 when focused and language * 2 + 1 otherwise: 0 and 1
		// for English, 2 and 3 for Japanese.
		if(m_bFocusGo == true)
		{
			if(m_nLang == JAPANESE)
			{
				m_Go.GetComponent<SpriteRenderer>().sprite = m_sptGo[m_nLang * 2];
			}
			else
			{
				m_Go.GetComponent<SpriteRenderer>().sprite = m_sptGo[0];
			}
			C.SetAlpha(m_Go, 1);
		}
		else
		{
			if(m_nLang == JAPANESE)
			{
				m_Go.GetComponent<SpriteRenderer>().sprite = m_sptGo[m_nLang * 2 + 1];
			}
			else
			{
				m_Go.GetComponent<SpriteRenderer>().sprite = m_sptGo[1];
			}
			C.SetAlpha(m_Go, 0.7f);
		}
	}
	
	/** 
	 *  ゲーム中の制御をしています。
	 */
	private void UpdateNormal()
	{
		// The Japanese icon ad appears after 60 seconds of the current game.
		if(m_nLang == JAPANESE)
		{
			if(m_bShowTopIcon == false)
			{
				if(Time.time - m_fGameTime > 60.0f)
				{
					m_bShowTopIcon = true;
					IMobileSdkAdsUnityPlugin.setVisibility(m_nIconID2, true);
				}
			}
		}
		// A dialog answer is pending: run the confirmed skill's sequence, or close the dialog on
		// No or close.
		if(m_nSel != -1)
		{
			if(m_SelType != TYPE.SEAL)
			{
				if(m_nSel == 0)
				{
					if(m_SelType == TYPE.SHUFFLE)
					{
						UpdateShuffle();
					}
					if(m_SelType == TYPE.BOMB)
					{
						UpdateBomb();
					}
					if(m_SelType == TYPE.THUNDER)
					{
						UpdateThunder();
					}
				}
				if(m_nSel == 1)
				{
					m_nSel = -1;
					EraseSelect();
				}
			}
			else
			{
				if(m_nSel >= 0 && m_nSel < 4)
				{
					// The chosen colour is sealed for 20 unions, and the queue is rebuilt so the
					// previews leave it out.
					m_nSealColor = m_nSel;
					m_nSealTurn = 20;
					m_nSel = -1;
					EraseSelect();
					ClearNextPanel();
					CreateNextPanel();
					ShowNextPanel();
					string[] strColor = { "赤", "緑", "水色", "黄色" };
					string[] strColor2 = { "Red", "Green", "Cyan", "Yellow"};
					if(m_nLang == JAPANESE)
					{
						DrawText("20ターンの間、" + strColor[m_nSealColor] + "の卵が封印された！");
					}
					else
					{
						DrawText(strColor2[m_nSealColor] + " eggs are sealed while 20 turns!");
					}
				}
				if(m_nSel == 4)
				{
					m_nSel = -1;
					EraseSelect();
				}
			}
			return;
		}
		// Escape asks whether to return to the title.
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			m_SelType = TYPE.BACK;
			string str = "Back to Title?";
			if(m_nLang == JAPANESE)
			{
				str = "タイトルに戻りますか？";
			}
			Select(str);
			return;
		}
		if(Input.GetMouseButtonDown(0) == true)
		{
			// Panel taps take priority; the skill and button hit tests run only when no panel was
			// hit.
			TouchPanel(Input.mousePosition);
			if(m_bHit == false)
			{
				TouchIcon(Input.mousePosition);
			}
		}
		// The flood fill and the union run in the same frame as the tap.
		if(m_bHit == true)
		{
			SearchPanel();
			UnionPanel();
			m_bHit = false;
		}
	}
	
	/** 
	 *  シャッフルを制御してます。
	 */
	private void UpdateShuffle()
	{
		// Fades to white, swaps the panels while hidden, holds 0.3 s, then fades back in and
		// clears m_nSel. Each step waits for a later frame, since Update skips frames during a
		// fade.
		if(m_nStep == 0)
		{
			m_nStep = 1;
			m_Game.FadeOut(0.3f, new Color(1, 1, 1));
		}
		else if(m_nStep == 1)
		{
			EraseSelect();
			Shuffle();
			m_fTime = Time.time;
			m_nStep = 2;
		}
		else if(m_nStep == 2)
		{
			if(Time.time - m_fTime < 0.3f)
			{
				return;
			}
			m_nStep = 3;
			m_Game.FadeIn(0.3f, new Color(1, 1, 1));
		}
		else if(m_nStep == 3)
		{
			m_nSel = -1;
			m_nStep = 0;
			m_fTime = Time.time;
		}
	}
	
	/** 
	 *  爆弾を制御してます。
	 */
	private void UpdateBomb()
	{
		// Steps 0–4 reveal one target every 0.5 s, step 5 holds 1 s and then hides them, and step
		// 6 fades the five panels over 0.3 s before destroying them.
		if(m_nStep >= 0 && m_nStep < 5)
		{
			if(Time.time - m_fTime < 0.5f)
			{
				return;
			}
			m_fTime = Time.time;
			// Bomb points store the column in x and the row in y.
			Point pt = m_BombList[m_nStep];
			Panel pan = m_Board[pt.y, pt.x];
			m_Target[m_nStep].transform.position = pan.GameObject.transform.position;
			m_Target[m_nStep].GetComponent<SpriteRenderer>().enabled = true;
			m_nStep++;
		}
		else if(m_nStep == 5)
		{
			if(Time.time - m_fTime < 1.0f)
			{
				return;
			}
			for(int i = 0; i < MAX_BOMB_PANEL; i++)
			{
				m_Target[i].GetComponent<SpriteRenderer>().enabled = false;
			}
			PlaySE("se003");
			PlaySE("se003");
			m_nStep = 6;
			m_fTime = Time.time;
		}
		// A plain if, so the fade in step 6 begins in the same frame that step 5 ends.
		if(m_nStep == 6)
		{
			float ft = (Time.time - m_fTime) / 0.3f;
			if(ft > 1)
			{
				ft = 1;
			}
			for(int i = 0; i < m_BombList.Count; i++)
			{
				Point pt = m_BombList[i];
				C.ASSERT(m_Board[pt.y, pt.x] != null);
				C.SetAlpha(m_Board[pt.y, pt.x].GameObject, 1 - ft);
				C.SetAlpha(m_Board[pt.y, pt.x].Enemy, 1 - ft);
			}
			if(ft >= 1)
			{
				m_nSel = -1;
				for(int i = 0; i < m_BombList.Count; i++)
				{
					Point pt = m_BombList[i];
					GameObject enemyGo = m_Board[pt.y, pt.x].Enemy;
					enemyGo.GetComponent<SpriteRenderer>().sprite = null;
					Destroy(enemyGo);
					GameObject panGo = m_Board[pt.y, pt.x].GameObject;
					panGo.GetComponent<SpriteRenderer>().sprite = null;
					Destroy(panGo);
					m_Board[pt.y, pt.x] = null;
				}
				m_BombList.Clear();
				// Compaction moves only references; the panels fall by physics, and READY refills
				// the top.
				PackPanel();
				m_State = STATE.READY;
				m_nStep = 0;
				m_fTime = Time.time;
			}
		}
	}
	
	/** 
	 *  雷を制御してます。
	 */
	private void UpdateThunder()
	{
		// Fades the tapped panel over 0.3 s from the moment Yes was pressed, then destroys it and
		// lets the board refill.
		float ft = (Time.time - m_fTime) / 0.3f;
		if(ft > 1)
		{
			ft = 1;
		}
		if(m_bPlaySE == true)
		{
			PlaySE("se003");
			m_bPlaySE = false;
		}
		C.ASSERT(m_Board[m_ptTouch.y, m_ptTouch.x] != null);
		C.SetAlpha(m_Board[m_ptTouch.y, m_ptTouch.x].GameObject, 1 - ft);
		C.SetAlpha(m_Board[m_ptTouch.y, m_ptTouch.x].Enemy, 1 - ft);
		if(ft >= 1)
		{
			m_nSel = -1;
			EraseSelect();
			m_bPlaySE = true;
			GameObject enemyGo = m_Board[m_ptTouch.y, m_ptTouch.x].Enemy;
			enemyGo.GetComponent<SpriteRenderer>().sprite = null;
			Destroy(enemyGo);
			GameObject panGo = m_Board[m_ptTouch.y, m_ptTouch.x].GameObject;
			panGo.GetComponent<SpriteRenderer>().sprite = null;
			Destroy(panGo);
			m_Board[m_ptTouch.y, m_ptTouch.x] = null;
			PackPanel();
			m_State = STATE.READY;
			m_nStep = 0;
			m_fTime = Time.time;
		}
	}
	
	/** 
	 *  結合したパネルをLVアップまでを制御しています。
	 */
	private void UpdateUnion()
	{
		// Step 0 slides the merged panels onto the tapped one over 0.5 s; step 1 levels it up in
		// pulses; step 3 shrinks it back; step 4 restores gravity.
		if(m_nStep == 0)
		{
			float ft = (Time.time - m_fTime) / 0.5f;
			if(ft > 1)
			{
				ft = 1;
			}
			for(int i = 0; i < m_UnionList.Count; i++)
			{
				Vector2 pos;
				// Linear slide: at ft 0 each panel is at its InitPos, at ft 1 on the tapped panel.
				// A panel that started 2 units to the left is 1 unit left at ft 0.5.
				pos.x = m_vtUnion.x + (1 - ft) * (m_UnionList[i].InitPos.x - m_vtUnion.x);
				pos.y = m_vtUnion.y + (1 - ft) * (m_UnionList[i].InitPos.y - m_vtUnion.y);
				m_UnionList[i].GameObject.transform.position = pos;
			}
			if(ft >= 1)
			{
				m_nStep = 1;
				// A level-10 panel skips the first pulse, since m_fTime of 0 makes the 0.3 s check
				// pass at once.
				if(m_UnionPanel.LV == 10)
				{
					m_fTime = 0;
				}
				else
				{
					// UnionPanel raised the level without changing the sprite. Updating the sprite
					// here starts a 0.3 s pulse; otherwise m_fTime of 0 skips the pulse.
					if(m_UnionPanel.LV != m_nMaxLV)
					{
						m_UnionPanel.LV = m_nMaxLV;
						m_UnionPanel.Enemy.GetComponent<SpriteRenderer>().sprite = 
							m_sptEnemy[m_UnionPanel.Type * 10 + m_UnionPanel.LV];
						m_fTime = Time.time;
					}
					else
					{
						if(m_UnionPanel.Enemy.GetComponent<SpriteRenderer>().sprite != 
							m_sptEnemy[m_UnionPanel.Type * 10 + m_UnionPanel.LV])
						{
							m_UnionPanel.Enemy.GetComponent<SpriteRenderer>().sprite = 
								m_sptEnemy[m_UnionPanel.Type * 10 + m_UnionPanel.LV];
							m_fTime = Time.time;
						}
						else
						{
							m_fTime = 0;
						}
					}
				}
				// The merged panels are destroyed once they reach the target.
				for(int i = 0; i < m_UnionList.Count; i++)
				{
					m_UnionList[i].Enemy.GetComponent<SpriteRenderer>().sprite = null;
					Destroy(m_UnionList[i].Enemy);
					m_UnionList[i].GameObject.GetComponent<SpriteRenderer>().sprite = null;
					Destroy(m_UnionList[i].GameObject);
				}
				m_UnionList.Clear();
			}
		}
		// Step 1 repeats: each 0.3 s pulse scales the panel up by as much as 30%, then the level
		// rises by one until it reaches m_nUnionLV. se002 plays on the final pulse and se001 on
		// the others.
		if(m_nStep == 1)
		{
			if(Time.time - m_fTime < 0.3f)
			{
				float ft = (Time.time - m_fTime) / 0.3f;
				m_vtScale.x = 1 + 0.3f * ft;
				m_vtScale.y = 1 + 0.3f * ft;
				if(m_Rank.GetComponent<SpriteRenderer>().enabled == true)
				{
					C.SetScale(m_Rank, m_vtScale);
				}
				if(m_UnionPanel.LV >= m_nUnionLV)
				{
					C.SetScale(m_UnionPanel.GameObject, m_vtScale);
					if(m_bPlaySE == true)
					{
						PlaySE("se002");
						m_bPlaySE = false;
					}
				}
				else
				{
					if(m_bPlaySE == true)
					{
						PlaySE("se001");
						m_bPlaySE = false;
					}
				}
				return;
			}
			m_fTime = Time.time;
			m_bPlaySE = true;
			if(m_UnionPanel.LV >= m_nUnionLV)
			{
				m_nStep = 3;
				return;
			}
			m_UnionPanel.LV++;
			m_vtScale.x = 1;
			m_vtScale.y = 1;
			C.SetScale(m_Rank, m_vtScale);
			// BOSS and STAR panels become STAR, with enemy sprite 40 + level - 10; level 12 uses
			// sprite 42.
			if(m_UnionPanel.Type == BOSS || m_UnionPanel.Type == STAR)
			{
				m_UnionPanel.Type = STAR;
				m_UnionPanel.GameObject.GetComponent<SpriteRenderer>().sprite = m_sptPanel[m_UnionPanel.Type];
				m_UnionPanel.Enemy.GetComponent<SpriteRenderer>().sprite = m_sptEnemy[40 + m_UnionPanel.LV - 10];
				C.SetAlpha(m_UnionPanel.GameObject, END_ALPHA);
				C.SetAlpha(m_UnionPanel.Enemy, 1);
			}
			else
			{
				// A colour panel reaching 10 becomes BOSS. Below 10 the alpha steps from 0.9
				// toward 0.98; level 5 gives 0.9 + 0.08 * 0.5 = 0.94.
				if(m_UnionPanel.LV >= 10)
				{
					m_UnionPanel.Type = BOSS;
					m_UnionPanel.GameObject.GetComponent<SpriteRenderer>().sprite = m_sptPanel[m_UnionPanel.Type];
					m_UnionPanel.Enemy.GetComponent<SpriteRenderer>().sprite = m_sptEnemy[40];
					C.SetAlpha(m_UnionPanel.GameObject, END_ALPHA);
				}
				else
				{
					float ft = (m_UnionPanel.LV - 1) / 8.0f;
					C.SetAlpha(m_UnionPanel.GameObject, INIT_ALPHA + (END_ALPHA - INIT_ALPHA) * ft);
					m_UnionPanel.Enemy.GetComponent<SpriteRenderer>().sprite = 
						m_sptEnemy[m_UnionPanel.Type * 10 + m_UnionPanel.LV];
				}
				// The rank badge sits above the panel, nudged right for single-digit levels and
				// inward at the edges. Level 4 in column 0 (x 0.5) gives 0.5 - 0.05 + 0.1 + 0.12 =
				// 0.67.
				Vector2 posRank = new Vector2(m_vtUnion.x - 0.05f, m_vtUnion.y + 0.5f);
				if(m_UnionPanel.LV < 10)
				{
					posRank.x += 0.1f;
				}
				if(m_vtUnion.x < 1)
				{
					posRank.x += 0.12f;
				}
				if(m_vtUnion.x > 5)
				{
					posRank.x -= 0.24f;
				}
				C.SetObject(m_Rank, m_sptRank[m_UnionPanel.LV - 1], posRank.x, posRank.y, 6, true);
			}
		}
		if(m_nStep == 2)
		{
			if(Time.time - m_fTime > 0.2f)
			{
				m_nStep = 3;
				m_fTime = Time.time;
				return;
			}
			else
			{
				float ft = (Time.time - m_fTime) / 0.3f;
				m_vtScale.x = 1 + 0.3f * ft;
				m_vtScale.y = 1 + 0.3f * ft;
				C.SetScale(m_UnionPanel.GameObject, m_vtScale);
			}
		}
		// Shrinks the panel from 1.3 back to 1 over 0.3 s, then hides the badge and announces any
		// STAR level.
		if(m_nStep == 3)
		{
			if(Time.time - m_fTime > 0.3f)
			{
				m_nStep = 4;
				m_fTime = Time.time;
				m_vtScale.x = 1;
				m_vtScale.y = 1;
				C.SetScale(m_UnionPanel.GameObject, m_vtScale);
				C.SetScale(m_Rank, m_vtScale);
				m_Rank.GetComponent<SpriteRenderer>().enabled = false;
				if(m_nUnionLV > 10)
				{
					int nLang = 0;
					if(m_nLang == JAPANESE)
					{
						nLang = 1;
					}
					string[] strMessage = { " has descended!", " 降臨！" };
					// Levels 11–30 map to names and portraits 1–20; DrawText also awards thunder
					// for them.
					DrawText(m_strEnemy[nLang][m_nUnionLV - 10] + strMessage[nLang], m_nUnionLV - 10);
					PlaySE("se006");
				}
				return;
			}
			else
			{
				float ft = (Time.time - m_fTime) / 0.3f;
				m_vtScale.x = 1.3f - 0.3f * ft;
				m_vtScale.y = 1.3f - 0.3f * ft;
				C.SetScale(m_UnionPanel.GameObject, m_vtScale);
			}
		}
		if(m_nStep == 4)
		{
			// Gravity was off during the animation; READY refills the emptied cells.
			m_State = STATE.READY;
			m_nStep = 0;
			m_fTime = Time.time;
			SetGravity(true);
		}
	}

	/** 
	 *  盤面のパネルを敵としてリストに追加します。
	 */
	public void AddDevilPanel(GameObject parent, List <Pawn> list)
	{
		// The outer loop runs through levels 1 to 30, so pawns are added in ascending level. A
		// pawn's level equals the panel level up to 10 and doubles the excess beyond it: 15 → 20,
		// 30 → 50.
		for(int i = 1; i <= 30; i++)
		{
			for(int x = 0; x < PANEL_CX; x++)
			{
				for(int y = 0; y < PANEL_CY; y++)
				{
					if(m_Board[x, y] == null)
					{
						continue;
					}
					if(i != m_Board[x, y].LV)
					{
						continue;
					}
					Pawn pawn = new Pawn(m_Battle, Battle.DEVIL);
					GameObject enemyGo = new GameObject("Devil");
					enemyGo.transform.parent = parent.transform;
					if(i < 10)
					{
						int nType = m_Board[x, y].Type;
						C.SetObject(enemyGo, m_sptEnemy[nType * 10 + i], 0, 0, 1, true);
					}
					else
					{
						C.SetObject(enemyGo, m_sptEnemy[40 + i - 10], 0, 0, 1, true);
					}
					pawn.GameObject = enemyGo;
					if(i <= 10)
					{
						pawn.LV = i;
					}
					else
					{
						pawn.LV = 10 + (i - 10) * 2;
					}
					list.Add(pawn);
				}
			}
		}
	}
	
	/** 
	 *  テスト用の敵をリストに追加します。
	 */
	public void AddTestDevil(GameObject parent, List <Pawn> list)
	{
		{
			// Builds 36 pawns: the first 21 start at level 4 and each has a 30% chance to raise
			// the level by one. The last 15 take nLVTbl backwards, from i = 21 → 16 up to i = 35 →
			// 23.
			int nLV = 4;
			int[] nLVTbl = { 23, 22, 21, 20, 20, 20, 19, 19, 19, 18, 18, 18, 17, 17, 16 };
			for(int i = 0; i < 36; i++)
			{
				Pawn pawn = new Pawn(m_Battle, Battle.DEVIL);
				GameObject enemyGo = new GameObject("Devil");
				enemyGo.transform.parent = parent.transform;
				if(i >= 36 - nLVTbl.Length)
				{
					nLV = nLVTbl[36 - i - 1];
				}
				if(nLV < 10)
				{
					int nType = UnityEngine.Random.Range(0, 4);
					C.SetObject(enemyGo, m_sptEnemy[nType * 10 + nLV], 0, 0, 1, true);
				}
				else
				{
					C.SetObject(enemyGo, m_sptEnemy[40 + nLV - 10], 0, 0, 1, true);
				}
				pawn.GameObject = enemyGo;
				if(nLV <= 10)
				{
					pawn.LV = nLV;
				}
				else
				{
					pawn.LV = 10 + (nLV - 10) * 2;
				}
				list.Add(pawn);
				if(UnityEngine.Random.Range(0, 100) < 30)
				{
					nLV++;
					if(nLV > 30)
					{
						nLV = 30;
					}
				}
			}
		}
	}
	
	/** 
	 *  BGMを再生するよメソッドです。
	 *  @param strName BGMの名前
	 *  @param fTime フェードインの秒数
	 */	
	public void PlayBgm(string strName, float fTime)
	{
		// Skipped silently when BGM is off; SE playback follows the same rule below.
		if(m_bBGM == true)
		{
			Singleton<SoundPlayer>.instance.PlayBGM(strName, fTime);
		}
	}

	/** 
	 *  BGMを再生するよメソッドです。
	 *  @param strName BGMの名前
	 *	@see #PlayBgm(string strName, float fTime)
	 */
	public void PlayBgm(string strName)
	{
		PlayBgm(strName, 0);
	}

	/** 
	 *  BGMをポーズするよメソッドです。
	 */
	public void PauseBgm()
	{
		Singleton<SoundPlayer>.instance.PauseBGM();
	}

	/** 
	 *  BGMをストップするよメソッドです。
	 *  @param fTime フェードアウトの秒数
	 */	
	public void StopBgm(float fTime)
	{
		Singleton<SoundPlayer>.instance.StopBGM(fTime);
	}

	/** 
	 *  BGMをストップするよメソッドです。
	 *  @see #StopBgm(float fTime)
	 */
	public void StopBgm()
	{
		StopBgm(0);
	}
	
	/** 
	 *  SEを再生するよメソッドです。
	 *  @param strName SEの名前
	 *  @param bPlay 効果音を再生するかどうか
	 */
	public void PlaySE(string strName, bool bPlay)
	{
		if(m_bSE == true)
		{
			Singleton<SoundPlayer>.instance.PlaySE(strName, bPlay);
		}
	}
	
	/** 
	 *  SEを再生するよメソッドです。
	 *  @param strName SEの名前
	 *  @see #PlaySE(string strName, bool bPlay)
	 */
	public void PlaySE(string strName)
	{
		PlaySE(strName, true);
	}
	
	/** 
	 *  スキルを描画します。
	 */
	private void PaintSkill()
	{
		for(int i = 0; i < 4; i++)
		{
			PaintSkill(i);
		}
	}
	
	/** 
	 *  スキルを消去します。
	 */
	private void EraseSkill()
	{
		for(int i = 0; i < 4; i++)
		{
			EraseSkill(i);
		}
	}
	
	/**
	 *  スキルを描画します。
	 */	
	private void PaintSkill(int nSkill)
	{
		// The counter is drawn to the right of the icon at a fixed y, so it follows only the
		// icon's x.
		m_Skill[nSkill].GetComponent<SpriteRenderer>().enabled = true;
		float fx = m_Skill[nSkill].transform.position.x;
		m_NumSkill[nSkill].SetNum(m_nSkillNum[nSkill], new Vector2(fx + 0.65f, -0.35f), new Vector2(0.22f, 0.32f));
		m_NumSkill[nSkill].SetOrder(6);
	}
	
	/**
	 *  スキルを消去します。
	 */
	private void EraseSkill(int nSkill)
	{
		m_Skill[nSkill].GetComponent<SpriteRenderer>().enabled = false;
		m_NumSkill[nSkill].EraseNum();
	}
	
	/** 
	 *  パネルをランダムに生成します。
	 *  NextPanelがある場合は、そちらを先に使います。
	 */
	private bool CreatePanel()
	{
		// Fills only the lowest row that has an empty cell, then stops. It returns whether
		// anything was placed, so UpdateReady keeps calling it until it returns false.
		bool bAdd = false;
		GameObject panelRoot = gameObject.transform.FindChild("Panel").gameObject;
		// 通常モードと封印モード
		int[] nType = new int[4];
		int nMax = 4;
		for(int i = 0; i < 4; i++)
		{
			nType[i] = i;
		}
		
		// NORMAL draws from RED, GREEN and CYAN. HARD draws from all four, or from the three
		// unsealed colours: a YELLOW seal gives 0, 1, 2 and a GREEN seal 0, 2, 3.
		if(m_nMode == NORMAL)
		{
			nMax = 3;
		}
		else if(m_nSealColor != -1)
		{
			nMax = 3;
			int nIndex = 0;
			for(int i = 0; i < 4; i++)
			{
				if(i != m_nSealColor)
				{
					nType[nIndex++] = i;
				}
			}
		}
		for(int y = 0; y < PANEL_CY; y++)
		{
			for(int x = 0; x < PANEL_CX; x++)
			{
				if(m_Board[y, x] != null)
				{
					continue;
				}
				bAdd = true;
				int nNextIndex = -1;
				for(int i = 0; i < 3; i++)
				{
					if(m_NextPanel[i] != null)
					{
						nNextIndex = i;
						break;
					}
				}
				// Queued panels are used before new ones, lowest index first; each is placed above
				// its column and woken so it falls.
				if(nNextIndex >= 0)
				{
					C.SetPosition(m_NextPanel[nNextIndex].GameObject, x + 0.5f, 10);
					m_NextPanel[nNextIndex].GameObject.GetComponent<Rigidbody2D>().WakeUp();
					m_Board[y, x] = m_NextPanel[nNextIndex];
					m_NextPanel[nNextIndex] = null;
				}
				else
				{
					// A new panel is spawned at world (x + 0.5, 10), above its column, at the
					// initial alpha.
					Panel pan = new Panel(nType[UnityEngine.Random.Range(0, nMax)]);
					GameObject go = (GameObject)UnityEngine.Object.Instantiate(m_Prefab, new Vector3(x + 0.5f, 10, 0), Quaternion.identity);
					go.GetComponent<SpriteRenderer>().sprite = m_sptPanel[pan.Type];
					go.transform.parent = panelRoot.transform;
					C.SetAlpha(go, INIT_ALPHA);
					pan.GameObject = go;
					pan.SetEnemy(m_sptEnemy[pan.Type * 10 + pan.LV]);
					m_Board[y, x] = pan;
				}
			}
			if(bAdd == true)
			{
				break;
			}
		}
		return bAdd;
	}
	
	/** 
	 *  ネクストパネルを生成する
	 */
	private void CreateNextPanel()
	{
		// Keeps the unused queued panels and moves them to the front, then fills the remaining
		// slots with new random panels, asleep off the board at x = i - 3.5.
		GameObject panelRoot = gameObject.transform.FindChild("Panel").gameObject;
		int[] nType = new int[4];
		int nMax = 4;
		for(int i = 0; i < 4; i++)
		{
			nType[i] = i;
		}
		if(m_nMode == NORMAL)
		{
			nMax = 3;
		}
		else if(m_nSealColor != -1)
		{
			nMax = 3;
			int nIndex = 0;
			for(int i = 0; i < 4; i++)
			{
				if(i != m_nSealColor)
				{
					nType[nIndex++] = i;
				}
			}
		}
		int nNext = 0;
		for(int i = 0; i < 3; i++)
		{
			if(m_NextPanel[i] != null)
			{
				nNext++;
			}
		}
		if(nNext >= 3)
		{
			return;
		}
		if(nNext > 0)
		{
			for(int i = 0; i < nNext; i++)
			{
				// After CreatePanel consumes from the front, the remaining panels sit at the end.
				// With one used, [1] and [2] move to [0] and [1].
				m_NextPanel[i] = m_NextPanel[3 - nNext + i];
				C.SetPosition(m_NextPanel[i].GameObject, i - 3.5f, 0.5f);
			}
			for(int i = nNext; i < 3; i++)
			{
				m_NextPanel[i] = null;
			}
		}
		for(int i = nNext; i < 3; i++)
		{
			Panel pan = new Panel(nType[UnityEngine.Random.Range(0, nMax)]);
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(m_Prefab, new Vector3(i - 3.5f, 0.5f, 0), Quaternion.identity);
			go.GetComponent<SpriteRenderer>().sprite = m_sptPanel[pan.Type];
			go.GetComponent<Rigidbody2D>().Sleep();
			go.transform.parent = panelRoot.transform;
			C.SetAlpha(go, INIT_ALPHA);
			pan.GameObject = go;
			pan.SetEnemy(m_sptEnemy[pan.Type * 10 + pan.LV]);
			m_NextPanel[i] = pan;
		}
	}
	
	/** 
	 *  NextPanelを消去する
	 */
	private void ClearNextPanel()
	{
		for(int i = 0; i < 3; i++)
		{
			if(m_NextPanel[i] != null)
			{
				m_NextPanel[i].Enemy.GetComponent<SpriteRenderer>().sprite = null;
				Destroy(m_NextPanel[i].Enemy);
				m_NextPanel[i].GameObject.GetComponent<SpriteRenderer>().sprite = null;
				Destroy(m_NextPanel[i].GameObject);
				m_NextPanel[i] = null;
			}
		}
	}
	
	/** 
	 *  ネクストパネルを描画する
	 */
	private void ShowNextPanel()
	{
		// Mirrors the queue in the three preview sprites and hides the empty slots.
		for(int i = 0; i < 3; i++)
		{
			if(m_NextPanel[i] != null)
			{
				m_Next[i].GetComponent<SpriteRenderer>().sprite = m_sptPanel[m_NextPanel[i].Type];
				m_Next[i].GetComponent<SpriteRenderer>().enabled = true;
			}
			else
			{
				m_Next[i].GetComponent<SpriteRenderer>().enabled = false;
			}
		}
	}
	
	/** 
	 *  タッチを制御してます。
	 */
	private void TouchPanel(Vector3 point)
	{
		// z = 10 sets the depth for ScreenToWorldPoint. The hit must be a collider whose name
		// contains "Panel", which instantiated prefab copies have.
		point.z = 10.0f;
		Vector3 pos = Camera.main.ScreenToWorldPoint(point);
		Collider2D c = Physics2D.OverlapPoint(pos);
		if(c == false)
		{
			return;
		}
		if(c.gameObject.name.IndexOf("Panel") == -1)
		{
			return;
		}
		GameObject obj = c.gameObject;
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				if(m_Board[y, x] != null && m_Board[y, x].GameObject == obj)
				{
					// STAR panels cannot be tapped.
					if(m_Board[y, x].Type != STAR)
					{
						m_bHit = true;
						m_ptTouch = new Point(x, y);
						PlaySE("se000");
					}
				}
			}
		}
	}
	
	/** 
	 *  アイコンのタッチを制御してます。
	 */
	private void TouchIcon(Vector3 point)
	{
		// Each skill hit box extends 0.65 right and down from the icon's position. Only shuffle,
		// bomb and seal are checked; thunder is offered by tapping a lone panel.
		Vector2 pos = Camera.main.ScreenToWorldPoint(point);
		for(int i = 0; i < 3; i++)
		{
			Vector2 obj = m_Skill[i].transform.position;
			if(pos.x >= obj.x && pos.x <= obj.x + 0.65f && 
				pos.y >= obj.y - 0.65f && pos.y <= obj.y)
			{
				if(i == SHUFFLE)
				{
					if(m_nSkillNum[SHUFFLE] > 0)
					{
						m_SelType = TYPE.SHUFFLE;
						string str = "Do you want to run the shuffle?";
						if(m_nLang == JAPANESE)
						{
							str = "シャッフルを実行しますか？";
						}
						Select(str);
					}
				}
				if(i == BOMB)
				{
					if(m_nSkillNum[BOMB] > 0)
					{
						m_SelType = TYPE.BOMB;
						string str = "Destroys " + MAX_BOMB_PANEL + " eggs randomly. Do you want to run?";
						if(m_nLang == JAPANESE)
						{
							str = "ランダムで卵を" + MAX_BOMB_PANEL + "個破壊します、実行しますか？";
						}
						Select(str);
					}
				}
				if(i == SEAL)
				{
					if(m_nSkillNum[SEAL] > 0)
					{
						m_SelType = TYPE.SEAL;
						string str = "Eggs with the selected color will not appear for 20 turns.";
						if(m_nLang == JAPANESE)
						{
							str = "選んだ色の卵が20ターン出なくなります";
						}
						Select(str);
					}
				}
				return;
			}
		}
		// The Back and Go boxes are tested independently of each other.
		Vector2 pos2 = m_Back.transform.position;
		if(pos.x >= pos2.x && pos.x <= pos2.x + 0.9f &&
			pos.y >= pos2.y - 0.6f && pos.y <= pos2.y)
		{
			m_SelType = TYPE.BACK;
			string str = "Back to Title?";
			if(m_nLang == JAPANESE)
			{
				str = "タイトルに戻りますか？";
			}
			Select(str);
		}
		Vector2 pos3 = m_Go.transform.position;
		if(pos.x >= pos3.x && pos.x <= pos3.x + 1.26f &&
			pos.y >= pos3.y - 0.8f && pos.y <= pos3.y)
		{
			m_SelType = TYPE.GO;
			string str = "Do you want to fight in the current organization?";
			if(m_nLang == JAPANESE)
			{
				str = "現在の編成で出陣しますか？";
			}
			Select(str);
		}
	}
	
	/** 
	 *  パネルのシャッフルを制御してます。
	 */
	private void Shuffle()
	{
		Point pt1 = new Point();
		Point pt2 = new Point();
		Panel pan;
		Vector2 tempPos;
		int n = 0;
		
		// The first pass packs every panel above level 10 into linear slots 0, 1, … (slot = column
		// + row * 6, bottom row first), highest level first. Fifty random swaps then mix slots
		// n..35. For example, two level-12 panels and one level-11 panel end up in slots 0, 1 and
		// 2.
		for(int lv = 30; lv > 10; lv--)
		{
			for(int i = 0; i < PANEL_CY; i++)
			{
				for(int j = 0; j < PANEL_CX; j++)
				{
					C.ASSERT(m_Board[i, j] != null);
					if(lv != m_Board[i, j].LV)
					{
						continue;
					}
					// Cells before slot n were placed by this pass already and are skipped.
					if(j + i * PANEL_CX < n)
					{
						continue;
					}
					int x = n % PANEL_CX;
					int y = n / PANEL_CX;
					pan = m_Board[i, j];
					// Each swap exchanges both the board references and the two objects' world
					// positions.
					tempPos = m_Board[y, x].GameObject.transform.position;
					m_Board[i, j] = m_Board[y, x];
					m_Board[i, j].GameObject.transform.position = pan.GameObject.transform.position;
					m_Board[y, x] = pan;
					m_Board[y, x].GameObject.transform.position = tempPos;
					n++;
				}
			}
		}
		for(int i = 0; i < 50; i++)
		{
			// Integer Random.Range excludes the upper bound, so indices run from n to 35; swapping
			// a slot with itself changes nothing.
			int nIndex1 = UnityEngine.Random.Range(n, 36);
			int nIndex2 = UnityEngine.Random.Range(n, 36);
			pt1.x = nIndex1 % PANEL_CX;
			pt1.y = nIndex1 / PANEL_CX;
			pt2.x = nIndex2 % PANEL_CX;
			pt2.y = nIndex2 / PANEL_CX;
			pan = m_Board[pt1.y, pt1.x];
			tempPos = m_Board[pt2.y, pt2.x].GameObject.transform.position;
			m_Board[pt1.y, pt1.x] = m_Board[pt2.y, pt2.x];
			m_Board[pt1.y, pt1.x].GameObject.transform.position = pan.GameObject.transform.position;
			m_Board[pt2.y, pt2.x] = pan;
			m_Board[pt2.y, pt2.x].GameObject.transform.position = tempPos;
		}
	}
	
	/** 
	 *  パネルの爆弾を制御してます。
	 */
	private void Bomb()
	{
		// Draws random cells until five distinct ones are collected; a duplicate is discarded and
		// drawn again.
		m_BombList.Clear();
		while(true)
		{
			int x = UnityEngine.Random.Range(0, PANEL_CX);
			int y = UnityEngine.Random.Range(0, PANEL_CY);
			bool bAdd = true;
			for(int i = 0; i < m_BombList.Count; i++)
			{
				if(x == m_BombList[i].x && y == m_BombList[i].y)
				{
					bAdd = false;
					break;
				}
			}
			if(bAdd == true)
			{
				m_BombList.Add(new Point(x, y));
			}
			if(m_BombList.Count >= MAX_BOMB_PANEL)
			{
				break;
			}
		}
	}
	
	/** 
	 *  パネルの探索を制御してます。
	 */
	private void SearchPanel()
	{
		// Clears every Hit and Check mark, then flood-fills from the tapped cell.
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				if(m_Board[y, x] == null)
				{
					continue;
				}
				m_Board[y, x].Hit = false;
				m_Board[y, x].Check = false;
			}
		}
		SearchNextPanel(m_ptTouch.x, m_ptTouch.y);
	}
	
	/** 
	 *  次のパネルの探索を制御してます。
	 */
	private bool SearchNextPanel(int x, int y)
	{
		// 枠
		if(x < 0 || x >= PANEL_CX || y < 0 || y >= PANEL_CY)
		{
			return false;
		}
		// Check prevents revisiting, and a cell of another type stops the fill. Recursion reaches
		// the four orthogonal neighbours, so it goes at most 36 calls deep.
		if(m_Board[y, x].Check == true)
		{
			return false;
		}
		if(m_Board[m_ptTouch.y, m_ptTouch.x].Type != m_Board[y, x].Type)
		{
			return false;
		}
		m_Board[y, x].Hit = true;
		m_Board[y, x].Check = true;
		SearchNextPanel(x, y - 1);
		SearchNextPanel(x, y + 1);
		SearchNextPanel(x - 1, y);
		SearchNextPanel(x + 1, y);
		return false;
	}
	
	/**
	 *  先ほど探索したパネルを結合を制御してます。
	 */
	private void UnionPanel()
	{
		// Moves every Hit panel except the tapped one off the board into m_UnionList, summing
		// their levels. nCount includes the tapped panel, and m_nMaxLV is the highest level in the
		// whole group.
		m_UnionList.Clear();
		int nCount = 0;
		int nSum = 0;
		m_nMaxLV = 1;
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				if(m_Board[y, x] == null)
				{
					continue;
				}
				if(m_Board[y, x].Hit == false)
				{
					continue;
				}
				nCount++;
				if(m_Board[y, x].LV > m_nMaxLV)
				{
					m_nMaxLV = m_Board[y, x].LV;
				}
				if(x == m_ptTouch.x && y == m_ptTouch.y)
				{
					continue;
				}
				nSum += m_Board[y, x].LV;
				m_UnionList.Add(m_Board[y, x]);
				m_Board[y, x] = null;
			}
		}
		// union
		if(nCount <= 1)
		{
			// A lone panel cannot merge; if thunder remains, the panel is marked and the thunder
			// dialog opens.
			if(m_nSkillNum[THUNDER] > 0)
			{
				m_SelType = TYPE.THUNDER;
				Panel pan = m_Board[m_ptTouch.y, m_ptTouch.x];
				m_Target[0].transform.position = pan.GameObject.transform.position;
				m_Target[0].GetComponent<SpriteRenderer>().enabled = true;
				string str = "Do you destroy the selected egg by using Thunder?";
				if(m_nLang == JAPANESE)
				{
					str = "雷を使って選択した卵を破壊しますか？";
				}
				Select(str);
			}
			return;
		}
		// ボーナス処理
		m_nUnion++;
		// Each union counts as one turn for the seal countdown; at 0 the seal lifts.
		if(m_nSealTurn > 0)
		{
			m_nSealTurn--;
			if(m_nSealTurn == 0)
			{
				m_nSealColor = -1;
			}
		}
		Debug.Log("ターン " + m_nUnion);
		C.ASSERT(m_Board[m_ptTouch.y, m_ptTouch.x] != null);
		m_UnionPanel = m_Board[m_ptTouch.y, m_ptTouch.x];
		// For a colour panel, the tapped panel first takes the group's highest level, and that
		// maximum is swapped out of the sum for the panel's own level. The sum is then halved with
		// integer division, unless both it and the level are 1. Tapped 2 with neighbours 3 and 1:
		// sum 4 → 4 - 3 + 2 = 3, level 3, half 1, target 4. Tapped 1 with one level-1 neighbour:
		// target 2.
		if(m_UnionPanel.LV < 10)
		{
			if(m_UnionPanel.LV < m_nMaxLV)
			{
				nSum = nSum - m_nMaxLV + m_UnionPanel.LV;
				m_UnionPanel.LV = m_nMaxLV;
			}
			if(m_UnionPanel.LV > 1 || nSum > 1)
			{
				nSum /= 2;
			}
			m_nUnionLV = m_UnionPanel.LV + nSum;
			if(m_nUnionLV > 10)
			{
				m_nUnionLV = 10;
			}
		}
		else
		{
			// BOSS and above gain one level per merged panel; three bosses give 12, capped at 30.
			m_nUnionLV = 10 + nCount - 1;
			if(m_nUnionLV > 30)
			{
				m_nUnionLV = 30;
			}
		}
		m_State = STATE.UNION;
		m_nStep = 0;
		m_fTime = Time.time;
		GameObject union = m_UnionPanel.GameObject;
		m_vtUnion = union.transform.position;
		// Freezes the remaining panels while the merge animates.
		SetGravity(false);
		for(int i = 0; i < m_UnionList.Count; i++)
		{
			// Merged panels draw at sorting order 3 and lose their enemy sprite while sliding.
			m_UnionList[i].GameObject.GetComponent<SpriteRenderer>().sortingOrder = 3;
			m_UnionList[i].Enemy.GetComponent<SpriteRenderer>().sprite = null;
			m_UnionList[i].SetPosition();
		}
		PackPanel();
	}
	
	/** 
	 *  パネルを下に詰める。
	 */
	private void PackPanel()
	{
		// In each column, every empty cell pulls down the nearest panel above it: [A, null, null,
		// B] → [A, B, null, null]. Only references move.
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				if(m_Board[y, x] == null)
				{
					for(int i = y + 1; i < PANEL_CY; i++)
					{
						if(m_Board[i, x] != null)
						{
							m_Board[y, x] = m_Board[i, x];
							m_Board[i, x] = null;
							break;
						}
					}
				}
			}
		}
	}

	/** 
	 *  GameObjectのRigidbody2Dの制御を行います。
	 *  重力と当たり判定を切り替えます。
	 */ 

	private void SetGravity(bool flag)
	{
		// Off puts bodies to sleep with gravity 0 and colliders disabled; on wakes them with
		// gravity 2 and colliders enabled.
		for(int x = 0; x < PANEL_CX; x++)
		{
			for(int y = 0; y < PANEL_CY; y++)
			{
				if(m_Board[y, x] == null)
				{
					continue;
				}
				GameObject go = m_Board[y, x].GameObject;
				if(flag == true)
				{
					go.GetComponent<Rigidbody2D>().WakeUp();
					go.GetComponent<Rigidbody2D>().gravityScale = 2;
					go.GetComponent<Collider2D>().enabled = true;
				}
				else
				{
					go.GetComponent<Rigidbody2D>().Sleep();
					go.GetComponent<Rigidbody2D>().gravityScale = 0;
					go.GetComponent<Collider2D>().enabled = false;
				}
			}
		}
	}

	/** 
	 *  パネルの終了判定を行います。
	 */
	private bool IsEndPanel()
	{
		// True when no non-STAR panel has an orthogonal neighbour of its own type, so no union is
		// possible; every cell must be filled.
		for(int y = 0; y < PANEL_CY; y++)
		{
			for(int x = 0; x < PANEL_CX; x++)
			{
				C.ASSERT(m_Board[y, x] != null);
				int nType = m_Board[y, x].Type;
				if(nType == STAR)
				{
					continue;
				}
				if(CheckPanel(x, y - 1, nType) == true)
				{
					return false;
				}
				if(CheckPanel(x, y + 1, nType) == true)
				{
					return false;
				}
				if(CheckPanel(x - 1, y, nType) == true)
				{
					return false;
				}
				if(CheckPanel(x + 1, y, nType) == true)
				{
					return false;
				}
			}
		}
		return true;
	}
	
	/** 
	 *  パネルの枠の座標と種類の判定を行います。
	 */
	private bool CheckPanel(int x, int y, int nType)
	{
		// 枠
		if(x < 0 || x >= PANEL_CX || y < 0 || y >= PANEL_CY)
		{
			return false;
		}
		if(m_Board[y, x].Type == nType)
		{
			return true;
		}
		return false;
	}
	
	/** 
	 *  文章のウインドウを描画します
	 */
	private void DrawText(string str, int nEnemy, bool bNormal)
	{
		// Also overwrites m_fTime, which UpdateText and the state timers read.
		m_bText = true;
		m_fTime = Time.time;
		m_strText = str;
		// Plain (-1) and skill (100 and above) messages with bNormal get the light frame and white
		// text. Enemy and ranking (-2) messages use the dark frame.
		if((nEnemy == -1 || nEnemy >= 100) && bNormal == true)
		{
			m_styleText.normal.textColor = Color.white;
			m_Frame.GetComponent<SpriteRenderer>().sprite = m_sptFrame[0];
		}
		else
		{
			m_styleText.normal.textColor = Color.black;
			m_Frame.GetComponent<SpriteRenderer>().sprite = m_sptFrame[1];
		}
		m_Frame.GetComponent<SpriteRenderer>().enabled = true;
		m_TextGUI.Text = str;
		if(m_nLang == JAPANESE)
		{
			m_TextGUI.SetAreaCenter(435, 24, m_styleText);
		}
		else
		{
			m_TextGUI.SetAreaCenter(435, 23, m_styleText);
		}
		// For an enemy announcement, the text shifts right by a tenth of the screen and the
		// portrait m_sptEnemy[40 + nEnemy] sits to its left. Thunder is awarded: NORMAL gives 1
		// for 10–14, 2 for 15–19 and 3 for 20; HARD gives (nEnemy - 5) / 3 + 1 from 5 up, so 11 →
		// 3.
		if(nEnemy >= 0 && nEnemy < 100)
		{
			Rect rect = m_TextGUI.Area;
			rect.x += Screen.width / 10;
			m_TextGUI.Area = rect;
			Vector2 posEnemy = Camera.main.ScreenToWorldPoint(
				new Vector2(rect.x - Screen.width / 6, Screen.height / 2));
			C.SetObject(m_Enemy, m_sptEnemy[40 + nEnemy], posEnemy.x, posEnemy.y + 0.3f, 11, true);
			C.SetScale(m_Enemy, new Vector2(1.5f, 1.5f));
			int nBonus = 0;
			if(m_nMode == NORMAL)
			{
				if(nEnemy == 20)
				{
					nBonus = 3;
				}
				else if(nEnemy >= 15)
				{
					nBonus = 2;
				}
				else if(nEnemy >= 10)
				{
					nBonus = 1;
				}
			}
			if(m_nMode == HARD)
			{
				if(nEnemy >= 5)
				{
					nBonus = (nEnemy - 5) / 3 + 1;
				}
			}
			if(nBonus > 0)
			{
				Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector2(rect.x + Screen.width / 50, 0));
				for(int i = 0; i < nBonus; i++)
				{
					C.SetObject(m_Bonus[i], m_sptSkill[THUNDER], pos.x + 0.45f * i, 3.6f, 12, true);
				}
				m_nSkillNum[THUNDER] += nBonus;
				if(m_nSkillNum[THUNDER] > 99)
				{
					m_nSkillNum[THUNDER] = 99;
				}
				PaintSkill(THUNDER);
			}
		}
		// Codes 100–103 show that skill's icon beside the text.
		if(nEnemy >= 100)
		{
			int nSkillNum = nEnemy - 100;
			C.ASSERT(nSkillNum >= 0 && nSkillNum <= 3);
			Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector2(m_TextGUI.Area.x + Screen.width / 50, 0));
			C.SetObject(m_Bonus[0], m_sptSkill[nSkillNum], pos.x, 3.6f, 12, true);
		}
	}

	/** 
	 *  文章のウインドウを描画します
	 *	@see #DrawText(string, int, bool)
	 */
	private void DrawText(string str, int nEnemy)
	{
		DrawText(str, nEnemy, true);
	}
	
	/** 
	 *  文章のウインドウを描画します
	 *	@see #DrawText(string, int, bool)
	 */
	private void DrawText(string str)
	{
		DrawText(str, -1, true);
	}
	
	/** 
	 *  文章のウインドウを消去します。
	 */
	private void EraseText()
	{
		m_Frame.GetComponent<SpriteRenderer>().enabled = false;
		m_Enemy.GetComponent<SpriteRenderer>().enabled = false;
		for(int i = 0; i < 6; i++)
		{
			m_Bonus[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		m_Fillter.GetComponent<SpriteRenderer>().enabled = false;
		m_strText = null;
	}
	
	/** 
	 *  選択のウインドウを描画します。
	 */
	private void Select(string str, bool bNormal)
	{
		// The seal dialog shows four colour samples and a close icon instead of Yes/No; bNormal
		// false gives the dark frame.
		m_bSelect = true;
		m_nSel = -1;
		m_strText = str;
		if(bNormal == true)
		{
			m_styleText.normal.textColor = Color.white;
			m_Frame.GetComponent<SpriteRenderer>().sprite = m_sptFrame[0];
		}
		else
		{
			m_styleText.normal.textColor = Color.black;
			m_Frame.GetComponent<SpriteRenderer>().sprite = m_sptFrame[1];
		}
		m_Frame.GetComponent<SpriteRenderer>().enabled = true;
		if(m_SelType != TYPE.SEAL)
		{
			m_Yes.GetComponent<SpriteRenderer>().enabled = true;
			m_Yes.GetComponent<Collider2D>().enabled = true;
			m_No.GetComponent<SpriteRenderer>().enabled = true;
			m_No.GetComponent<Collider2D>().enabled = true;
		}
		else
		{
			for(int i = 0; i < 4; i++)
			{
				m_SelPanel[i].GetComponent<SpriteRenderer>().enabled = true;
			}
			m_Close.GetComponent<SpriteRenderer>().enabled = true;
		}
		m_TextGUI.Text = str;
		if(m_nLang == JAPANESE)
		{
			m_TextGUI.SetAreaCenter(400, 23, m_styleText);
		}
		else
		{
			m_TextGUI.SetAreaCenter(400, 22, m_styleText);
		}
	}
	
	/** 
	 *  選択のウインドウを描画します。
	 *  @see #Select(string, bool)
	 */
	private void Select(string str)
	{
		Select(str, true);
	}
	
	/** 
	 *  選択のウインドウを消去します。
	 */
	private void EraseSelect()
	{
		// Hides both dialog variants and the overlay; UpdateSelect clears m_bSelect itself.
		m_Frame.GetComponent<SpriteRenderer>().enabled = false;
		m_Yes.GetComponent<SpriteRenderer>().enabled = false;
		m_Yes.GetComponent<Collider2D>().enabled = false;
		m_No.GetComponent<SpriteRenderer>().enabled = false;
		m_No.GetComponent<Collider2D>().enabled = false;
		for(int i = 0; i < 4; i++)
		{
			m_SelPanel[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		m_Close.GetComponent<SpriteRenderer>().enabled = false;
		m_Fillter.GetComponent<SpriteRenderer>().enabled = false;
		m_strText = null;
	}
}
