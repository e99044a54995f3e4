// The start, in the Unity player's place: builds the Main and Battle scenes and the Panel prefab as the
// scripts look them up (engine scenes are not written as Unity files, so they are built here by the
// names the scripts use), then runs frames through the Unity stand-in, reading one command a line
// from standard input. See README.md for the options and commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	// 90 pixels a world unit: the 540 x 960 screen shows the 6 x 10.67 world that the scripts' numbers use.
	const float	PIXELS = 90f;

	public static Puzzle Puzzle { get; private set; }

	public static int Main( string[] args ){
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string dataPath = "data";
		SystemLanguage language = SystemLanguage.English;
		int seed = 0;
		for( int i = 0; i < args.Length; i += 2 ){
			string value = i + 1 < args.Length ? args[ i + 1 ] : null;
			if( args[ i ] == "--data" && value != null ) dataPath = value;
			else if( args[ i ] == "--lang" && Enum.TryParse( value, true, out language ) ){}
			else if( args[ i ] == "--seed" && int.TryParse( value, out seed ) ){}
			else{
				Console.Error.WriteLine( "usage: player [--data DIR] [--lang English|Japanese] [--seed N]" );
				return 2;
			}
		}
		Start( dataPath, language, seed );
		string line;
		while( !Engine.Quitting && ( line = Console.ReadLine() ) != null ){
			try{
				Command( line );
			}catch( Exception e ){
				Console.Out.WriteLine( "player: " + e.Message );
			}
			Console.Out.Flush();
		}
		return 0;
	}

	public static void Start( string dataPath, SystemLanguage language, int seed ){
		Engine.Reset( dataPath, language, seed );
		Engine.RegisterScene( "Battle", BuildBattle );
		Engine.RegisterPrefab( "Prefabs/Panel", BuildPanel() );
		BuildMain();
	}

	public static void Command( string line ){
		string[] words = line.Split( ' ', 2 );
		string arg = words.Length > 1 ? words[ 1 ] : "";
		switch( words[ 0 ] ){
		case "":
			break;
		case "wait":
			int frames = (int)Math.Round( float.Parse( arg ) / Engine.DELTA );
			for( int i = 0; i < frames && !Engine.Quitting; i++ ) Engine.Frame();
			break;
		case "tap":
			string[] xy = arg.Split( ' ' );
			Engine.Press( Camera.main.WorldToScreenPoint( new Vector3( float.Parse( xy[ 0 ] ), float.Parse( xy[ 1 ] ), 0 ) ) );
			Engine.Frame();
			break;
		case "key":
			Engine.Key( Enum.Parse<KeyCode>( arg ) );
			Engine.Frame();
			break;
		case "type":
			Engine.Type( arg );
			Engine.Frame();
			break;
		case "topic":
			Scene scene = new Scene();
			using( BinaryReader br = new BinaryReader( File.OpenRead( arg ) ) ){
				scene.Load( br );
			}
			GameObject.Find( "Game" ).GetComponent<Game>().StartTopic( scene );
			break;
		case "show":
			foreach( SpriteRenderer sr in Engine.Shown() ){
				Vector3 p = sr.transform.position;
				Console.Out.WriteLine( string.Format( "sprite {0} {1} {2:F2} {3:F2} a={4:F2}", sr.name, sr.sprite.name, p.x, p.y, sr.color.a ) );
			}
			foreach( var label in Engine.Labels ){
				Console.Out.WriteLine( string.Format( "label \"{0}\" a={1:F2}", label.text.Replace( "\n", "\\n" ), label.color.a ) );
			}
			foreach( var fill in Engine.Fills ){
				Console.Out.WriteLine( "fill " + fill.rect + " " + fill.color );
			}
			break;
		default:
			Console.Out.WriteLine( "player: unknown command " + words[ 0 ] );
			break;
		}
	}

	//====================================================
	// Main scene: Game, the camera, and Main with the children that Puzzle.Awake finds
	//====================================================
	static void BuildMain(){
		new GameObject( "Game" ).AddComponent<Game>();
		GameObject camera = new GameObject( "Main Camera" );
		camera.transform.position = new Vector3( 3, 3.5f, -10 );
		camera.AddComponent<Camera>().orthographicSize = Screen.height / PIXELS / 2;

		GameObject main = new GameObject( "Main" );
		Child( main, "Title", 3, 6.5f );
		Child( main, "Normal", 3, 3.8f );
		Child( main, "Normal_Msg", 3, 3.1f );
		Child( main, "Hard", 3, 2.3f );
		Child( main, "Hard_Msg", 3, 1.6f );
		// Back is hit from its top left, 0.9 wide and 0.6 high.
		Child( main, "Back", 0.1f, 8.75f );
		Child( main, "Frame", 3, 4.2f );
		Child( main, "Enemy", 1, 4.2f );
		Child( main, "Yes", 2.1f, 3.3f ).AddComponent<CircleCollider2D>().radius = 0.45f;
		Child( main, "No", 3.9f, 3.3f ).AddComponent<CircleCollider2D>().radius = 0.45f;
		Child( main, "Close", 4.9f, 3.55f );
		// The board is x 0 to 6, y 0 to 6: a floor under row 0, and the sides up to where the eggs drop in.
		GameObject wall = new GameObject( "Wall" );
		wall.transform.parent = main.transform;
		Box( wall, "1", 3, -0.5f, 6, 1 );
		Box( wall, "2", -0.5f, 3, 1, 6 );
		Box( wall, "3", 6.5f, 3, 1, 6 );
		Box( wall, "4", -0.5f, 9, 1, 6 );
		Box( wall, "5", 6.5f, 9, 1, 6 );
		new GameObject( "Panel" ).transform.parent = main.transform;
		Puzzle = main.AddComponent<Puzzle>();
	}

	//====================================================
	// Battle scene, loaded by Application.LoadLevelAdditive("Battle")
	//====================================================
	static void BuildBattle(){
		GameObject battle = new GameObject( "Battle" );
		Child( battle, "Bkgnd", 3, 3.5f );
		Child( battle, "Bkgnd2", 3, 3.5f );
		Child( battle, "Maou", 3, 4.5f );
		Child( battle, "Skip", 4.6f, -1.3f ).AddComponent<BoxCollider2D>().size = new Vector2( 1.6f, 0.8f );
		Child( battle, "Back", 3, -1.3f ).AddComponent<BoxCollider2D>().size = new Vector2( 2, 0.8f );
		Child( battle, "Go", 3, 5.5f );
		Child( battle, "Total", 0.6f, 7.9f );
		Child( battle, "OverKill", 3, 6.2f );
		Child( battle, "Result", 3, 4.5f );
		battle.AddComponent<Battle>();
	}

	// Prefabs/Panel: one egg.
	static GameObject BuildPanel(){
		GameObject panel = new GameObject( "Panel" );
		panel.AddComponent<SpriteRenderer>();
		panel.AddComponent<Rigidbody2D>().gravityScale = 2;
		panel.AddComponent<CircleCollider2D>();
		return panel;
	}

	// A child with a blank sprite of its own, named scene/NAME, at a world point.
	static GameObject Child( GameObject parent, string name, float x, float y ){
		GameObject go = new GameObject( name );
		go.transform.parent = parent.transform;
		go.transform.position = new Vector3( x, y, 0 );
		Sprite sprite = Sprite.Create( new Texture2D( 100, 100, TextureFormat.ARGB32, false ), new Rect( 0, 0, 100, 100 ), new Vector2( 0.5f, 0.5f ) );
		sprite.name = "scene/" + name;
		go.AddComponent<SpriteRenderer>().sprite = sprite;
		return go;
	}

	static void Box( GameObject parent, string name, float x, float y, float cx, float cy ){
		GameObject go = new GameObject( name );
		go.transform.parent = parent.transform;
		go.transform.position = new Vector3( x, y, 0 );
		go.AddComponent<BoxCollider2D>().size = new Vector2( cx, cy );
	}
}
