/*
 * Runs the battle screen of the egg puzzle game as two sequences. In the intro march, a hero party
 * walks in under fading story lines. In the battle, the devil party built by Puzzle fights the
 * hero grid for up to three turns, then a bonus table, the ranking table and share thumbnails are
 * shown. SetMain must be called before March or Play, since both read settings from the Puzzle
 * component it stores. Update dispatches on m_State to UpdateMarch or UpdatePlay, and UpdatePlay
 * starts the PlayBattle coroutine once. Both sequences leave through Cleanup, whose CLEANUP state
 * makes Update start EndBattle after the fade; EndBattle hands control back to Puzzle and ends in
 * END.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
#pragma warning disable 0219

//====================================================
// バトル
//====================================================
public class Battle : MonoBehaviour
{
	/// <summary>
	/// Size of the character sprite grid m_sptChara, 18 rows by 30 columns; Awake fills it from the
	/// Puzzle/chara sheet and GetChara reads it as 3x3 blocks per character ID.
	/// </summary>
	const int CHARA_CX		= 30;
	const int CHARA_CY		= 18;
	/// <summary>
	/// Number of ranking rows shown at once; it sizes m_RankGUI and m_NumRank and bounds the window
	/// Ranking picks out of the 30-entry score table.
	/// </summary>
	const int MAX_RANK_LINE	= 7;
	/// <summary>
	/// Length of the per-row scale tables in CreateHero and CreateDevil, so a column may hold at
	/// most 10 pawns.
	/// </summary>
	const int MAX_SET_NUM	= 10;
	/// <summary>
	/// Starting LV of every hero pawn; a 3x3 party therefore totals 90 LV and attacks with
	/// GetHeroAP = 45.
	/// </summary>
	const int HERO_LV		= 10;
	
	const int RED			= 0;
	const int GREEN			= 1;
	const int CYAN			= 2;
	const int YELLOW		= 3;
	const int GOLD			= 4;

	// 演出パターン
	public enum STATE : int {
		/// <summary>
		/// Intro sequence; also the value m_Pattern holds for walking poses, and the value
		/// EndBattle checks to choose GameStart over Title.
		/// </summary>
		MARCH,		// 進軍
		PLAY,		// 戦闘
		CLEANUP,	// 後始末
		END,		// 終了
	}

	// 対戦者種類
	public const int HERO		= 0;
	/// <summary>
	/// Side passed to the Pawn constructor; CreateHero passes HERO.
	/// </summary>
	public const int DEVIL		= 1;

	const string IMOBILE_INTERSTITIAL_PID	= "YOUR_IMOBILE_PID";
	const string IMOBILE_INTERSTITIAL_MID	= "YOUR_IMOBILE_MID";
	const string IMOBILE_INTERSTITIAL_SID	= "YOUR_IMOBILE_SID";

	public bool			TEST = false;		// テストフラグ

	/// <summary>
	/// Game component found or instantiated in Awake; Update pauses while its Fade flag is set, so
	/// every FadeOut and FadeIn also holds this state machine.
	/// </summary>
	Game				m_Game;
	Puzzle				m_Puzzle;
	
	/// <summary>
	/// Root of the main screen, set by SetMain; EndBattle reactivates it and each of its direct
	/// children when the battle screen closes.
	/// </summary>
	GameObject			m_MainPack;
	GameObject			m_Maou;
	GameObject			m_Bkgnd;
	GameObject			m_Bkgnd2;
	GameObject			m_Skip;
	GameObject			m_Go;
	GameObject			m_Total;
	GameObject			m_OverKill;
	GameObject			m_Result;
	GameObject			m_Back;

	/// <summary>
	/// Indices 0 and 1 are plain panel sprites; 2 and 3 get colliders and are named ShareImage and
	/// ShareImage2, the names UpdatePlay matches taps against.
	/// </summary>
	GameObject[]		m_Share = new GameObject[4];
	GameObject[]		m_Ranking = new GameObject[4];
	/// <summary>
	/// Eight separator lines, one more than MAX_RANK_LINE, so the seven rows each have a line above
	/// and below.
	/// </summary>
	GameObject[]		m_Line = new GameObject[8];
	GameObject			m_HeroPT;
	GameObject			m_DevilPT;
	/// <summary>
	/// Hero and devil pawns in creation order; a pawn's LV is both its share of attack power and
	/// its hit points, and LV 0 marks it defeated.
	/// </summary>
	List<Pawn>			m_HeroList;
	List<Pawn>			m_DevilList;
	
	Sprite[]			m_sptBkgnd = new Sprite[3];
	Sprite[,]			m_sptChara = new Sprite[CHARA_CY, CHARA_CX];
	/// <summary>
	/// Five enemy sprite sheets, indexed 0 to 4 in the order of the name array in Awake.
	/// </summary>
	Sprite[][]			m_sptEnemy;
	Sprite[]			m_sptCompleted;
	Sprite[]			m_sptGo;
	Sprite[]			m_sptResult;
	Sprite[]			m_sptRanking;
	Sprite[]			m_sptShare;
	
	/// <summary>
	/// Top-level phase read by Update and reported through State and End.
	/// </summary>
	STATE				m_State = STATE.MARCH;
	/// <summary>
	/// Sub-step within the phase: 0 to 4 walk the text fade cycle in MARCH; in PLAY it stays 0
	/// while PlayBattle runs and becomes 1 once the ranking screen waits for taps.
	/// </summary>
	int					m_nStep = 0;
	/// <summary>
	/// Start time of the current timed step, compared against Time.time.
	/// </summary>
	float				m_fTime = 0;
	/// <summary>
	/// Set in Start and exposed through IsStart, so callers can wait until Awake and Start have
	/// both run.
	/// </summary>
	bool				m_bStart = false;
	
	/// <summary>
	/// Request flag set by Play and consumed by UpdatePlay, so PlayBattle starts once and only
	/// while this object is active.
	/// </summary>
	bool				m_bPlayBattle = false;
	/// <summary>
	/// Set by Cleanup; Update clears it when it starts EndBattle, so that coroutine is started
	/// once.
	/// </summary>
	bool				m_bEndBattle = false;

	/// <summary>
	/// Pose mode for hero animation: MARCH selects walking frames and PLAY selects attack frames in
	/// CheckPattern.
	/// </summary>
	STATE				m_Pattern = STATE.MARCH;
	/// <summary>
	/// When false, CheckPattern leaves hero poses unchanged.
	/// </summary>
	bool				m_bPattern = true;
	/// <summary>
	/// Pose counter cycling 0 to 3 every 0.25 s; m_fPatternTime holds the time of the last tick.
	/// </summary>
	int					m_nPattern = 0;
	float				m_fPatternTime = 0;

	/// <summary>
	/// m_bWin is set when every hero is at LV 0 after DevilAttack, and m_bLose when every devil is
	/// at LV 0 after HeroAttack, so a win means the devil party wiped out the heroes.
	/// </summary>
	bool				m_bWin = false;
	bool				m_bLose = false;
	/// <summary>
	/// Attack power of each side, taken from all LV values before either side strikes in Attack.
	/// </summary>
	int					m_nHeroAP = 0;
	int					m_nDevilAP = 0;
	/// <summary>
	/// Devil party x at rest and after its exit slide, computed by SetDevilCenter and used by
	/// PlayBattle.
	/// </summary>
	float				m_fStart = 0;
	float				m_fGoal = 0;
	/// <summary>
	/// LV of the front visible devil, written as a side effect of GetDevilLocalFront and read by
	/// GetDevilTop for the gap.
	/// </summary>
	int					m_nDevilFrontLV = 0;
	/// <summary>
	/// Exact accumulated damage; m_nNowTotal is the shown value, which PlayBattle counts up toward
	/// it.
	/// </summary>
	int					m_nTotalDamage = 0;
	int					m_nNowTotal = 0;
	/// <summary>
	/// Floating damage number shown after each Attack; UpdatePlay advances it every frame.
	/// </summary>
	NumSPT				m_Damage;
	/// <summary>
	/// Reward flag and its mode, read through the Thunder and ThunderMode properties; this code
	/// sets the mode to the current Puzzle mode or to Puzzle.BOTH.
	/// </summary>
	bool				m_bThunder = false;
	int					m_nThunderMode = 0;
	/// <summary>
	/// Time base for stopping the battle music: Update stops it 26.5 s after this value, and 0
	/// means no stop is pending.
	/// </summary>
	float				m_fBGMTime = 0;
	
	TextGUI				m_TextGUI = new TextGUI();
	GUIStyle			m_styleText = new GUIStyle();
	/// <summary>
	/// Shared text color whose alpha drives the fades; Color is a struct, so each change must be
	/// copied back into the style's textColor, which is why every fade step reassigns it.
	/// </summary>
	Color				m_clrText = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	string[]			m_strText = new string[3];
	/// <summary>
	/// Index into m_strText drawn by OnGUI, or -1 to draw nothing.
	/// </summary>
	int					m_nText = -1;
	
	/// <summary>
	/// While true, OnGUI draws the 3x2 bonus table, with names in column 0 and percentages in
	/// column 1.
	/// </summary>
	bool				m_bBonus = false;
	string[,]			m_strBonus = new string[3, 2];
	TextGUI[,]			m_BonusGUI = new TextGUI[3, 2];
	GUIStyle			m_styleBonus = new GUIStyle();
	
	/// <summary>
	/// While true, OnGUI draws MAX_RANK_LINE rows of score and mode text; m_NumRank holds the
	/// sprite rank numbers beside them.
	/// </summary>
	bool				m_bRanking = false;
	TextGUI[][]			m_RankGUI = new TextGUI[MAX_RANK_LINE][];
	GUIStyle[]			m_styleRank = new GUIStyle[2];
	NumSPT[]			m_NumRank = new NumSPT[MAX_RANK_LINE];
	
	/// <summary>
	/// Time of the last interstitial; a Back tap shows another only once more than 30 s have
	/// passed. Starting at 0, the first Back tap shows one if the app has run for over 30 s.
	/// </summary>
	float				m_fBackTime = 0;
	
	InterstitialAd		interstitial;
	

	//====================================================
	// 起こされた時
	//====================================================
	public void Awake()
	{
		// If no object named Game exists, one is instantiated from the prefab, so m_Game is set
		// either way.
		GameObject go = GameObject.Find("Game");
		if(go == null){
			GameObject asset = Resources.Load<GameObject>("Prefabs/Game");
			go = (GameObject)Instantiate(asset, new Vector3(0,0,0), Quaternion.identity);
		}
		m_Game = go.GetComponent<Game>();

		// A missing camera is likewise instantiated; it is not kept, since later code reaches it
		// through Camera.main.
		go = GameObject.Find("Main Camera");
		if(go == null){
			GameObject asset = Resources.Load<GameObject>("Prefabs/Main Camera");
			Instantiate(asset, new Vector3(3f,3.5f,-10f), Quaternion.identity);
		}
		
		// These children must exist under this object; Skip and Back are also the collider names
		// the tap handlers compare against.
		m_Maou = gameObject.transform.FindChild("Maou").gameObject;
		m_Bkgnd = gameObject.transform.FindChild("Bkgnd").gameObject;
		m_Bkgnd2 = gameObject.transform.FindChild("Bkgnd2").gameObject;
		m_Skip = gameObject.transform.FindChild("Skip").gameObject;
		m_Go = gameObject.transform.FindChild("Go").gameObject;
		m_Total = gameObject.transform.FindChild("Total").gameObject;
		m_OverKill = gameObject.transform.FindChild("OverKill").gameObject;
		m_Result = gameObject.transform.FindChild("Result").gameObject;
		m_Back = gameObject.transform.FindChild("Back").gameObject;
		// Both colliders start disabled, so Physics2D.OverlapPoint cannot hit them until March
		// enables Skip or PlayBattle enables Back.
		m_Skip.GetComponent<BoxCollider2D>().enabled = false;
		m_Back.GetComponent<BoxCollider2D>().enabled = false;

		// Share and ranking objects are created empty at sorting order 10; Ranking and Share
		// assign their sprites later.
		for(int i = 0; i < 4; i++){
			if(i < 2){
				m_Share[i] = new GameObject("Share");
			}
			if(i == 2){
				m_Share[i] = new GameObject("ShareImage");
			}
			if(i == 3){
				m_Share[i] = new GameObject("ShareImage2");
			}
			m_Share[i].transform.parent = gameObject.transform;
			C.SetObject(m_Share[i], null, 0f, 0f, 10);
			if(i >= 2){
				m_Share[i].AddComponent<BoxCollider2D>();
				m_Share[i].GetComponent<BoxCollider2D>().enabled = false;
			}
		}
		for(int i = 0; i < 4; i++){
			m_Ranking[i] = new GameObject("Ranking");
			m_Ranking[i].transform.parent = gameObject.transform;
			C.SetObject(m_Ranking[i], null, 0f, 0f, 10);
		}
		// Lines use sorting order 11, so they draw above the panel at 10.
		for(int i = 0; i < 8; i++){
			m_Line[i] = new GameObject("Ranking");
			m_Line[i].transform.parent = gameObject.transform;
			C.SetObject(m_Line[i], null, 0f, 0f, 11);
		}

		// Both party roots start at (3.5, 1.5); SetHeroCenter, SetHeroRight and SetDevilCenter
		// move them before anything is shown.
		m_HeroPT = new GameObject("HeroPT");
		m_DevilPT = new GameObject("DevilPT");
		C.SetPosition(m_HeroPT, 3.5f, 1.5f);
		C.SetPosition(m_DevilPT, 3.5f, 1.5f);
		m_HeroPT.transform.parent = gameObject.transform;
		m_DevilPT.transform.parent = gameObject.transform;
		
		m_HeroList = new List<Pawn>();
		m_DevilList = new List<Pawn>();
		
		for(int i = 0; i < 3; i++){
			m_sptBkgnd[i] = Resources.Load<Sprite>("Puzzle/bkgnd" + (i+1));
		}
		// The sheet is read row-major into the 18x30 grid: sprite 65 goes to row 65 / 30 = 2,
		// column 65 % 30 = 5. The sheet must hold no more than 540 sprites.
		Sprite[] spt = Resources.LoadAll<Sprite>("Puzzle/chara");
		for(int i, n = 0; n < spt.Length; n++){
			i = n / CHARA_CX;
			int j = n % CHARA_CX;
			m_sptChara[i, j] = spt[n];
		}
		string[] sz = { "red", "green", "cyan", "yellow", "boss" };
		m_sptEnemy = new Sprite[5][];
		for(int i = 0; i < 5; i++){
			m_sptEnemy[i] = Resources.LoadAll<Sprite>("Puzzle/" + sz[i]);
		}
		m_sptCompleted = Resources.LoadAll<Sprite>("Puzzle/comp");
		m_sptGo = Resources.LoadAll<Sprite>("Puzzle/go2");
		m_sptResult = Resources.LoadAll<Sprite>("Puzzle/result");
		m_sptRanking = Resources.LoadAll<Sprite>("Puzzle/ranking");
		m_sptShare = Resources.LoadAll<Sprite>("Puzzle/share");
		// num1 feeds the damage popup; num2 is loaded once and shared by the seven ranking number
		// rows.
		Sprite[] sptNum;
		sptNum = Resources.LoadAll<Sprite>("Puzzle/num1");
		m_Damage = new NumSPT(gameObject);
		m_Damage.Ready(sptNum);
		sptNum = Resources.LoadAll<Sprite>("Puzzle/num2");
		for(int i = 0; i < MAX_RANK_LINE; i++){
			m_NumRank[i] = new NumSPT(gameObject);
			m_NumRank[i].Ready(sptNum);
		}
	}

	//====================================================
	// スクリプト初期化時
	//====================================================
	public void Start()
	{
		m_bStart = true;
	}
	
	public STATE State
	{
		get { return m_State; }
	}
	public bool Thunder
	{
		get { return m_bThunder; }
		set { m_bThunder = value; }
	}
	public int ThunderMode
	{
		get { return m_nThunderMode; }
		set { m_nThunderMode = value; }
	}
	public bool End
	{
		// True once EndBattle has finished and handed control back to Puzzle.
		get { return (m_State == STATE.END) ? true : false; }
	}
	
	//====================================================
	// スクリプトの初期化が終了したか
	//====================================================
	public bool IsStart()
	{
		return m_bStart;
	}
	
	//====================================================
	// メインをセット
	//====================================================
	public void SetMain(GameObject main)
	{
		// Must run before March or Play. For Japanese, a fullscreen spot is registered and started
		// with IMobileSdkAdsUnityPlugin, with this object's name added as observer; other
		// languages request a Google Mobile Ads interstitial.
		m_MainPack = main;
		m_Puzzle = m_MainPack.GetComponent<Puzzle>();
		
		if(m_Puzzle.Lang == Puzzle.JAPANESE){
			IMobileSdkAdsUnityPlugin.registerFullScreen(IMOBILE_INTERSTITIAL_PID, IMOBILE_INTERSTITIAL_MID, IMOBILE_INTERSTITIAL_SID);
			IMobileSdkAdsUnityPlugin.addObserver(gameObject.name);
			IMobileSdkAdsUnityPlugin.start(IMOBILE_INTERSTITIAL_SID);
		}else{
			RequestAdInterstitial();
			interstitial.AdClosed += HandleInterstitialClosed;
		}
	}

	//====================================================
	// インタースティシャル表示
	//====================================================
	public void ShowInterstitial()
	{
		// Back on the ranking screen leads here; both paths reach Cleanup when the ad closes, and
		// the interstitial path reaches it at once if no ad is loaded.
		if(m_Puzzle.Lang == Puzzle.JAPANESE){
			IMobileSdkAdsUnityPlugin.show(IMOBILE_INTERSTITIAL_SID);
		}else{
			ShowAdInterstitial();
		}
	}
	/// <summary>
	/// Runs Cleanup when the fullscreen spot reports that it closed.
	/// </summary>
	private void imobileSdkAdsSpotDidClose(string value)
	{
		Cleanup();
	}

	//====================================================
	// For AdMob
	//====================================================
	private AdRequest createAdRequest()
	{
		// Every interstitial load uses this request; the AddTestDevice entries make the listed
		// devices receive test ads.
		return new AdRequest.Builder().
			AddTestDevice("SIMULATOR").
			AddTestDevice("YOUR_TEST_DEVICE_ID").
			AddKeyword("game").
			SetGender(Gender.Male).
			SetBirthday(new System.DateTime(1985, 1, 1)).
			TagForChildDirectedTreatment(false).
			AddExtra("color_bg", "9B30FF").
			Build();
	}

	/// <summary>
	/// Creates a fresh interstitial, hooks every event handler and starts an asynchronous load;
	/// ShowAdInterstitial checks IsLoaded because the load may not have finished.
	/// </summary>
	private void RequestAdInterstitial()
	{
		string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

		// Create an interstitial.
		interstitial = new InterstitialAd(adUnitId);
		// Register for ad events.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}

	public void ReloadAdInterstitial()
	{
		// The previous ad is destroyed before a new one is requested; PlayBattle calls this during
		// its fade to black, so a fresh ad can load while the results play.
		interstitial.Destroy();
		RequestAdInterstitial();
	}

	public void ShowAdInterstitial()
	{
		// With no loaded ad, Cleanup runs at once, so Back still leaves the screen.
		if(interstitial.IsLoaded()){
			interstitial.Show();
		}else{
			Debug.Log("Interstitial is not ready yet.");
			Cleanup();
		}
	}
	
	public void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialClosed event received");
		// Dismissing the ad is what leaves the battle screen.
		Cleanup();
	}

	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialLeftApplication event received");
	}

	//====================================================
	// アップデート関数
	//====================================================
	public void Update()
	{
		// The sound player is updated every frame, even during fades. Everything after the Fade
		// check pauses while m_Game fades, including the music timer and the start of EndBattle.
		Singleton<SoundPlayer>.instance.Update();
		if(m_Game.Fade){
			return;
		}
		// PlayBattle sets m_fBGMTime half a second ahead of its own clock, so the track is faded
		// out 27 s after that point.
		if(m_fBGMTime != 0 && Time.time - m_fBGMTime > 26.5f){
			m_fBGMTime = 0;
			m_Puzzle.StopBgm(0.5f);
		}

        // In CLEANUP, EndBattle starts on the first frame after Cleanup's fade-out completes, and
        // pose cycling is skipped; in END neither update runs, but CheckPattern still does.
        if (m_State == STATE.CLEANUP)
        {
			if(m_bEndBattle){
				StartCoroutine("EndBattle");
				m_bEndBattle = false;
			}
			return;
		}else if(m_State == STATE.MARCH){
			UpdateMarch();
		}else if(m_State == STATE.PLAY){
			UpdatePlay();
		}
		CheckPattern();
	}

	//====================================================
	// GUI描画関数
	//====================================================
	void OnGUI()
	{
		// Immediate-mode drawing of the three text groups; each block draws only when its flag or
		// index allows, using areas prepared by March, PlayBattle and Ranking.
		if(m_nText != -1){
			GUI.Label(m_TextGUI.Area, m_strText[m_nText], m_styleText);
		}
		if(m_bBonus){
			for(int y = 0; y < 3; y++){
				for(int x = 0; x < 2; x++){
					GUI.Label(m_BonusGUI[y, x].Area, m_strBonus[y, x], m_styleBonus);
				}
			}
		}
		if(m_bRanking){
			for(int y = 0; y < MAX_RANK_LINE; y++){
				for(int x = 0; x < 2; x++){
					GUI.Label(m_RankGUI[y][x].Area, m_RankGUI[y][x].Text, m_styleRank[x]);
				}
			}
		}
	}

	//====================================================
	// 進軍
	//====================================================
	public void March()
	{
		// Resets the phase and timers, turns on walking poses, builds and centers the hero grid,
		// shows only Skip, and loads the three story lines with alpha 0; UpdateMarch then fades
		// them in one by one.
		m_State	= STATE.MARCH;
		m_nStep = 0;
		m_fTime = Time.time;
		m_fBGMTime = 0;
		PlayPattern();
		MarchPattern();
		m_nPattern = 0;
		m_fPatternTime = Time.time;
		m_bBonus = false;
		m_bRanking = false;
		CreateHeroPT();
		SetHeroCenter();

		m_Bkgnd2.GetComponent<SpriteRenderer>().enabled = false;
		m_Maou.GetComponent<SpriteRenderer>().enabled = false;
		m_Skip.GetComponent<SpriteRenderer>().enabled = true;
		m_Go.GetComponent<SpriteRenderer>().enabled = false;
		m_Total.GetComponent<SpriteRenderer>().enabled = false;
		m_OverKill.GetComponent<SpriteRenderer>().enabled = false;
		m_Result.GetComponent<SpriteRenderer>().enabled = false;
		m_Back.GetComponent<SpriteRenderer>().enabled = false;
		m_Skip.GetComponent<BoxCollider2D>().enabled = true;
		m_Back.GetComponent<BoxCollider2D>().enabled = false;
		m_clrText.a = 0;
		m_styleText.normal.textColor = m_clrText;
		m_strText[0] = "Herd of brave men approaching\nthe Satan’s Castle.";
		m_strText[1] = "Fight off the brutal invaders\nby creating monsters.";
		m_strText[2] = "Unit eggs of the same color and\ncreate powerful monsters.";
		// The English lines are the defaults and are replaced when the language is Japanese.
		if(m_Puzzle.Lang == Puzzle.JAPANESE){
			m_strText[0] = "魔王城に迫る勇者の群れ";
			m_strText[1] = "この残虐なる侵略者を\n魔物を産み出し撃退させよう";
			m_strText[2] = "同じ色の卵を合体させて\n強力な魔物を誕生させるのだ";
		}
		m_nText = 0;
		m_TextGUI.Text = m_strText[m_nText];
		m_TextGUI.SetAreaCenter(180, 34, m_styleText);
	}
	
	//====================================================
	// 勇者パーティ製作
	//====================================================
	private void CreateHeroPT()
	{
		// The hero rank of the current mode picks the grid: rank 1 gives 3x3 = 9 heroes and rank 5
		// gives 7x7 = 49, with columns set closer together and taller as the grid grows. Any other
		// rank leaves the list empty.
		m_HeroList.Clear();
		if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 1){	//3x3
			CreateHero(3, 3, 0.48f,
				new Vector2(0f, 2f),
				new Vector2(0.5f, -1.5f));
		}
		if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 2){	//4x4
			CreateHero(4, 4, 0.45f,
				new Vector2(0f, 2.125f),
				new Vector2(0.5f, -1.75f));
		}
		if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 3){	//5x5
			CreateHero(5, 5, 0.42f,
				new Vector2(0f, 2.25f),
				new Vector2(0.5f, -2f));
		}
		if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 4){	//6x6
			CreateHero(6, 6, 0.39f,
				new Vector2(0f, 2.375f),
				new Vector2(0.5f, -2.25f));
		}
		if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 5){	//7x7
			CreateHero(7, 7, 0.35f,
				new Vector2(0f, 2.5f),
				new Vector2(0.5f, -2.5f));
		}
	}

	//====================================================
	// 進軍アップデート
	//====================================================
	private void UpdateMarch()
	{
		// A Skip tap ends the intro immediately. touchPos.z = 10 projects the tap onto the plane
		// 10 units in front of the camera, which is z = 0 for a camera at z = -10 as the prefab is
		// placed in Awake.
		if(Input.GetMouseButtonDown(0)){
			Vector3 touchPos = Input.mousePosition;
			touchPos.z = 10;
			Vector2 worldPoint = Camera.main.ScreenToWorldPoint(touchPos);
			Collider2D hitObjects = Physics2D.OverlapPoint(worldPoint);
			if(hitObjects){
				if(hitObjects.gameObject.name == "Skip"){
					m_nText = -1;
					Cleanup();
					return;
				}
			}
		}
		
		// The steps are plain ifs, so when one step finishes, the next begins in the same frame.
		// Timing: 1.5 s wait before the first line only, then for each line a 1 s fade in, 2 s
		// hold, 1 s fade out and 1 s pause; the three lines end in Cleanup 16.5 s after March.
		if(m_nStep == 0){
			if(Time.time - m_fTime < 1.5f){
				return;
			}
			m_nStep = 1;
			m_fTime = Time.time;
		}
		if(m_nStep == 1){
			// Alpha ramps linearly with elapsed time and is clamped at 1, e.g. 0.4 s into the fade
			// gives alpha 0.4.
			float fRate = (Time.time - m_fTime) / 1.0f;
			if(fRate > 1){
				fRate = 1;
			}
			m_clrText.a = fRate;
			m_styleText.normal.textColor = m_clrText;
			if(fRate >= 1){
				m_nStep = 2;
				m_fTime = Time.time;
			}
		}
		if(m_nStep == 2){
			if(Time.time - m_fTime < 2.0f){
				return;
			}
			m_nStep = 3;
			m_fTime = Time.time;
		}
		if(m_nStep == 3){
			float fRate = (Time.time - m_fTime) / 1.0f;
			if(fRate > 1){
				fRate = 1;
			}
			m_clrText.a = 1 - fRate;
			m_styleText.normal.textColor = m_clrText;
			if(fRate >= 1){
				m_nStep = 4;
				m_fTime = Time.time;
			}
		}
		if(m_nStep == 4){
			if(Time.time - m_fTime < 1.0f){
				return;
			}
			// After the last line, m_nText becomes -1 so OnGUI stops drawing before Cleanup.
			m_nText++;
			if(m_nText < m_strText.Length){
				m_nStep = 1;
				m_fTime = Time.time;
				m_TextGUI.Text = m_strText[m_nText];
				m_TextGUI.SetAreaCenter(180, 34, m_styleText);
			}else{
				m_nText = -1;
				Cleanup();
			}
		}
	}
	
	//====================================================
	// 戦闘
	//====================================================
	public void Play()
	{
		// Resets results and totals, rebuilds the devil party and a hidden hero grid at x = 3, and
		// puts the opaque Bkgnd2 cover over the scene. It then sets m_bPlayBattle so the next
		// UpdatePlay starts PlayBattle. Hero poses stay in walking mode until PlayBattle calls
		// AttackPattern.
		m_State	= STATE.PLAY;
		m_nStep = 0;
		m_fTime = Time.time;
		m_bWin = false;
		m_bLose = false;
		m_nTotalDamage = 0;
		m_nNowTotal = 0;
		m_bThunder = false;
		PlayPattern();
		MarchPattern();
		m_nPattern = 0;
		m_fPatternTime = Time.time;
		m_bBonus = false;
		m_bRanking = false;

		m_DevilList.Clear();		
		// The devil list is cleared first, then CreateDevil refills it through AddDevilPanel
		// before laying it out.
		CreateDevil(6, 0.5f, 4, 0.8f);
		SetDevilCenter();
		CreateHeroPT();
		SetHeroRight();
		// Heroes stay hidden until the black fade in PlayBattle, and GetHeroFront skips hidden
		// heroes.
		EnableHero(false);

		m_Bkgnd2.GetComponent<SpriteRenderer>().enabled = true;
		m_Maou.GetComponent<SpriteRenderer>().enabled = true;
		m_Skip.GetComponent<SpriteRenderer>().enabled = false;
		m_Go.GetComponent<SpriteRenderer>().enabled = true;
		m_Total.GetComponent<SpriteRenderer>().enabled = false;
		m_OverKill.GetComponent<SpriteRenderer>().enabled = false;
		m_Result.GetComponent<SpriteRenderer>().enabled = false;
		m_Back.GetComponent<SpriteRenderer>().enabled = false;
		m_Skip.GetComponent<BoxCollider2D>().enabled = false;
		m_Back.GetComponent<BoxCollider2D>().enabled = false;
		C.SetAlpha(m_Bkgnd2, 1);
		C.SetAlpha(m_Go, 0);
		m_Bkgnd.GetComponent<SpriteRenderer>().sprite = m_sptBkgnd[0];
		
		m_clrText.a = 1.0f;
		m_styleText.normal.textColor = m_clrText;
		m_styleBonus.normal.textColor = m_clrText;
		m_bPlayBattle = true;
		m_Puzzle.StopBgm();
	}
	
	//====================================================
	// 戦闘演出
	//====================================================
	private IEnumerator PlayBattle()
	{
		// The sequence runs as follows. It captures the finished puzzle as shot0.png, starts the
		// music and shows the completion banner. It lifts the Bkgnd2 curtain, flashes Go, slides
		// the devils off to the right and fades to black. It then switches to the field with
		// heroes and a total counter and plays up to three attack turns. It ends with the result
		// banner, the bonus table, the ranking and the share screen.
		C.SetAlpha(m_Maou, 0.5f);
		m_Game.FillScreen(new Color(1f, 1f, 1f, 0f));
		
		// The screenshot is taken at the end of the frame, hence the wait; the share handler later
		// attaches this file for the first thumbnail.
		Application.CaptureScreenshot("shot0.png");
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		
		m_fBGMTime = Time.time + 0.5f;
		m_Puzzle.PlayBgm("bgm001", 0.5f);
		m_Go.GetComponent<SpriteRenderer>().sprite = m_Puzzle.GetSprite(m_sptCompleted);
		C.SetAlpha(m_Go, 1);
		yield return new WaitForSeconds(1.0f);

		// 画面にカーテン
		{
			float fBeginTime = Time.time;
			while(true){
				float fRate = (Time.time - fBeginTime) / 1.0f;
				if(fRate > 1){
					fRate = 1;
				}
				C.SetAlpha(m_Bkgnd2, 1-fRate);
				C.SetAlpha(m_Go, 1-fRate);
				C.SetAlpha(m_Maou, 0.5f+0.5f*fRate);
				if(fRate >= 1){
					break;
				}
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		m_Bkgnd2.GetComponent<SpriteRenderer>().enabled = false;
		yield return new WaitForSeconds(0.5f);

		m_Go.GetComponent<SpriteRenderer>().sprite = m_Puzzle.GetSprite(m_sptGo);
		C.SetAlpha(m_Go, 1);
		yield return new WaitForSeconds(1.0f);
		{
			float fBeginTime = Time.time;
			while(true){
				float fRate = (Time.time - fBeginTime) / 0.3f;
				if(fRate > 1){
					fRate = 1;
				}
				if(fRate >= 1){
					break;
				}
				C.SetAlpha(m_Go, 1-fRate);
				yield return new WaitForSeconds(0.05f);
			}
		}
		m_Go.GetComponent<SpriteRenderer>().enabled = false;

		{
			// Slides the devil party from m_fStart to m_fGoal over 1 s; SetDevilCenter placed the
			// goal the party width plus 4 units to the right.
			float fBeginTime = Time.time;
			Vector2 pos;
			while(true){
				float fRate = (Time.time - fBeginTime) / 1.0f;
				if(fRate > 1){
					fRate = 1;
				}
				pos = m_DevilPT.transform.position;
				pos.x = m_fStart + (m_fGoal - m_fStart) * fRate;
				m_DevilPT.transform.position = pos;
				if(fRate >= 1){
					break;
				}
				yield return new WaitForSeconds(0.01f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		// The changes below happen under the black fade; the interstitial is reloaded here for
		// non-Japanese play.
		m_Game.FadeOut(0.5f, new Color(0f, 0f, 0f));
		if(m_Puzzle.Lang != Puzzle.JAPANESE){
			ReloadAdInterstitial();
		}
		yield return new WaitForSeconds(1.0f);

		m_Bkgnd.GetComponent<SpriteRenderer>().sprite = m_sptBkgnd[1];
		m_Maou.GetComponent<SpriteRenderer>().enabled = false;
		m_Total.GetComponent<SpriteRenderer>().enabled = true;
		m_styleText.fontSize = 46;
		m_strText[0] = "" + m_nNowTotal;
		m_nText = 0;
		m_TextGUI.Text = m_strText[0];
		m_TextGUI.SetAreaRight(420, 97, 46, m_styleText);
		EnableHero(true);

		{
			Vector2 pos = m_DevilPT.transform.position;
			// The devils restart from x = -2. fDevilTop is measured only now because GetHeroFront
			// ignores heroes until EnableHero(true) has shown them.
			pos.x = -2f;
			m_DevilPT.transform.position = pos;
		}
		float fDevilTop = GetDevilTop();
		float fDevilStart = m_DevilPT.transform.position.x;
		
		m_Game.FadeIn(0.5f, new Color(0f, 0f, 0f));
		{
			float fBeginTime = Time.time;
			while(true){
				float fRate = (Time.time - fBeginTime) / 0.6f;
				if(fRate > 1){
					fRate = 1;
				}
				m_clrText.a = fRate;
				m_styleText.normal.textColor = m_clrText;
				if(fRate >= 1){
					break;
				}
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		AttackPattern();
		// nTurn stays 3 unless a win or loss ends the loop early, in which case it records how
		// many turns were played; it feeds the turn bonus below.
		int nTurn = 3;
		int nPreTotal;
		for(int n = 0; n < 3; n++){
			// Each turn advances to fDevilTop in 0.6 s and pauses 1 s. It then runs Attack and,
			// over 1 s, fades out defeated devils while the total counts up.
			m_Puzzle.PlaySE("se005");	//move
			{
				float fBeginTime = Time.time;
				Vector2 pos;
				while(true){
					float fRate = (Time.time - fBeginTime) / 0.6f;
					if(fRate > 1){
						fRate = 1;
					}
					pos = m_DevilPT.transform.position;
					pos.x = fDevilStart + (fDevilTop - fDevilStart) * fRate;
					m_DevilPT.transform.position = pos;
					if(fRate >= 1){
						break;
					}
					yield return new WaitForSeconds(0.01f);
				}
			}
			yield return new WaitForSeconds(1.0f);

			Attack();
			{
				float fBeginTime = Time.time;
				nPreTotal = m_nNowTotal;
				while(true){
					float fRate = (Time.time - fBeginTime) / 1.0f;
					if(fRate > 1){
						fRate = 1;
					}
					for(int i = 0; i < m_DevilList.Count; i++){
						if(m_DevilList[i].LV == 0 && m_DevilList[i].GameObject.GetComponent<SpriteRenderer>().enabled){
							C.SetAlpha(m_DevilList[i].GameObject, 1 - fRate);
						}
					}
					// Counts up linearly from the pre-turn total: from 1,200 toward 3,000, fRate
					// 0.5 shows 2,100.
					m_nNowTotal = nPreTotal + (int)((m_nTotalDamage - nPreTotal) * fRate);
					if(m_nNowTotal > m_nTotalDamage){
						m_nNowTotal = m_nTotalDamage;
					}
					m_strText[0] = m_nNowTotal.ToString("N0");
					m_TextGUI.Text = m_strText[0];
					m_TextGUI.SetAreaRight(420, 97, 46, m_styleText);
					if(fRate >= 1){
						break;
					}
					yield return new WaitForSeconds(0.01f);
				}
			}
			// Defeated pawns are hidden only after their fade, so the next GetDevilTop and
			// GetHeroFront measure from the new front pawns.
			for(int i = 0; i < m_DevilList.Count; i++){
				if(m_DevilList[i].LV == 0){
					m_DevilList[i].GameObject.GetComponent<SpriteRenderer>().enabled = false;
				}
			}
			for(int i = 0; i < m_HeroList.Count; i++){
				if(m_HeroList[i].LV == 0){
					m_HeroList[i].GameObject.GetComponent<SpriteRenderer>().enabled = false;
				}
			}
			m_OverKill.GetComponent<SpriteRenderer>().enabled = false;
			
			if(m_bWin || m_bLose){
				nTurn = n + 1;
				break;
			}
			
			// With no result yet, the devils back off to one unit behind the new attack point,
			// ready for the next advance.
			fDevilTop = GetDevilTop();
			float fDevilBack = fDevilTop - 1;
			fDevilStart = m_DevilPT.transform.position.x;
			{
				float fBeginTime = Time.time;
				Vector2 pos;
				while(true){
					float fRate = (Time.time - fBeginTime) / 1.0f;
					if(fRate > 1){
						fRate = 1;
					}
					pos = m_DevilPT.transform.position;
					pos.x = fDevilStart + (fDevilBack - fDevilStart) * fRate;
					m_DevilPT.transform.position = pos;
					if(fRate >= 1){
						break;
					}
					yield return new WaitForSeconds(0.01f);
				}
			}
			fDevilStart = m_DevilPT.transform.position.x;
			
			yield return new WaitForSeconds(0.5f);
		}
		
		// A one-turn win adds an extra 1.5-unit push forward over 1 s.
		if(m_bWin && nTurn == 1){
			fDevilStart = m_DevilPT.transform.position.x;
			fDevilTop = fDevilStart + 1.5f;
			float fBeginTime = Time.time;
			while(true){
				float fRate = (Time.time - fBeginTime) / 1.0f;
				if(fRate > 1){
					fRate = 1;
				}
				Vector2 pos = m_DevilPT.transform.position;
				pos.x = fDevilStart + (fDevilTop - fDevilStart) * fRate;
				m_DevilPT.transform.position = pos;
				if(fRate >= 1){
					break;
				}
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		// Poses freeze on attack frame 7 for the result display.
		StopPattern();
		yield return new WaitForSeconds(0.3f);
		
		//結果表示

		if(m_bWin){
			// Result sheet order: 0 for a win, 1 for a loss, and 2 or 3 for three turns with
			// neither, in Japanese or English.
			m_Result.GetComponent<SpriteRenderer>().sprite = m_sptResult[0];
		}else if(m_bLose){
			m_Result.GetComponent<SpriteRenderer>().sprite = m_sptResult[1];
		}else if(m_Puzzle.Lang == Puzzle.JAPANESE){
			m_Result.GetComponent<SpriteRenderer>().sprite = m_sptResult[2];
		}else{
			m_Result.GetComponent<SpriteRenderer>().sprite = m_sptResult[3];
		}
		m_Result.GetComponent<SpriteRenderer>().enabled = true;
		yield return new WaitForSeconds(2.0f);
		m_Result.GetComponent<SpriteRenderer>().enabled = false;
		
		//ダメージ計算

		string[] strBonus = { "Winning turn bonus", "Brave rank bonus", "Difficulty bonus" };
		if(m_Puzzle.Lang == Puzzle.JAPANESE){
			strBonus[0] = "勝利ターンボーナス";
			strBonus[1] = "勇者ランクボーナス";
			strBonus[2] = "難易度ボーナス";
		}
		// Bonuses are percentages. Turn bonus: 200 for a one-turn win, 150 for a two-turn win,
		// else 100. Rank bonus: 100 + (rank - 1) x 50, so rank 3 gives 200 and rank 5 gives 300.
		// Difficulty bonus: 300 on HARD, else 100.
		int[] nBonus = new int[3];
		nBonus[0] = 100;
		if(m_bWin){
			if(nTurn == 2){
				nBonus[0] = 150;
			}
			if(nTurn == 1){
				nBonus[0] = 200;
			}
		}
		nBonus[1] = 100;
		if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] > 1){
			nBonus[1] = 100 + (m_Puzzle.m_nHeroRank[m_Puzzle.Mode] - 1) * 50;
		}
		nBonus[2] = 100;
		if(m_Puzzle.Mode == Puzzle.HARD){
			nBonus[2] = 300;
		}
		
		m_bBonus = true;
		// A bonus of exactly 100 shows as dashes, and its right-aligned text is shifted 15 pixels
		// left.
		int[] px = { 50, 490 };
		int[] py = { 195, 250, 305 };
		m_styleBonus.fontSize = 35;
		for(int y = 0; y < 3; y++){
			m_strBonus[y, 0] = strBonus[y];
			m_strBonus[y, 1] = "------  ";
			if(nBonus[y] > 100){
				m_strBonus[y, 1] = nBonus[y] + "%";
			}
			for(int x= 0; x < 2; x++){
				m_BonusGUI[y, x] = new TextGUI();
				m_BonusGUI[y, x].Text = m_strBonus[y, x];
				if(x == 0){
					m_BonusGUI[y, x].SetArea(px[x], py[y], 35, m_styleBonus);
				}else{
					if(nBonus[y] > 100){
						m_BonusGUI[y, x].SetAreaRight(px[x], py[y], 35, m_styleBonus);
					}else{
						m_BonusGUI[y, x].SetAreaRight(px[x] - 15, py[y], 35, m_styleBonus);
					}
				}
			}
		}
		
		//ボーナス計算

		for(int i = 0; i < 3; i++){
			// The bonuses are applied one after another with integer division: 4,000 x 200 / 100 =
			// 8,000, then x 200 / 100 = 16,000, then x 300 / 100 = 48,000. Truncation happens
			// after each step.
			m_nTotalDamage = m_nTotalDamage * nBonus[i] / 100;
		}
		{
			float fBeginTime = Time.time;
			nPreTotal = m_nNowTotal;
			while(true){
				float fRate = (Time.time - fBeginTime) / 1.0f;
				if(fRate > 1){
					fRate = 1;
				}
				m_nNowTotal = nPreTotal + (int)((m_nTotalDamage - nPreTotal) * fRate);
				if(m_nNowTotal > m_nTotalDamage){
					m_nNowTotal = m_nTotalDamage;
				}
				m_strText[0] = m_nNowTotal.ToString("N0");
				m_TextGUI.Text = m_strText[0];
				m_TextGUI.SetAreaRight(420, 97, 46, m_styleText);
				if(fRate >= 1){
					break;
				}
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		// Any win at rank 1 or 3 sets Thunder; a win at rank 5 sets it only the first time per
		// mode, recorded in m_nAddItem. The rank checked is the one fought at, before the
		// increment below, which stops at 5.
		m_bThunder = false;
		m_nThunderMode = m_Puzzle.Mode;
		if(m_bWin){
			if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 1 || m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 3){
				m_bThunder = true;
			}
			if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] == 5){
				if(m_Puzzle.Mode == Puzzle.NORMAL && m_Puzzle.m_nAddItem[(int)Puzzle.ADD.NORMAL_RANK5] == 0){
					m_bThunder = true;
					m_Puzzle.m_nAddItem[(int)Puzzle.ADD.NORMAL_RANK5] = 1;
				}
				if(m_Puzzle.Mode == Puzzle.HARD && m_Puzzle.m_nAddItem[(int)Puzzle.ADD.HARD_RANK5] == 0){
					m_bThunder = true;
					m_Puzzle.m_nAddItem[(int)Puzzle.ADD.HARD_RANK5] = 1;
				}
			}
			m_Puzzle.m_nHeroRank[m_Puzzle.Mode]++;
			if(m_Puzzle.m_nHeroRank[m_Puzzle.Mode] > 5){
				m_Puzzle.m_nHeroRank[m_Puzzle.Mode] = 5;
			}
		}
		// The play count rises after every battle, whatever its outcome.
		m_Puzzle.m_nPlayNum[m_Puzzle.Mode]++;

		// Two sample sprites become the share thumbnails in Share.
		Sprite[] sample = Resources.LoadAll<Sprite>("Puzzle/sample");

		yield return new WaitForSeconds(0.5f);
		{
			// Waits up to 1.5 s; holding the mouse button ends the wait early.
			float fBeginTime = Time.time;
			while(true){
				float fRate = (Time.time - fBeginTime) / 1.5f;
				if(fRate >= 1){
					break;
				}
				if(Input.GetMouseButton(0)){
					break;
				}
				yield return new WaitForSeconds(0.01f);
			}
		}
		// The score is inserted into the table and saved before the second screenshot, shot1.png,
		// captures the bonus screen.
		int nRank = AddScore(m_nTotalDamage, nBonus);
		m_Puzzle.SaveUser();

		//ランキングイン

		Application.CaptureScreenshot("shot1.png");
		yield return new WaitForEndOfFrame();
		
		m_nText = -1;
		m_bBonus = false;
		// Clear destroys the pawns before UnloadUnusedAssets. Then m_nStep = 1 and the enabled
		// Back collider let UpdatePlay handle taps on the ranking screen.
		Clear();
		Resources.UnloadUnusedAssets();
		Ranking(nRank, m_nTotalDamage, m_Puzzle.Mode);
		Share(sample[0], sample[1]);
		m_nStep = 1;
		m_fTime = Time.time;
		m_Back.GetComponent<BoxCollider2D>().enabled = true;
	}
	
	//====================================================
	// 戦闘アップデート
	//====================================================
	private void UpdatePlay()
	{
		// PlayBattle starts here only while this object is active, and the flag is cleared so it
		// starts once per Play.
		if(m_bPlayBattle && gameObject.activeSelf){
			m_bPlayBattle = false;
			StartCoroutine(PlayBattle());
		}

		m_Damage.Update();

		// Taps are handled only in step 1, after PlayBattle has reached the ranking screen.
		if(m_nStep == 1){
			if(!Input.GetMouseButtonDown(0)){
				return;
			}
			Vector3 touchPos = Input.mousePosition;
			touchPos.z = 10;
			Vector2 worldPoint = Camera.main.ScreenToWorldPoint(touchPos);
			Collider2D hitObjects = Physics2D.OverlapPoint(worldPoint);
			
			if(!hitObjects){
				return;
			}
			if(hitObjects.gameObject.name == "Back"){
				// An interstitial is shown at most once per 30 s, and its close, or its absence,
				// triggers Cleanup; within that window Back leaves at once.
				if(Time.time - m_fBackTime > 30){
					m_fBackTime = Time.time;
					ShowInterstitial();
				}else{
					Cleanup();
				}
				return;
			}
			// Each share tap bumps the SNS counter; only the third share sets Thunder with
			// Puzzle.BOTH, so later shares do not repeat it. The message carries this battle's
			// total and the best score in the table.
			if(hitObjects.gameObject.name == "ShareImage" || hitObjects.gameObject.name == "ShareImage2"){
				m_Puzzle.m_nAddItem[(int)Puzzle.ADD.SNS]++;
				if(m_Puzzle.m_nAddItem[(int)Puzzle.ADD.SNS] == 3){
					m_bThunder = true;
					m_nThunderMode = Puzzle.BOTH;
				}
				string strDamage = m_nTotalDamage.ToString("N0");
				string strScore = m_Puzzle.m_RankTbl[0].m_nScore.ToString("N0");
				string strSS = "Give damage " + strDamage + " with a Satan Eggs! Maximum damage " + strScore + ".";
				if(m_Puzzle.Lang == Puzzle.JAPANESE){
					strSS = "#魔王の卵 でダメージ" + strDamage + "を与える！ 最高ダメージ" + strScore + "。";
				}
				string strURL = "https://play.google.com/store/apps/details?id=com.example.SatanEggs";
				string strImage;
				// The tapped thumbnail decides which screenshot is attached.
				if(hitObjects.gameObject.name == "ShareImage"){
					strImage = Application.persistentDataPath + "/shot0.png";
				}else{
					strImage = Application.persistentDataPath + "/shot1.png";
				}
				SocialConnector.Share(strSS, strURL, strImage);
			}
		}
	}

	//====================================================
	// ランキング画面表示
	//====================================================
	private void Ranking(int nRank, int nScore, int nMode)
	{
		// Shows a window of MAX_RANK_LINE rows from the 30-entry table, with this battle's row at
		// index nGeneral; nHit counts filled entries from the top. With nHit = 20 and nRank = 10,
		// nTop = 7 and the row index is 3; with nRank = 18, nTop = 13 and the row index is 5. With
		// no rank (nRank = -1), entries 24 to 29 fill rows 0 to 5 and row 6 shows this score
		// without a rank number.
		m_Back.GetComponent<SpriteRenderer>().enabled = true;

		C.SetObject(m_Ranking[1], m_sptRanking[1], 3f, 7.2f, 10, true);
		C.SetObject(m_Ranking[0], m_sptRanking[0], 3f, 8.0f, 11, true);
		for(int y = 0; y < 8; y++){
			C.SetObject(m_Line[y], m_sptRanking[2], 3f, 7.4f-0.6f*y, 11, true);
		}
		string[][] strRank = new string[MAX_RANK_LINE][];
		string[] strMode = { "NORMAL", "HARD" };
		m_bRanking = true;
		for(int x = 0; x < 2; x++){
			m_styleRank[x] = new GUIStyle();
			m_styleRank[x].normal.textColor = Color.black;
		}
		
		int nTop = 0;
		int nHit = 0;
		int nGeneral = 0;
		// A score of 0 counts as empty, so nHit stops at the first empty slot.
		for(int n = 0; n < 30; n++){
			if(m_Puzzle.m_RankTbl[n].m_nScore > 0){
				nHit = n + 1;
			}else{
				break;
			}
		}
		if(nRank >= 0){
			if(nHit > MAX_RANK_LINE){
				if(nRank >= 3 && nRank < nHit-3){
					nTop = nRank - 3;
					nGeneral = 3;
				}
				if(nRank >= nHit-3){
					nTop = nRank - (MAX_RANK_LINE - (nHit - nRank));
					nGeneral = (MAX_RANK_LINE - (nHit - nRank));
				}
			}
		}else{
			nTop = 24;
			nGeneral = MAX_RANK_LINE-1;
		}
		// For a rank in the top three, or a table of seven or fewer entries, the window starts at
		// the top and the row index equals the rank index.
		if(nTop == 0){
			nGeneral = nRank;
		}
		
		int n2;
		for(int i = 0; i < MAX_RANK_LINE; i++){
			n2 = nTop + i;
			if(nRank == -1 && nGeneral == i){
				m_NumRank[i].EraseNum();
			}else{
				// Rank numbers are 1-based: table index n2 shows as n2 + 1.
				m_NumRank[i].SetNumRight(n2 + 1, new Vector2(1.2f, 7.28f-0.6f*i), new Vector2(0.256f, 0.345f));
				m_NumRank[i].SetOrder(12);
			}
			m_RankGUI[i] = new TextGUI[2];
			int nScore2;
			int nMode2;
			if(nRank == -1 && nGeneral == i){
				nScore2 = nScore;
				nMode2 = nMode;
			}else{
				nScore2 = m_Puzzle.m_RankTbl[n2].m_nScore;
				nMode2 = m_Puzzle.m_RankTbl[n2].m_nMode;
			}
			strRank[i] = new string[2];
			strRank[i][0] = nScore2.ToString("N0");
			strRank[i][1] = "";
			// Empty slots show a score of 0 with no mode name.
			if(nScore2 > 0){
				strRank[i][1] = strMode[nMode2];
			}
			m_RankGUI[i][0] = new TextGUI();
			m_RankGUI[i][0].Text = strRank[i][0];
			m_RankGUI[i][0].SetAreaRight(270, 148 + 53 * i, 26, m_styleRank[0]);
			m_RankGUI[i][1] = new TextGUI();
			m_RankGUI[i][1].Text = strRank[i][1];
			m_RankGUI[i][1].SetArea(340, 148 + 53 * i, 22, m_styleRank[1]);
			
			// The marker and highlight bar are placed on the row of this battle's score.
			if(i == nGeneral){
				C.SetObject(m_Ranking[2], m_sptRanking[3], 0.4f, 7.08f-0.6f*i, 13, true);
				C.SetObject(m_Ranking[3], m_sptRanking[4], 2.9f, 7.105f-0.6f*i, 11, true);
			}
		}
	}
	
	//====================================================
	// シェア表示
	//====================================================
	private void Share(Sprite sprite, Sprite sprite2)
	{
		// Places the header m_sptShare[0], a banner chosen by m_Puzzle.Lang + 1, and the two
		// thumbnails at x = 2 and x = 4. Each thumbnail gets a 1.7 x 2.05 collider centered on it,
		// so UpdatePlay can detect taps.
		C.SetObject(m_Share[0], m_sptShare[0], 3f, 1.0f, 10, true);
		C.SetObject(m_Share[1], m_sptShare[m_Puzzle.Lang+1], 3f, 2.0f, 11, true);
		C.SetObject(m_Share[2], sprite, 2.0f, 0.6f, 11, true);
		C.SetObject(m_Share[3], sprite2, 4.0f, 0.6f, 11, true);
		for(int i = 2; i <= 3; i++){
			m_Share[i].GetComponent<BoxCollider2D>().enabled = true;
			m_Share[i].GetComponent<BoxCollider2D>().offset = new Vector2(0, 0);
			m_Share[i].GetComponent<BoxCollider2D>().size = new Vector2(1.7f, 2.05f);
		}
	}
	
	//====================================================
	// 得点をランクインさせる
	//====================================================
	private int AddScore(int nScore, int[] nBonus)
	{
		// The table holds 30 entries in descending order. The new score goes in at the first index
		// whose score it equals or beats; entries below shift down one and the last drops off, so
		// a tie places the new score above the old one. With 900, 500, 300 at the top, a 500 lands
		// at index 1 and the old 500 moves to 2. Returns the index, or -1 when it beats none.
		int nRank = -1;
		for(int i = 0; i < 30; i++){
			if(nScore >= m_Puzzle.m_RankTbl[i].m_nScore){
				RankUnit unit = new RankUnit();
				unit.m_nScore = nScore;
				unit.m_nMode = m_Puzzle.Mode;
				for(int j = 0; j < 3; j++){
					unit.m_nBonus[j] = nBonus[j];
				}
				unit.m_DateTime = System.DateTime.Now;
				for(int j = 29; j >= i+1; j--){
					m_Puzzle.m_RankTbl[j] = m_Puzzle.m_RankTbl[j-1];
				}
				m_Puzzle.m_RankTbl[i] = unit;
				nRank = i;
				break;
			}
		}
		return nRank;
	}

	//====================================================
	// 戦闘
	//====================================================
	private void Attack()
	{
		// Both attack powers are taken before either side strikes, so the two attacks are
		// simultaneous.
		m_nHeroAP = GetHeroAP();
		m_nDevilAP = GetDevilAP();
Debug.Log("m_nHeroAP = " + m_nHeroAP);
Debug.Log("m_nDevilAP = " + m_nDevilAP);
Debug.Log("");
Debug.Log("");

		HeroAttack();
		int nActDevilAP = DevilAttack();
		bool bOverKill = false;
		if(m_bWin){
			if(m_nDevilAP >= 20){
				bOverKill = true;
			}
		}
		// The damage scored is the devil AP actually spent; on a win with devil AP of 20 or more
		// it becomes an overkill worth twice the full AP, so a winning AP of 30 scores 30 x 2 x
		// 100 = 6,000.
		int nLv = nActDevilAP;
		if(bOverKill){
			nLv = m_nDevilAP * 2;
		}
		m_nTotalDamage += nLv * 100;
		
		m_fTime = Time.time;
		// The label is refreshed with the shown total; PlayBattle then counts it up to the new
		// m_nTotalDamage.
		m_strText[0] = m_nNowTotal.ToString("N0");
		m_TextGUI.Text = m_strText[0];
		m_TextGUI.SetAreaRight(420, 97, 46, m_styleText);
		m_Damage.SetNum(nLv * 100, new Vector2(4.2f, 5.50f), new Vector2(0.4f, 0.6f), 2);
		m_Damage.SetOrder(30);
		m_Damage.SetMove(0.6f, 1.0f);
		if(bOverKill){
			m_OverKill.GetComponent<SpriteRenderer>().enabled = true;
		}
	}
	
	//====================================================
	// 勇者の攻撃処理
	//====================================================
	private void HeroAttack()
	{
		// Spends hero AP on devils in list order, skipping those at LV 0. A devil falls outright,
		// costing its LV, when AP is at least five times its LV or its LV is 1. Otherwise its LV
		// is halved, rounded down, and that amount is spent even if it exceeds the AP left. AP 45
		// against LV 20 halves it to 10, leaving 35; a following LV 6 then falls, leaving 29. The
		// loop stops once AP reaches 0 or below.
		int nAP = m_nHeroAP;
		
		for(int i = 0; i < m_DevilList.Count; i++){
			if(m_DevilList[i].LV == 0){
				continue;
			}
			if(nAP >= m_DevilList[i].LV * 5 || m_DevilList[i].LV == 1){
				nAP -= m_DevilList[i].LV;
				m_DevilList[i].LV = 0;
			}else{
				int nLv = m_DevilList[i].LV / 2;
				nAP -= nLv;
				m_DevilList[i].LV -= nLv;
			}
			if(nAP <= 0){
				break;
			}
		}
		// m_bLose is true when no devil keeps LV above 0, which includes an empty devil list.
		m_bLose = true;
		for(int i = 0; i < m_DevilList.Count; i++){
			if(m_DevilList[i].LV > 0){
				m_bLose = false;
				break;
			}
		}
	}

	//====================================================
	// 魔王の攻撃
	//====================================================
	private int DevilAttack()
	{
		// Applies the same spending rule as HeroAttack to the heroes, and each hero brought to 0
		// switches to pose 2.
		int nAP = m_nDevilAP;
		
		for(int i = 0; i < m_HeroList.Count; i++){
			if(m_HeroList[i].LV == 0){
				continue;
			}
			if(nAP >= m_HeroList[i].LV * 5 || m_HeroList[i].LV == 1){
				nAP -= m_HeroList[i].LV;
				m_HeroList[i].LV = 0;
			}else{
				int nLv = m_HeroList[i].LV / 2;
				nAP -= nLv;
				m_HeroList[i].LV -= nLv;
			}
			if(m_HeroList[i].LV == 0){
				m_HeroList[i].Pattern = 2;
			}
			if(nAP <= 0){
				break;
			}
		}
		m_bWin = true;
		for(int i = 0; i < m_HeroList.Count; i++){
			if(m_HeroList[i].LV > 0){
				m_bWin = false;
				break;
			}
		}
		// The result is the AP spent, capped at m_nDevilAP: AP 30 ending at -5 returns 30, and
		// ending at 8 returns 22.
		if(nAP < 0){
			nAP = 0;
		}

		return (m_nDevilAP - nAP);
	}
	
	//====================================================
	// 勇者攻撃力取得
	//====================================================
	private int GetHeroAP()
	{
		// Half the sum of all hero LV, rounded down: nine heroes at LV 10 give 45.
		int nAP = 0;
		for(int i = 0; i < m_HeroList.Count; i++){
			nAP += m_HeroList[i].LV;
		}
		return nAP/2;
	}
	
	//====================================================
	// 魔王の攻撃力取得
	//====================================================
	private int GetDevilAP()
	{
		// Half the sum of all devil LV, rounded down, as for the heroes.
		int nAP = 0;
		for(int i = 0; i < m_DevilList.Count; i++){
			nAP += m_DevilList[i].LV;
		}
		return nAP/2;
	}
	
	//====================================================
	// 魔王パーティ強襲先頭位置取得
	//====================================================
	private float GetDevilTop()
	{
		// Returns the DevilPT x that places the front devil a gap left of the front hero: hero
		// world x, minus the devil's local x, minus 1.2 x LV / 50. A front LV of 25 leaves 0.6
		// units. GetDevilLocalFront must run before the gap is computed because it sets the LV
		// used.
		float fHeroFront = GetHeroFront();
		float fDevilLocalFront = GetDevilLocalFront();
		float fSpace = 1.2f * (m_nDevilFrontLV / 50f);
		return fHeroFront - fDevilLocalFront - fSpace;
	}
	
	//====================================================
	// 勇者パーティ先頭位置取得
	//====================================================
	private float GetHeroFront()
	{
		// World x of the first hero in creation order whose renderer is still enabled; 0 when none
		// is.
		GameObject go;
		float fPosX = 0;
		for(int i = 0; i < m_HeroList.Count; i++){
			go = m_HeroList[i].GameObject;
			if(!go.GetComponent<SpriteRenderer>().enabled){
				continue;
			}
			fPosX = go.transform.position.x;
			break;
		}
		return fPosX;
	}
	
	//====================================================
	// 魔王パーティ先頭位置取得
	//====================================================
	private float GetDevilLocalFront()
	{
		// Local x of the first visible devil in list order, which CreateDevil placed in the
		// rightmost column; its LV is also recorded in m_nDevilFrontLV. Returns 0 and leaves that
		// LV unchanged when no devil is visible.
		GameObject go;
		float fPosX = 0;
		for(int i = 0; i < m_DevilList.Count; i++){
			go = m_DevilList[i].GameObject;
			if(!go.GetComponent<SpriteRenderer>().enabled){
				continue;
			}
			m_nDevilFrontLV = m_DevilList[i].LV;
			fPosX = go.transform.localPosition.x;
			break;
		}
		return fPosX;
	}
	
	//====================================================
	// 後始末
	//====================================================
	private void Cleanup()
	{
        // The state changes to CLEANUP and the screen fades to black; Update waits for the fade to
        // end, then starts EndBattle once through m_bEndBattle.
        m_State = STATE.CLEANUP;
		m_bEndBattle = true;
		m_Puzzle.StopBgm(0.3f);
        m_Game.FadeOut(0.5f, new Color(0f, 0f, 0f));
	}
	//====================================================
	// 戦闘終了
	//====================================================
	private IEnumerator EndBattle()
	{
		// Tears the screen down under the black fade: destroys the pawns, hides ranking, line and
		// share sprites, clears the rank numbers and disables every tap collider.
		Clear();
		
		for(int i = 0; i < 4; i++){
			m_Ranking[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		for(int i = 0; i < 8; i++){
			m_Line[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		for(int i = 0; i < 4; i++){
			m_Share[i].GetComponent<SpriteRenderer>().enabled = false;
		}
		for(int i = 0; i < MAX_RANK_LINE; i++){
			m_NumRank[i].EraseNum();
		}

		m_Skip.GetComponent<BoxCollider2D>().enabled = false;
		m_Back.GetComponent<BoxCollider2D>().enabled = false;
		m_Share[2].GetComponent<BoxCollider2D>().enabled = false;
		m_Share[3].GetComponent<BoxCollider2D>().enabled = false;
		yield return new WaitForSeconds(0.3f);
		
		// No yield follows SetActive(false), so the remaining lines still run in this step.
		gameObject.SetActive(false);
		m_MainPack.SetActive(true);
		int num = m_MainPack.transform.childCount;
		for(int i = 0; i < num; i++){
			Transform traChild = m_MainPack.transform.GetChild(i);
			traChild.gameObject.SetActive(true);
		}

		// m_Pattern is still MARCH only after the intro, so the intro goes on to GameStart while a
		// battle returns to the title.
		if(m_Pattern == STATE.MARCH){
			m_Puzzle.GameStart();
		}else{
			m_Puzzle.Clear();
			m_Puzzle.Title();
		}
		m_Game.FadeIn(0.5f, new Color(0f, 0f, 0f));
		
		// END is what the End property reports.
		m_State = STATE.END;
	}

	//====================================================
	// 後始末
	//====================================================
	private void Clear()
	{
		// Each sprite is cleared before its GameObject is destroyed; Destroy completes at the end
		// of the frame, while the lists are emptied at once.
		for(int i = 0; i < m_HeroList.Count; i++){
			m_HeroList[i].GameObject.GetComponent<SpriteRenderer>().sprite = null;
			Destroy(m_HeroList[i].GameObject);
		}
		m_HeroList.Clear();
		for(int i = 0; i < m_DevilList.Count; i++){
			m_DevilList[i].GameObject.GetComponent<SpriteRenderer>().sprite = null;
			Destroy(m_DevilList[i].GameObject);
		}
		m_DevilList.Clear();
	}

	//====================================================//
	// パーツを中央に配置
	//====================================================//
	private void SetHeroCenter()
	{
		// Centers the hero party in the 6-unit field at x = (6 - width) / 2, using the spread of
		// local x. A 3x3 party spans 0 to 1.46, so its root goes to x = 2.27.
		float fMinX = 10f;
		float fMaxX = 0;
		Vector2 pos;
		for(int i = 0; i < m_HeroList.Count; i++){
			pos = m_HeroList[i].GameObject.transform.localPosition;
			if(pos.x < fMinX){
				fMinX = pos.x;
			}
			if(pos.x > fMaxX){
				fMaxX = pos.x;
			}
		}
		C.SetPosition(m_HeroPT, (6f-(fMaxX-fMinX))/2f, 1.5f);
	}
	/// <summary>
	/// Fixed battle position of the hero party, used by Play instead of centering.
	/// </summary>
	private void SetHeroRight()
	{
		C.SetPosition(m_HeroPT, 3f, 1.5f);
	}
	/// <summary>
	/// Shows or hides every hero sprite; hidden heroes are ignored by GetHeroFront.
	/// </summary>
	private void EnableHero(bool flag)
	{
		for(int i = 0; i < m_HeroList.Count; i++){
			m_HeroList[i].GameObject.GetComponent<SpriteRenderer>().enabled = flag;
		}
	}

	//====================================================//
	// パーツを中央に配置
	//====================================================//
	private void SetDevilCenter()
	{
		// Centers the devil party, whose local x runs leftward from 0, at x = 6 - (6 - width) / 2.
		// A width of 3 gives 4.5, so the party spans 1.5 to 4.5. m_fGoal lies width + 4 further
		// right, 11.5 here, for the exit slide.
		float fMinX = 10f;
		float fMaxX = 0;
		Vector2 pos;
		for(int i = 0; i < m_DevilList.Count; i++){
			pos = m_DevilList[i].GameObject.transform.localPosition;
			if(pos.x < fMinX){
				fMinX = pos.x;
			}
			if(pos.x > fMaxX){
				fMaxX = pos.x;
			}
		}
		float fDestX = 6f-(6f-(fMaxX-fMinX))/2f;
		C.SetPosition(m_DevilPT, fDestX, 1.5f);
		m_fStart = fDestX;
		m_fGoal = fDestX + (fMaxX-fMinX) + 4f;
	}
	
	//====================================================
	// 勇者パーティ作成
	//====================================================
	private void CreateHero(int nLineNum, int nSetNum, float fSpace,
		Vector2 leftup, Vector2 diff)
	{
		// Builds nLineNum columns of nSetNum heroes. Column i starts at leftup.x + fSpace x i, and
		// its pawns run linearly from the top point to top + diff. With leftup (0, 2), diff (0.5,
		// -1.5) and three per column, the middle pawn of column 0 sits at (0.25, 1.25). Lower
		// pawns get a higher sorting order and a larger scale, 1 + 0.2 x j / nSetNum, giving 1.0,
		// 1.067 and 1.133 for three.
		Vector2 posT = new Vector2();
		Vector2 posB = new Vector2();
		int nIDRed = 0;
		int nIDBlue = 0;
		
		float[] fRate = new float[MAX_SET_NUM];
		Vector2[] scale = new Vector2[MAX_SET_NUM];
		for(int i = 0; i < MAX_SET_NUM; i++){
			fRate[i] = 1 + 0.2f * ((float)i / (float)nSetNum);
			scale[i] = new Vector2(fRate[i], fRate[i]);
		}

		int nID;
		float x, y;
		bool bRed = false;
		for(int i = 0; i < nLineNum; i++){
			posT.x = leftup.x + fSpace * i;
			posT.y = leftup.y;
			posB.x = posT.x + diff.x;
			posB.y = posT.y + diff.y;
			for(int j = 0; j < nSetNum; j++){
				float fDiff = 0;
				if(nSetNum >= 2){
					fDiff = (float)j / (float)(nSetNum-1);
				}
				x = posT.x + (posB.x - posT.x) * fDiff;
				y = posT.y + (posB.y - posT.y) * fDiff;

				Pawn pawn = new Pawn(this, HERO);
				GameObject go = new GameObject("Hero");
				go.transform.parent = m_HeroPT.transform;
				if(Random.Range(0, 1) == 0){
					bRed = true;
					nID = nIDRed;
				}else{
					bRed = false;
					nID = CHARA_CX + nIDBlue;
				}

				C.SetObject(go, null, 0, 0, j+1, true);
				C.SetLocalPosition(go, x, y);
				C.SetScale(go, scale[j]);
				pawn.GameObject = go;
				pawn.ID = nID;
				pawn.Pattern = 4;
				pawn.LV = HERO_LV;
				m_HeroList.Add(pawn);

				// Red IDs wrap after 25 and blue IDs after 30 in a row, so the IDs stay within the
				// 60 that GetChara can address.
				if(bRed){
					nIDRed++;
					if(nIDRed > 25){
						nIDRed = 0;
					}
				}else{
					nIDBlue++;
					if(nIDBlue >= CHARA_CX){
						nIDBlue = 0;
					}
				}
			}
		}
		// Restarts the pose timer, so the first CheckPattern tick comes 0.25 s after the party is
		// built.
		m_nPattern = 0;
		m_fPatternTime = Time.time;
	}

	//====================================================
	// 勇者パーティ作成
	//====================================================
	private void CreateHero(int nLineNum, int nSetNum, float fSpace)
	{
		// Uses the same top point and column slope as the 7x7 rank layout.
		Vector2 leftup = new Vector2(0f, 2.5f);
		Vector2 diff = new Vector2(0.5f, -2.5f);
		CreateHero(nLineNum, nSetNum, fSpace, leftup, diff);
	}
	
	//====================================================
	// 魔王パーティ作成
	//====================================================
	private void CreateDevil(int nSetNum, float fSpace, int nSetNum2, float fSpace2,
		Vector2 rightup, float height)
	{
		// Has Puzzle fill m_DevilList under m_DevilPT, then lays the pawns out in columns from
		// rightup.x leftward, each column spread downward over height. The list must hold at least
		// one pawn, since the first is read before the count is checked; at most ten columns are
		// placed.
		AddDevilPanel();
		Vector2 posT = new Vector2();
		Vector2 posB = new Vector2();
		float x, y;
		int n = 0;
		bool bExit = false;
		
		x = rightup.x;
		int nSet = nSetNum;
		float fSpace0 = fSpace;
		float[] fRate = new float[MAX_SET_NUM];
		Vector2[] scale = new Vector2[MAX_SET_NUM];
		for(int i = 0; i < MAX_SET_NUM; i++){
			fRate[i] = 1 + 0.2f * ((float)i / (float)nSetNum2);
			scale[i] = new Vector2(fRate[i], fRate[i]);
		}

		for(int i = 0; i < 10; i++){
			// From the first column whose leading pawn has LV 10 or more, columns hold nSetNum2
			// pawns. Their spacing is interpolated by LV from fSpace at 10 to fSpace2 at 50: LV 30
			// with 0.5 and 0.8 gives 0.65. Both values carry over to later columns.
			if(m_DevilList[n].LV >= 10){
				nSet = nSetNum2;
				fSpace0 = fSpace + (fSpace2 - fSpace) * ((m_DevilList[n].LV - 10) / 40f);
			}
			if(i > 0){
				// A column led by a pawn of LV 2 or less sits at 90% of the spacing.
				if(m_DevilList[n].LV > 2){
					x -= fSpace0;
				}else{
					x -= fSpace0 * 0.9f;
				}
			}
			posT.x = x;
			posT.y = rightup.y;
			posB.x = posT.x;
			posB.y = posT.y - height;
			for(int j = 0; j < nSet; j++){
				float fDiff = 0;
				if(nSet >= 2){
					fDiff = (float)j / (float)(nSet - 1);
				}
				x = posT.x;
				y = posT.y + (posB.y - posT.y) * fDiff;
				C.SetLocalPosition(m_DevilList[n].GameObject, x, y);
				C.SetScale(m_DevilList[n].GameObject, scale[j]);
				// Sorting order rises down each column and leftward across columns, so lower and
				// further-left pawns draw on top.
				m_DevilList[n].GameObject.GetComponent<SpriteRenderer>().sortingOrder = i*nSet+j+1;
				n++;
				if(n >= m_DevilList.Count){
					bExit = true;
					break;
				}
			}
			if(bExit){
				break;
			}
		}
	}
	
	//====================================================
	// 魔王パーティ作成
	//====================================================
	private void CreateDevil(int nSetNum, float fSpace, int nSetNum2, float fSpace2)
	{
		// Places the top of the columns at y = 3 and makes each column 2.7 units tall.
		Vector2 rightup = new Vector2(0f, 3f);
		float height = 2.7f;
		CreateDevil(nSetNum, fSpace, nSetNum2, fSpace2, rightup, height);
	}
	
	//====================================================
	// 魔王パーティパネル追加
	//====================================================
	private void AddDevilPanel()
	{
		m_Puzzle.AddDevilPanel(m_DevilPT, m_DevilList);
	}
	
	//====================================================
	// 魔王パーティテスト表示
	//====================================================
	private void TestDevilPT()
	{
		m_Puzzle.AddTestDevil(m_DevilPT, m_DevilList);
	}

	//====================================================
	// ポーズチェック
	//====================================================
	private void CheckPattern()
	{
		// Every 0.25 s, m_nPattern advances through 0, 1, 2, 3 and maps to offsets 0, 1, 0, -1, a
		// back-and-forth frame cycle. Living heroes get poses 4, 5, 4, 3 while marching and 7, 8,
		// 7, 6 while attacking; heroes at LV 0 keep pose 2.
		if(!m_bPattern){
			return;
		}
		if((Time.time - m_fPatternTime) < 0.25f){
			return;
		}
		m_fPatternTime = Time.time;
		// The increment happens inside the condition, and after 3 the counter wraps to 0.
		m_nPattern = ((m_nPattern += 1) > 3)? 0 : m_nPattern;

		int nPattern = m_nPattern;
		if(m_nPattern == 2){
			nPattern = 0;
		}
		if(m_nPattern == 3){
			nPattern = -1;
		}
		for(int i = 0; i < m_HeroList.Count; i++){
			if(m_HeroList[i].LV == 0){
				continue;
			}
			if(m_Pattern == STATE.MARCH){
				m_HeroList[i].Pattern = nPattern + 4;
			}
			if(m_Pattern == STATE.PLAY){
				m_HeroList[i].Pattern = nPattern + 7;
			}
		}
	}
	
	//====================================================
	// ポーズを再生
	//====================================================
	private void PlayPattern()
	{
		// Re-enables cycling and restarts its timer.
		m_bPattern = true;
		m_fPatternTime = Time.time;
	}

	//====================================================
	// ポーズを停止
	//====================================================
	private void StopPattern()
	{
		// Stops cycling and sets every hero, defeated ones included, to pose 7.
		m_bPattern = false;
		for(int i = 0; i < m_HeroList.Count; i++){
			m_HeroList[i].Pattern = 7;
		}
	}
	
	//====================================================
	// ポーズセット
	//====================================================
	private void MarchPattern()
	{
		m_Pattern = STATE.MARCH;
	}
	
	//====================================================
	// ポーズセット
	//====================================================
	private void AttackPattern()
	{
		m_Pattern = STATE.PLAY;
	}

	//====================================================
	// パーツ画像取得
	//====================================================
	public Sprite GetChara(int nID, int nPattern)
	{
		// Each ID owns a 3x3 block of cells: ten blocks per row of the 18x30 grid and six block
		// rows, 60 IDs in all. Poses 0 to 2 use the block's first row, 3 to 5 the second and 6 or
		// more the third, with the column offset pose % 3. ID 12 with pose 7 gives column 36 % 30
		// + 1 = 7 and row (36 / 30) x 3 + 2 = 5.
		int pos_x = (nID * 3) % CHARA_CX;
		int pos_y = ((nID * 3) / CHARA_CX) * 3;
		if(nPattern < 3){
			pos_x += nPattern;
		}else if(nPattern < 6){
			pos_x += nPattern % 3;
			pos_y += 1;
		}else{
			pos_x += nPattern % 3;
			pos_y += 2;
		}
		return m_sptChara[pos_y, pos_x];
	}
}
