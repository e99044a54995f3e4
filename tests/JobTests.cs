/*
 * Xunit tests that start a fresh game through the statically imported Run helpers, drive it with
 * taps at world points, keys, typed text and waits passed to Do, and then check what the stub
 * engine kept. The checks cover sprite names shown, GUI label texts and fills, printed log lines,
 * files in the data folder, and fields of the main game object, some of them read by name through
 * Get. Sprite names follow the Resources stub's sheet_frame pattern, so "Puzzle/title_1" is frame
 * 1 of the "Puzzle/title" sheet. Each test calls Start first, so no state carries over from an
 * earlier test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Kayac.Lobi.SDK;
using UnityEngine;
using Xunit;
using static Run;

// One short test for each job in JOBS.md, driven as the player drives the game.
public class JobTests
{
	/// <summary>
	/// The language picks both the title frame and the banner network: English gets frame 0 and
	/// AdMob, Japanese gets frame 1 and i-mobile.
	/// </summary>
	[Theory]
	[InlineData( SystemLanguage.English, "Puzzle/title_0", "admob: BannerView loaded" )]
	[InlineData( SystemLanguage.Japanese, "Puzzle/title_1", "imobile: show Banner" )]
	public void Start_ShowsTheTitleWithMusicSignUpAndBanner( SystemLanguage language, string title, string banner ){
		Start( language );
		foreach( string sprite in new[] { title, "scene/Normal", "scene/Hard", "Puzzle/icon_0", "Puzzle/icon_4" } ) Assert.True( Shows( sprite ), sprite );
		Assert.True( Shows( language == SystemLanguage.English ? "Puzzle/normal_msg_0" : "Puzzle/normal_msg_1" ) );
		string printed = Printed();
		Assert.Contains( "audio: play Bgm/event47", printed );
		Assert.Contains( banner, printed );
		Assert.True( LobiCoreBridge.IsSignedIn() );
		// The battle pack already exists at the title but stays inactive until a battle begins.
		GameObject battle = Get<GameObject>( Main, "m_BattlePack" );
		Assert.False( battle.activeSelf );
	}

	[Fact]
	public void MusicAndEffectSwitches_MarkTheIconAndSilence(){
		Start();
		// The result is discarded so that the checks below see only the output from these taps.
		Printed();
		Do( Icon( 0 ) );
		Assert.False( Main.BGM );
		// The cross marker sits over the first icon. Vector2 compares field by field with exact
		// floats here.
		Assert.Equal( new Vector2( 0.6f, 8.3f ), (Vector2)Find( "Puzzle/peke_0" ).transform.position );
		Assert.Contains( "audio: stop Bgm/event47", Printed() );
		Do( Icon( 0 ) );
		Assert.True( Main.BGM );
		Assert.Contains( "audio: play Bgm/event47", Printed() );
		// Icon 1 switches effects off, and the egg tap below then proves that silence by printing
		// no "audio: effect" line.
		Do( Icon( 1 ), "wait 0.1" );
		Assert.False( Main.SE );
		Assert.True( Shows( "Puzzle/peke_0" ) );
		ToPuzzle();
		Do( Egg( 0, 0 ), "wait 1" );
		Assert.DoesNotContain( "audio: effect", Printed() );
	}

	[Fact]
	public void Help_ShowsFourPagesThenTheTitle(){
		Start();
		Do( Icon( 3 ), "wait 0.3" );
		Assert.True( Shows( "Help/help_1" ) );
		// The frame's top left is design point (15, 180): 90 pixels a unit, from the screen's top at y 8.83.
		Vector2 frame = Find( "Help/help_0" ).transform.position;
		// 15 / 90 rounds to 0.17, and 8.83 − 180 / 90 gives 6.83.
		Assert.Equal( ( 0.17, 6.83 ), ( Math.Round( frame.x, 2 ), Math.Round( frame.y, 2 ) ) );
		string[] pages = { "Help/help_2", "Help/help_7", "Help/help_9" };
		foreach( string page in pages ){
			// Each tap at world point (3, 3) turns one page, so help frames 1, 2, 7 and 9 make
			// four pages. The fifth tap closes help.
			Do( "tap 3 3", "wait 0.8" );
			Assert.True( Shows( page ), page );
		}
		Do( "tap 3 3", "wait 0.8" );
		Assert.False( Shows( "Help/help_0" ) );
		Do( Icon( 3 ), "wait 0.1" );
		Assert.True( Shows( "Help/help_1" ) );
	}

	[Fact]
	public void Quit_AsksSavesAndEndsOnYes(){
		Start();
		Do( Icon( 4 ), "wait 0.1" );
		// These Labels are compared as plain texts, unlike Engine.Labels, which holds rect, text
		// and colour tuples.
		Assert.Contains( "Quit Game?", Labels );
		// The user file is already written when the quit dialog opens, before any answer.
		Assert.True( FileController.IsUserFile() );
		Do( NO, "wait 0.1" );
		Assert.Empty( Labels );
		Assert.False( Engine.Quitting );
		Do( Icon( 4 ), YES );
		Assert.True( Engine.Quitting );
	}

	[Fact]
	public void Ranking_ChangesNameRegistersAndCloses(){
		Start();
		// The score is seeded before opening so that the ranking shows it with a thousands
		// separator, after an empty name label.
		Main.m_RankTbl[ 0 ].m_nScore = 12345;
		Do( Icon( 2 ), "wait 0.1" );
		Assert.Equal( new[] { "", "12,345" }, Labels );
		Do( "tap 3 3.4" );
		// The tap opened a TouchScreenKeyboard, and "type" completes it with the text, which the
		// game stores as its name.
		Do( "type Hero", "wait 0.1" );
		Assert.Equal( "Hero", Main.Name );
		Do( "tap 3 1.4" );
		Assert.Contains( "REGISTER...", Labels );
		Do( "wait 0.1" );
		Assert.Contains( "Ranked 1st!", Labels );
		// A registration is counted once in the REGIST_NUM slot of m_nAddItem.
		Assert.Equal( 1, Main.m_nAddItem[ (int)Puzzle.ADD.REGIST_NUM ] );
		Do( "wait 3" );
		Assert.Contains( "lobi: ranking view opens", Printed() );
		// (5.3, 6.4) is the ranking's close button. The icon check afterwards shows that the title
		// takes taps again.
		Do( "tap 5.3 6.4", "wait 0.1" );
		Assert.False( Shows( "Puzzle/ranking2_0" ) );
		Do( Icon( 3 ), "wait 0.1" );
		Assert.True( Shows( "Help/help_1" ) );
	}

	[Fact]
	public void March_FadesThreeTextsThenStartsThePuzzle(){
		Start();
		Do( NORMAL, "wait 2" );
		Assert.StartsWith( "Herd of brave men", Engine.Labels[ 0 ].text );
		// An alpha strictly inside 0.1–0.9 two seconds in shows the first text mid-fade. Each
		// following text is checked 5 s apart.
		Assert.InRange( Engine.Labels[ 0 ].color.a, 0.1f, 0.9f );
		Do( "wait 5" );
		Assert.StartsWith( "Fight off", Engine.Labels[ 0 ].text );
		Do( "wait 5" );
		Assert.StartsWith( "Unit eggs", Engine.Labels[ 0 ].text );
		// The board stays empty during the march and is filled only once the puzzle starts.
		Assert.Null( Board[ 0, 0 ] );
		Do( "wait 8" );
		Assert.Equal( Puzzle.NORMAL, Main.Mode );
		Assert.NotNull( Board[ 5, 5 ] );
	}

	[Theory]
	[InlineData( NORMAL )]
	[InlineData( HARD )]
	public void Board_DropsSixRowsAndThreeNextEggsWithoutYellow( string mode ){
		Start();
		ToPuzzle( mode );
		for( int y = 0; y < 6; y++ ){
			for( int x = 0; x < 6; x++ ){
				Vector2 pos = Board[ y, x ].Position;
				// Board is indexed [row, column], and a settled egg sits at the centre of its
				// cell: column x + 0.5, row y + 0.5.
				Assert.Equal( new Vector2( x + 0.5f, y + 0.5f ), pos );
				Assert.NotEqual( Puzzle.YELLOW, Board[ y, x ].Type );
			}
		}
		Assert.All( Get<Panel[]>( Main, "m_NextPanel" ), Assert.NotNull );
		Assert.Equal( 3, Engine.Shown().Count( sr => sr.name == "Next" ) );
		// Both modes begin with a seal count of 50 turns.
		Assert.Equal( 50, Get<int>( Main, "m_nSealTurn" ) );
	}

	[Fact]
	public void Merge_LevelsTheTouchedEggAndRefills(){
		Start();
		ToPuzzle();
		Checker();
		// After Checker lays out the board, the corner's right neighbour gets type 0 before the
		// corner is tapped. The tap must raise that corner egg to LV 2, switch its enemy to frame
		// 2, count one union and refill column 1 up to row 5.
		Board[ 0, 1 ].Type = 0;
		Panel touched = Board[ 0, 0 ];
		Printed();
		Do( Egg( 0, 0 ), "wait 3" );
		Assert.Equal( 2, touched.LV );
		Assert.Equal( "Puzzle/enemy_2", touched.Enemy.GetComponent<SpriteRenderer>().sprite.name );
		Assert.Contains( "audio: effect SE/A5_01027", Printed() );
		Assert.Equal( 1, Get<int>( Main, "m_nUnion" ) );
		Assert.NotNull( Board[ 5, 1 ] );
	}

	[Fact]
	public void Skills_ShuffleAndBombUseACount(){
		Start();
		ToPuzzle();
		Checker();
		Panel corner = Board[ 0, 0 ];
		// The single LV 11 egg is the one the shuffle must move into the corner at (0.5, 0.5).
		Board[ 3, 3 ].LV = 11;
		Panel high = Board[ 3, 3 ];
		// The skill buttons sit under the board at y −0.4: x 2 runs the shuffle and x 3 the bomb.
		// Each asks for a YES first.
		Do( "tap 2 -0.4", "wait 0.1" );
		Assert.Contains( "Do you want to run the shuffle?", Labels );
		Do( YES, "wait 1.5" );
		Assert.Equal( 0, Skills[ Puzzle.SHUFFLE ] );
		Assert.Same( high, Board[ 0, 0 ] );
		Assert.Equal( new Vector2( 0.5f, 0.5f ), high.Position );
		Assert.NotSame( corner, Board[ 0, 0 ] );
		Do( "tap 3 -0.4", YES, "wait 2.6" );
		// The bomb first marks five eggs with the cross sprite. Four seconds later they have
		// exploded and every cell is filled again.
		Assert.Equal( 5, Engine.Shown().Count( sr => sr.sprite.name == "Puzzle/peke_0" ) );
		Do( "wait 4" );
		Assert.Equal( 2, Skills[ Puzzle.BOMB ] );
		Assert.Contains( "audio: effect SE/explosion05", Printed() );
		Assert.All( Board.Cast<Panel>(), Assert.NotNull );
	}

	[Fact]
	public void Back_EscapeThenYesReturnsToTheTitle(){
		Start();
		ToPuzzle();
		// (0.5, 8.5) is the back button. Escape below opens the same question, because a key is
		// held for one frame only.
		Do( "tap 0.5 8.5", "wait 0.1" );
		Assert.Contains( "Back to Title?", Labels );
		Do( NO, "wait 0.1" );
		Assert.NotNull( Board[ 0, 0 ] );
		Do( "key Escape", "wait 0.1", YES, "wait 0.1" );
		Assert.True( Shows( "Puzzle/title_0" ) );
		Assert.Null( Board[ 0, 0 ] );
	}

	[Theory]
	[InlineData( SystemLanguage.English, "share: Give damage 1,800", "admob: interstitial shown", "The number of the starting Thunder has increased!" )]
	[InlineData( SystemLanguage.Japanese, "share: #魔王の卵 でダメージ1,800", "imobile: show full screen", "開始時の雷の数が増えた！" )]
	public void Battle_ScoresSavesRanksSharesAndReturns( SystemLanguage language, string share, string ad, string thunder ){
		Start( language );
		ToPuzzle();
		Printed();
		// LV 1 eggs lose in the first round: 18 devil AP, 100 damage each.
		Do( GO, "wait 0.1", YES, "wait 12" );
		Assert.True( Shows( "Puzzle/result_1" ) );
		Do( "wait 21" );
		// 1,800 is the 18 AP × 100 damage of the round described above.
		Assert.Equal( 1800, Main.m_RankTbl[ 0 ].m_nScore );
		Assert.Equal( ( 1, 1 ), ( Main.m_nPlayNum[ Puzzle.NORMAL ], Main.m_nHeroRank[ Puzzle.NORMAL ] ) );
		Assert.Equal( new[] { "1,800", "NORMAL", "0" }, Labels.Take( 3 ) );
		Assert.True( Shows( "Puzzle/ranking_3" ) );
		Assert.True( FileController.IsUserFile() );
		string printed = Printed();
		Assert.Contains( "audio: play Bgm/neorock25", printed );
		Assert.Contains( "audio: stop Bgm/neorock25", printed );
		// Three taps on the two share buttons count three SNS shares. The share text follows the
		// language.
		Do( "tap 2 0.6", "tap 4 0.6", "tap 2 0.6" );
		Assert.Equal( 3, Main.m_nAddItem[ (int)Puzzle.ADD.SNS ] );
		Assert.Contains( share, Printed() );
		// Going back shows that language's interstitial ad and then the title with the Thunder
		// message.
		Do( BATTLE_BACK, "wait 2.5" );
		Assert.Contains( ad, Printed() );
		Assert.True( Shows( language == SystemLanguage.English ? "Puzzle/title_0" : "Puzzle/title_1" ) );
		Assert.Contains( thunder, Labels );
	}

	[Fact]
	public void SavedProgress_ComesBackAtTheNextStart(){
		Start();
		// These steps turn music off, set the name to Hero and close the ranking. Icon 4 then
		// opens the quit dialog, which saves.
		Do( Icon( 0 ), Icon( 2 ), "tap 3 3.4", "type Hero", "tap 5.3 6.4" );
		Main.m_nHeroRank[ Puzzle.HARD ] = 4;
		Main.m_RankTbl[ 2 ].m_nScore = 777;
		Do( Icon( 4 ) );
		byte[] file = File.ReadAllBytes( Path.Combine( Data, "data", "user" ) );
		// The name must not appear in the saved bytes as plain UTF-8.
		Assert.DoesNotContain( "Hero", Encoding.UTF8.GetString( file ) );
		// Passing Data restarts the game on the same folder, so the saved file is read back.
		Start( SystemLanguage.English, Data );
		Assert.False( Main.BGM );
		Assert.Equal( "Hero", Main.Name );
		Assert.Equal( 4, Main.m_nHeroRank[ Puzzle.HARD ] );
		Assert.Equal( 777, Main.m_RankTbl[ 2 ].m_nScore );
		Assert.True( Shows( "Puzzle/peke_0" ) );
	}

	[Fact]
	public void TestSaveSlots_KeepNumberedEncryptedFiles(){
		Start();
		UserFile saved = new UserFile { m_strName = "slot" };
		FileController.SaveTest( 3, saved );
		Assert.True( FileController.IsTestFile( 3 ) );
		Assert.False( FileController.IsTestFile( 4 ) );
		// Slot 3 is stored as the file "test3", and its contents must not show the name as text.
		Assert.DoesNotContain( "slot", File.ReadAllText( Path.Combine( Data, "data", "test3" ) ) );
		Assert.Equal( "slot", FileController.LoadTest<UserFile>( 3 ).m_strName );
		FileController.DeleteTest( 3 );
		Assert.False( FileController.IsTestFile( 3 ) );
	}

	[Fact]
	public void TopicScene_ShowsStepByStepWaitsAndIsRemoved(){
		Start();
		Game game = GameObject.Find( "Game" ).GetComponent<Game>();
		Do( "topic sample.scene", "wait 0.1" );
		Assert.True( Shows( "Help/help_0" ) && Shows( "Puzzle/peke_0" ) );
		Assert.Equal( new[] { "Eggs drop onto the board.", "Tap an egg to merge its colour." }, Labels );
		// The topic's fills appear only after about 0.6 s; the labels appear at once.
		Assert.Empty( Engine.Fills );
		Do( "wait 0.6" );
		Assert.Equal( 4, Engine.Fills.Count );
		Do( "wait 1" );
		Assert.True( game.Topic );
		// Return ends the topic and removes its sprites and fills.
		Do( "key Return", "wait 0.1" );
		Assert.False( game.Topic );
		Assert.False( Shows( "Help/help_0" ) );
		Assert.Empty( Engine.Fills );
		// An empty Scene finishes within one 0.02 s frame.
		game.StartTopic( new Scene() );
		Do( "wait 0.02" );
		Assert.False( game.Topic );
	}

	[Fact]
	public void SoundPlayer_PlaysLoadsFadesAndStops(){
		Start();
		SoundPlayer sound = Singleton<SoundPlayer>.instance;
		Printed();
		Assert.True( sound.PlaySE( "se003" ) );
		Assert.False( sound.PlaySE( "nothing" ) );
		// The effect line checked next comes from PlaySE("se003"), which plays SE/explosion05.
		// LoadBGM alone leaves the stage source silent.
		sound.LoadBGM( "bgm000", 1 );
		Assert.Contains( "audio: effect SE/explosion05", Printed() );
		AudioSource stage = Get<AudioSource>( Get<BGMPlayer>( sound, "curBGMPlayer" ), "audioSource" );
		Assert.False( stage.isPlaying );
		sound.PlayBGM( "", 1 );
		Do( "wait 0.5" );
		// Halfway through the 1 s fade-in, the volume is near 0.5.
		Assert.InRange( stage.volume, 0.4f, 0.6f );
		sound.PauseBGM();
		sound.PlayBGM();
		// bgm000 is Bgm/lastboss01, and PlayBGM with no arguments resumes it after the pause.
		Assert.Contains( "audio: resume Bgm/lastboss01", Printed() );
		sound.ChangeVolume( 0.2f, 1 );
		Do( "wait 1" );
		Assert.Equal( 0.2f, stage.volume, 3 );
		sound.SetVolume( 0.8f );
		sound.PlayBGM( "bgm001", 2 );
		Do( "wait 1" );
		// One second into the 2 s change, 0.4 is half of the 0.8 set above.
		Assert.Equal( 0.4f, stage.volume, 1 );
		sound.ChangeVolume( 0.8f, 0.5f );
		Do( "wait 1.1" );
		Assert.Contains( "audio: stop Bgm/lastboss01", Printed() );
		Assert.False( stage.isPlaying );
		sound.StopBGM( 0 );
		// StopBGM(0) stops the current track, Bgm/neorock25 (bgm001), at once.
		Assert.Contains( "audio: stop Bgm/neorock25", Printed() );
	}
}
