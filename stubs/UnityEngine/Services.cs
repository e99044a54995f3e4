// Stand-in for the Unity engine (not Unity's code): time, input, screen, application, log, random,
// resources and the camera, as far as the scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static Vector3 s_Mouse;
		internal static bool s_bDown;
		internal static KeyCode? s_Key;

		public static Vector3 mousePosition { get { return s_Mouse; } }
		// A press lasts one frame: button 0 is down and held in that frame only.
		public static bool GetMouseButtonDown( int button ){ return button == 0 && s_bDown; }
		public static bool GetMouseButton( int button ){ return button == 0 && s_bDown; }
		public static bool GetKeyDown( KeyCode key ){ return s_Key == key; }
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Open;

		public string text;
		public bool done;

		public static TouchScreenKeyboard Open( string text, TouchScreenKeyboardType type ){
			s_Open = new TouchScreenKeyboard { text = text };
			Engine.Print( "keyboard", "open \"" + text + "\"" );
			return s_Open;
		}
	}

	// The design size that the scripts' numbers use.
	public static class Screen
	{
		public static int width { get { return 540; } }
		public static int height { get { return 960; } }
	}

	public static class Application
	{
		// A blank 1 x 1 PNG.
		static readonly byte[] BLANK_PNG = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=" );

		public static string persistentDataPath { get { return Engine.s_strDataPath; } }
		public static SystemLanguage systemLanguage { get { return Engine.s_Language; } }
		public static NetworkReachability internetReachability { get { return Engine.Reachability; } }

		// Runs the registered scene builder at the end of the frame.
		public static void LoadLevelAdditive( string name ){ Engine.s_Loads.Add( name ); }

		public static void CaptureScreenshot( string filename ){
			Directory.CreateDirectory( persistentDataPath );
			File.WriteAllBytes( Path.Combine( persistentDataPath, filename ), BLANK_PNG );
		}

		public static void Quit(){
			Engine.Print( "app", "quit" );
			Engine.Quitting = true;
		}
	}

	public static class Debug
	{
		public static void Log( object message ){ Engine.Print( "log", message ); }
		public static void Assert( bool condition ){
			if( !condition ) Engine.Print( "error", "Assertion failed" );
		}
	}

	public static class Random
	{
		internal static System.Random s_Random = new System.Random( 0 );

		// The upper bound is excluded.
		public static int Range( int min, int max ){ return min < max ? s_Random.Next( min, max ) : min; }
	}

	public static class LayerMask
	{
		// Unity's built-in layers, then the project's own.
		static readonly string[] LAYERS = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Icon" };

		public static int NameToLayer( string layerName ){ return Array.IndexOf( LAYERS, layerName ); }
	}

	// Blank placeholders: the sprites path_0 .. path_N-1 of each path in resources.txt, the audio clips
	// named there, and the prefabs that the player registered.
	public static class Resources
	{
		internal static Dictionary<string, Object[]> s_Cache = new Dictionary<string, Object[]>();
		static Dictionary<string, string> s_List;

		public static T Load<T>( string path ) where T : Object {
			Object[] all = Find( path );
			return all.Length > 0 ? all[ 0 ] as T : null;
		}

		public static Object Load( string path ){ return Load<Object>( path ); }

		public static T[] LoadAll<T>( string path ) where T : Object { return Find( path ).OfType<T>().ToArray(); }

		public static void UnloadUnusedAssets(){}

		static Object[] Find( string path ){
			GameObject prefab;
			if( Engine.s_Prefabs.TryGetValue( path, out prefab ) ) return new Object[] { prefab };
			Object[] all;
			if( s_Cache.TryGetValue( path, out all ) ) return all;
			if( s_List == null ){
				s_List = new Dictionary<string, string>();
				using( StreamReader reader = new StreamReader( typeof( Resources ).Assembly.GetManifestResourceStream( "resources.txt" ) ) ){
					string line;
					while( ( line = reader.ReadLine() ) != null ){
						string[] words = line.Split( ' ' );
						if( words.Length == 2 ) s_List[ words[ 0 ] ] = words[ 1 ];
					}
				}
			}
			string entry;
			if( !s_List.TryGetValue( path, out entry ) ){
				all = new Object[ 0 ];
			}else if( entry == "audio" ){
				all = new Object[] { new AudioClip { name = path } };
			}else{
				all = new Object[ int.Parse( entry ) ];
				for( int i = 0; i < all.Length; i++ ) all[ i ] = new Sprite( path + "_" + i, new Vector3( 1, 1, 0 ) );
			}
			s_Cache[ path ] = all;
			return all;
		}
	}

	// Orthographic only: it shows orthographicSize world units above and below its position.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main {
			get {
				foreach( GameObject go in Engine.s_Objects ){
					Camera cam = go.GetComponent<Camera>();
					if( cam != null && cam.enabled && go.activeInHierarchy ) return cam;
				}
				return null;
			}
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint( Vector3 position ){
			Vector3 c = transform.position;
			return new Vector3( c.x - HalfWidth + position.x * 2 * HalfWidth / Screen.width,
				c.y - orthographicSize + position.y * 2 * orthographicSize / Screen.height, c.z + position.z );
		}

		public Vector3 WorldToScreenPoint( Vector3 position ){
			Vector3 c = transform.position;
			return new Vector3( ( position.x - c.x + HalfWidth ) * Screen.width / ( 2 * HalfWidth ),
				( position.y - c.y + orthographicSize ) * Screen.height / ( 2 * orthographicSize ), position.z - c.z );
		}
	}
}
