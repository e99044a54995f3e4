using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

// Runs the game in this process as the player does: its scene builder, frames and commands. The
// engine is one per process, so the tests run one at a time.
static class Run
{
	const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	public static StringWriter Out;
	public static string Data;

	// World points that the player taps.
	public const string NORMAL = "tap 3 3.8", HARD = "tap 3 2.3", YES = "tap 2.1 3.3", NO = "tap 3.9 3.3";
	public const string SKIP = "tap 4.6 -1.3", GO = "tap 0.7 -0.5", BATTLE_BACK = "tap 3 -1.3";
	public static string Icon( int i ){ return i < 4 ? "tap " + ( 0.6 + 1.1 * i ) + " 8.3" : "tap 5.4 8.3"; }
	public static string Egg( int x, int y ){ return "tap " + ( x + 0.5 ) + " " + ( y + 0.5 ); }

	public static void Start( SystemLanguage language = SystemLanguage.English, string data = null ){
		// The sound player is the game's own singleton: a new run starts without one.
		typeof( Singleton<SoundPlayer> ).GetField( "obj", ANY ).SetValue( null, null );
		Data = data ?? Path.Combine( Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString() );
		Out = new StringWriter();
		Console.SetOut( Out );
		Program.Start( Data, language, 1 );
		Do( "wait 0.2" );
	}

	public static void Do( params string[] commands ){
		foreach( string command in commands ) Program.Command( command );
	}

	// Normal or Hard, then Skip, until the board has settled.
	public static void ToPuzzle( string mode = NORMAL ){ Do( mode, "wait 1.5", SKIP, "wait 4" ); }

	public static Puzzle Main { get { return Program.Puzzle; } }
	public static Panel[,] Board { get { return Get<Panel[,]>( Main, "m_Board" ); } }
	public static int[] Skills { get { return Get<int[]>( Main, "m_nSkillNum" ); } }

	public static T Get<T>( object o, string field ){ return (T)o.GetType().GetField( field, ANY ).GetValue( o ); }
	public static void Set( object o, string field, object value ){ o.GetType().GetField( field, ANY ).SetValue( o, value ); }

	// What was printed since the last call.
	public static string Printed(){
		string text = Out.ToString();
		Out.GetStringBuilder().Clear();
		return text;
	}

	public static string[] Labels { get { return Engine.Labels.Select( l => l.text ).ToArray(); } }
	public static bool Shows( string sprite ){ return Engine.Shown().Any( sr => sr.sprite.name == sprite ); }
	public static SpriteRenderer Find( string sprite ){ return Engine.Shown().FirstOrDefault( sr => sr.sprite.name == sprite ); }

	// No two neighbours share a colour, every egg at the level given: no cluster until a test makes one.
	public static void Checker( int lv = 1 ){
		for( int y = 0; y < 6; y++ ){
			for( int x = 0; x < 6; x++ ){
				Board[ y, x ].Type = ( x + y ) % 2;
				Board[ y, x ].LV = lv;
			}
		}
	}
}
