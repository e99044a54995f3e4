using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Run;

// The rules that the jobs rest on, related cases together.
public class RuleTests
{
	const int CYAN = Puzzle.CYAN, BOSS = Puzzle.BOSS;

	// Gives the cells the colour and level (cyan is not on the checker board), taps the first and
	// waits; returns the touched egg.
	static Panel Merge( int type, int lv, string wait, params (int x, int y)[] cells ){
		foreach( var cell in cells ){
			Board[ cell.y, cell.x ].Type = type;
			Board[ cell.y, cell.x ].LV = lv;
		}
		Panel touched = Board[ cells[ 0 ].y, cells[ 0 ].x ];
		Do( Egg( cells[ 0 ].x, cells[ 0 ].y ), wait );
		return touched;
	}

	[Fact]
	public void Merging_FollowsTheUnionRules(){
		Start();
		ToPuzzle();
		Checker();
		Assert.Equal( 2, Merge( CYAN, 1, "wait 4", ( 0, 0 ), ( 1, 0 ) ).LV );
		// The touched LV 2 first rises to the cluster's highest, LV 3, and gains half of the rest.
		Checker();
		Board[ 0, 1 ].Type = Board[ 1, 0 ].Type = CYAN;
		Board[ 0, 1 ].LV = 3;
		Panel touched = Merge( CYAN, 2, "wait 4", ( 0, 0 ) );
		Assert.Equal( 4, touched.LV );
		// Three LV 9 eggs would give 18: the level stops at 10, a boss.
		Checker();
		touched = Merge( CYAN, 9, "wait 4", ( 0, 0 ), ( 1, 0 ), ( 2, 0 ) );
		Assert.Equal( 10, touched.LV );
		Assert.Equal( BOSS, touched.Type );
		// From LV 10, one level an egg beyond the first, up to 30, and the boss of that level descends.
		Checker();
		Assert.Equal( 13, Merge( BOSS, 10, "wait 8", ( 0, 0 ), ( 1, 0 ), ( 2, 0 ), ( 3, 0 ) ).LV );
		Checker();
		int thunder = Skills[ Puzzle.THUNDER ];
		var rows = Enumerable.Range( 0, 24 ).Select( i => ( i % 6, i / 6 ) ).ToArray();
		Assert.Equal( 30, Merge( BOSS, 10, "wait 8", rows ).LV );
		Assert.Contains( "Yggdrasil has descended!", Labels );
		Assert.Equal( thunder + 3, Skills[ Puzzle.THUNDER ] );
		// A lone egg offers Thunder, and only while some is left.
		Do( "wait 6" );
		Checker();
		Do( Egg( 5, 5 ), "wait 0.1" );
		Assert.Contains( "Do you destroy the selected egg by using Thunder?", Labels );
		Do( NO, "wait 0.1" );
		Skills[ Puzzle.THUNDER ] = 0;
		Do( Egg( 5, 5 ), "wait 0.1" );
		Assert.Empty( Labels );
	}

	// Sets the merge count, merges a pair and returns the skill counts after the bonus.
	static int[] Bonus( int union ){
		Do( "wait 1.5" );
		Set( Main, "m_nUnion", union );
		Checker();
		Merge( CYAN, 1, "wait 3.5", ( 0, 0 ), ( 1, 0 ) );
		return (int[])Skills.Clone();
	}

	static int[] Plus( int[] skills, int skill ){
		int[] result = (int[])skills.Clone();
		result[ skill ]++;
		return result;
	}

	[Fact]
	public void TurnBonuses_ComeEveryFiveHundredTwoHundredAndHundredMerges(){
		Start();
		ToPuzzle();
		int[] skills = (int[])Skills.Clone();
		// Normal: merge 200 gives Thunder, merge 1000 the Shuffle alone, merge 50 nothing.
		Assert.Equal( Plus( skills, Puzzle.THUNDER ), skills = Bonus( 199 ) );
		Assert.Contains( "Bones turning number!", Labels );
		Assert.Equal( Plus( skills, Puzzle.SHUFFLE ), skills = Bonus( 999 ) );
		Assert.Equal( skills, Bonus( 49 ) );
		Do( "wait 3", "key Escape", YES );
		// Hard: merge 300 gives a Seal, merge 400 Thunder.
		ToPuzzle( HARD );
		skills = (int[])Skills.Clone();
		Assert.Equal( Plus( skills, Puzzle.SEAL ), skills = Bonus( 299 ) );
		Assert.Equal( Plus( skills, Puzzle.THUNDER ), Bonus( 399 ) );
	}

	static int StartingThunder( string mode ){
		ToPuzzle( mode );
		int thunder = Skills[ Puzzle.THUNDER ];
		Do( "key Escape", YES );
		return thunder;
	}

	[Fact]
	public void InitThunder_CountsTheHeroRankAndTheRewards(){
		Start();
		Assert.Equal( 1, StartingThunder( NORMAL ) );
		Main.m_nHeroRank[ Puzzle.NORMAL ] = 2;
		Assert.Equal( 2, StartingThunder( NORMAL ) );
		Main.m_nHeroRank[ Puzzle.NORMAL ] = 4;
		Main.m_nAddItem[ (int)Puzzle.ADD.REGIST_NUM ] = 5;
		Assert.Equal( 4, StartingThunder( NORMAL ) );
		Main.m_nHeroRank[ Puzzle.NORMAL ] = 5;
		Main.m_nAddItem[ (int)Puzzle.ADD.NORMAL_RANK5 ] = 1;
		Main.m_nAddItem[ (int)Puzzle.ADD.SNS ] = 3;
		Main.m_nAddItem[ (int)Puzzle.ADD.REGIST_NUM ] = 20;
		Assert.Equal( 7, StartingThunder( NORMAL ) );
		// The rank 5 reward holds for its own mode only.
		Assert.Equal( 4, StartingThunder( HARD ) );
	}

	// Every egg at one level, then Go: the battle runs to the ranking screen.
	static RankUnit Fight( string mode, int lv ){
		ToPuzzle( mode );
		Checker( lv );
		Do( GO, "wait 0.1", YES, "wait 34" );
		RankUnit latest = Main.m_RankTbl.OrderByDescending( unit => unit.m_DateTime ).First();
		Do( BATTLE_BACK, "wait 2" );
		return latest;
	}

	[Fact]
	public void Battle_CountsDamageBonusesWinsAndLosses(){
		Start();
		// LV 3 eggs and 9 heroes: nobody falls in three rounds.
		RankUnit draw = Fight( NORMAL, 3 );
		Assert.Equal( 8400, draw.m_nScore );
		Assert.Equal( new[] { 100, 100, 100 }, draw.m_nBonus );
		Assert.Equal( 1, Main.m_nHeroRank[ Puzzle.NORMAL ] );
		// LV 5 eggs win in the second round: 150%, the hero rank rises and Thunder is won.
		RankUnit win = Fight( NORMAL, 5 );
		Assert.Equal( 30600, win.m_nScore );
		Assert.Equal( new[] { 150, 100, 100 }, win.m_nBonus );
		Assert.Equal( 2, Main.m_nHeroRank[ Puzzle.NORMAL ] );
		Assert.Contains( "The number of the starting Thunder has increased!\n          (NORMAL)", Labels );
		Do( "wait 2.5" );
		// Hard at hero rank 3, LV 15 eggs: a first-round overkill, 2 x 360 AP x 100, then 200% x 200% x 300%.
		Main.m_nHeroRank[ Puzzle.HARD ] = 3;
		RankUnit hard = Fight( HARD, 15 );
		Assert.Equal( 864000, hard.m_nScore );
		Assert.Equal( new[] { 200, 200, 300 }, hard.m_nBonus );
		Assert.Equal( 4, Main.m_nHeroRank[ Puzzle.HARD ] );
	}

	// The rank number on a line of the battle's ranking table, read from its digit sprites; 0 for none.
	static int RankNumber( int line ){
		string digits = string.Concat( Engine.Shown()
			.Where( sr => sr.sprite.name.StartsWith( "Puzzle/num2_" ) && Math.Abs( sr.transform.position.y - ( 7.28f - 0.6f * line ) ) < 0.01f )
			.OrderBy( sr => sr.transform.position.x ).Select( sr => sr.sprite.name.Substring( 12 ) ) );
		return digits.Length == 0 ? 0 : int.Parse( digits );
	}

	static int MarkedLine { get { return (int)Math.Round( ( 7.08f - Find( "Puzzle/ranking_3" ).transform.position.y ) / 0.6f ); } }

	static int[] Scores( int count, int score ){ return Enumerable.Repeat( score, count ).ToArray(); }

	// A board of LV 1 eggs always scores 1,800; the table decides where it goes.
	static void RankedBattle( int[] scores ){
		for( int i = 0; i < 30; i++ ) Main.m_RankTbl[ i ] = new RankUnit { m_nScore = i < scores.Length ? scores[ i ] : 0 };
		ToPuzzle();
		Do( GO, "wait 0.1", YES, "wait 34" );
	}

	[Fact]
	public void AddScore_PlacesTheScoreAndTheWindowFollowsIt(){
		Start();
		RankedBattle( Scores( 0, 0 ) );
		Assert.Equal( 1800, Main.m_RankTbl[ 0 ].m_nScore );
		Assert.Equal( ( 1, 0, "1,800" ), ( RankNumber( 0 ), MarkedLine, Labels[ 0 ] ) );
		// Place 11 of 21: three lines above it.
		Do( BATTLE_BACK, "wait 2" );
		RankedBattle( Scores( 10, 5000 ).Concat( Scores( 10, 1000 ) ).ToArray() );
		Assert.Equal( 1800, Main.m_RankTbl[ 10 ].m_nScore );
		Assert.Equal( ( 8, 3, "1,800" ), ( RankNumber( 0 ), MarkedLine, Labels[ 6 ] ) );
		// Place 21 of 21: the window ends with the table.
		Do( BATTLE_BACK, "wait 2" );
		RankedBattle( Scores( 20, 5000 ) );
		Assert.Equal( ( 15, 6, "1,800" ), ( RankNumber( 0 ), MarkedLine, Labels[ 12 ] ) );
		// Out of a full table: the score shows under places 25 to 30, with no number.
		Do( BATTLE_BACK, "wait 2" );
		RankedBattle( Scores( 30, 5000 ) );
		Assert.All( Main.m_RankTbl, unit => Assert.Equal( 5000, unit.m_nScore ) );
		Assert.Equal( ( 25, 0, 6, "1,800" ), ( RankNumber( 0 ), RankNumber( 6 ), MarkedLine, Labels[ 12 ] ) );
	}

	[Fact]
	public void RankingAnswer_IsShownWithItsEnglishSuffix(){
		Start();
		var ranks = new[] { ( 1, "1st" ), ( 2, "2nd" ), ( 3, "3rd" ), ( 11, "11th" ), ( 12, "12th" ), ( 13, "13th" ), ( 21, "21st" ), ( 112, "112th" ) };
		foreach( var ( rank, text ) in ranks ){
			GameObject.Find( "Main" ).SendMessage( "GetRankingListCallback", "{\"rank\":\"" + rank + "\"}" );
			Do( "wait 0.02" );
			Assert.Contains( "Ranked " + text + "!", Labels );
		}
	}

	[Theory]
	[InlineData( SystemLanguage.English, 26 )]
	[InlineData( SystemLanguage.Japanese, 13 )]
	public void ChangeName_CutsLongNames( SystemLanguage language, int length ){
		Start( language );
		Do( Icon( 2 ), "tap 3 3.4", "type " + new string( 'あ', 30 ) );
		Assert.Equal( new string( 'あ', length ), Main.Name );
	}

	[Fact]
	public void Register_AsksForANameSkipsAnEmptyOneOrOfflineAndRewardsTheFifth(){
		Start();
		Main.m_RankTbl[ 0 ].m_nScore = 500;
		Main.m_nAddItem[ (int)Puzzle.ADD.REGIST_NUM ] = 4;
		Do( Icon( 2 ), "tap 3 1.4" );
		Assert.Contains( "keyboard: open", Printed() );
		Do( "type ", "wait 0.5" );
		Assert.DoesNotContain( "lobi:", Printed() );
		Do( "tap 3 1.4", "type Hero", "wait 0.2" );
		Assert.Contains( "Ranked 1st!", Labels );
		Assert.Equal( 5, Main.m_nAddItem[ (int)Puzzle.ADD.REGIST_NUM ] );
		Do( "wait 2.5" );
		Assert.Contains( "The number of the starting Thunder has increased!", Labels );
		// Offline, nothing is sent.
		Do( "wait 3" );
		Printed();
		Engine.Reachability = NetworkReachability.NotReachable;
		Do( "tap 3 1.4", "wait 0.5" );
		Assert.DoesNotContain( "lobi: ChangeNameCallback", Printed() );
	}

	[Fact]
	public void SealAndThunder_PickAColourOrDestroyALoneEgg(){
		Start();
		ToPuzzle( HARD );
		Skills[ Puzzle.SEAL ] = 1;
		Do( "tap 4.1 -0.4", "wait 0.1" );
		Assert.Contains( "Eggs with the selected color will not appear for 20 turns.", Labels );
		Do( "tap 4.9 3.55", "wait 0.1" );
		Assert.Equal( 1, Skills[ Puzzle.SEAL ] );
		Do( "tap 4.1 -0.4", "tap 0.8 3.55", "wait 0.1" );
		Assert.Contains( "Red eggs are sealed while 20 turns!", Labels );
		Assert.Equal( ( 0, 0, 20 ), ( Skills[ Puzzle.SEAL ], Get<int>( Main, "m_nSealColor" ), Get<int>( Main, "m_nSealTurn" ) ) );
		Assert.All( Get<Panel[]>( Main, "m_NextPanel" ), next => Assert.NotEqual( Puzzle.RED, next.Type ) );
		Do( "wait 3" );
		Checker();
		Panel lone = Board[ 0, 0 ];
		int thunder = Skills[ Puzzle.THUNDER ];
		Do( Egg( 0, 0 ), "wait 0.1", YES, "wait 3" );
		Assert.Equal( thunder - 1, Skills[ Puzzle.THUNDER ] );
		Assert.DoesNotContain( lone, Board.Cast<Panel>() );
		Assert.True( lone.GameObject == null );
	}

	[Fact]
	public void SceneLoad_ReadsATopicAFilterAndAKeyWait(){
		Scene scene = new Scene();
		using( BinaryReader br = new BinaryReader( File.OpenRead( "sample.scene" ) ) ){
			scene.Load( br );
		}
		Assert.Equal( new[] { Step.TOPIC, Step.FILTER, Step.KEY_WAIT }, scene.m_Step.Take( 3 ).Select( step => step.m_nType ) );
		Assert.Null( scene.m_Step[ 3 ] );
		Topic topic = scene.m_Step[ 0 ].m_Topic;
		Assert.Equal( ( "Help/help", 30, 600, 2, 1 ), ( topic.m_strImage, topic.m_rcArea.left, topic.m_rcArea.bottom, topic.TextNum, topic.PictureNum ) );
		TOPIC_TEXT text = topic.GetText( 1 );
		Assert.Equal( ( "Tap an egg to merge its colour.", 120, 22, 255 ), ( text.strText, text.ptPos.y, text.nHeight, text.clrText.b ) );
		Assert.Equal( ( "Puzzle/peke", 200 ), ( topic.GetPicture( 0 ).strName, topic.GetPicture( 0 ).ptPos.x ) );
		Filter filter = scene.m_Step[ 1 ].m_Filter;
		Assert.Equal( ( 50, true, 770, 540 ), ( filter.Per, filter.Bore, filter.BoreRect.bottom, filter.Area.right ) );
		Assert.Null( scene.m_Step[ 2 ].m_Topic ?? (object)scene.m_Step[ 2 ].m_Filter );
	}
}
