// Stand-in for the Unity engine (not Unity's code): the host's side that Unity's player does and that
// has no Unity API, used by player/ and tests/: settings, scenes, prefabs, the frame loop, input and
// what was drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Simulated time: each frame moves Time.time on by this step, so a run comes out the same every time.
		public const float DELTA = 0.02f;
		internal const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Routines = new List<Coroutine>();
		internal static List<GameObject> s_Destroy = new List<GameObject>();
		internal static List<string> s_Loads = new List<string>();
		internal static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		internal static string s_strDataPath = "data";
		internal static SystemLanguage s_Language = SystemLanguage.English;
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		public static List<(Rect rect, string text, Color color)> Labels = new List<(Rect, string, Color)>();
		public static List<(Rect rect, Color color)> Fills = new List<(Rect, Color)>();
		public static bool Quitting { get; internal set; }
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Starts a new run: every object of the last one is destroyed.
		public static void Reset( string dataPath, SystemLanguage language, int seed ){
			foreach( GameObject go in s_Objects.ToArray() ) Destroy( go );
			s_Behaviours.Clear();
			s_Routines.Clear();
			s_Destroy.Clear();
			s_Loads.Clear();
			s_Scenes.Clear();
			s_Prefabs.Clear();
			Resources.s_Cache.Clear();
			Labels.Clear();
			Fills.Clear();
			s_strDataPath = dataPath;
			s_Language = language;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Random.s_Random = new System.Random( seed );
			Time.time = 0;
			Time.frameCount = 0;
			TouchScreenKeyboard.s_Open = null;
			Quitting = false;
		}

		public static void RegisterScene( string name, Action build ){ s_Scenes[ name ] = build; }

		// A prefab is an asset: out of the scene, found only by Resources.Load.
		public static void RegisterPrefab( string path, GameObject prefab ){
			Remove( prefab );
			s_Prefabs[ path ] = prefab;
		}

		static void Remove( GameObject go ){
			s_Objects.Remove( go );
			foreach( Transform child in go.transform.m_Children ) Remove( child.gameObject );
		}

		static void Destroy( GameObject go ){
			go.m_bDestroyed = true;
			foreach( Component c in go.m_Components ) c.m_bDestroyed = true;
			s_Objects.Remove( go );
			foreach( Transform child in go.transform.m_Children ) Destroy( child.gameObject );
		}

		// Input for the next frame only: a press of button 0 at a screen point, or a key.
		public static void Press( Vector3 screenPoint ){
			Input.s_Mouse = screenPoint;
			Input.s_bDown = true;
		}

		public static void Key( KeyCode key ){ Input.s_Key = key; }

		// Finishes the open keyboard with the text.
		public static void Type( string text ){
			if( TouchScreenKeyboard.s_Open == null ) return;
			TouchScreenKeyboard.s_Open.text = text;
			TouchScreenKeyboard.s_Open.done = true;
			TouchScreenKeyboard.s_Open = null;
		}

		// The sprites on screen now, back to front.
		public static List<SpriteRenderer> Shown(){
			List<SpriteRenderer> list = new List<SpriteRenderer>();
			foreach( GameObject go in s_Objects ){
				SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
				if( sr != null && sr.enabled && sr.sprite != null && go.activeInHierarchy ) list.Add( sr );
			}
			// Stable: equal orders stay in creation order.
			return list.OrderBy( sr => sr.sortingOrder ).ToList();
		}

		// One frame: Start, physics, Update, coroutines, OnGUI, end-of-frame coroutines, then
		// destruction and additive scene loads, as Unity orders them.
		public static void Frame(){
			Time.frameCount++;
			Time.time = (float)( Time.frameCount * (double)DELTA );
			foreach( MonoBehaviour mb in Live() ){
				if( !mb.m_bStarted && IsLive( mb ) ){
					mb.m_bStarted = true;
					Call( mb, "Start" );
				}
			}
			Physics2D.Simulate( DELTA );
			foreach( MonoBehaviour mb in Live() ){
				if( mb.m_bStarted && IsLive( mb ) ) Call( mb, "Update" );
			}
			RunRoutines( false );
			Labels.Clear();
			Fills.Clear();
			foreach( MonoBehaviour mb in Live() ){
				if( IsLive( mb ) ) Call( mb, "OnGUI" );
			}
			RunRoutines( true );
			// The scripts destroy game objects only.
			foreach( GameObject go in s_Destroy.ToArray() ){
				if( go.transform.parent != null ) go.transform.parent.m_Children.Remove( go.transform );
				Destroy( go );
			}
			s_Destroy.Clear();
			s_Behaviours.RemoveAll( mb => mb.m_bDestroyed );
			foreach( string scene in s_Loads.ToArray() ) s_Scenes[ scene ]();
			s_Loads.Clear();
			Input.s_bDown = false;
			Input.s_Key = null;
		}

		static bool IsLive( MonoBehaviour mb ){ return mb.enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Live(){ return s_Behaviours.FindAll( IsLive ); }

		// Runs a message such as Update; an exception is printed and the frame goes on, as in Unity.
		internal static void Call( MonoBehaviour mb, string method ){
			string key = mb.GetType().FullName + "." + method;
			MethodInfo m;
			if( !s_Methods.TryGetValue( key, out m ) ){
				m = mb.GetType().GetMethod( method, ANY, null, System.Type.EmptyTypes, null );
				s_Methods[ key ] = m;
			}
			if( m != null ) Invoke( mb, m, null );
		}

		internal static object Invoke( object target, MethodInfo m, object[] args ){
			try{
				return m.Invoke( target, args );
			}catch( TargetInvocationException e ){
				Print( "error", e.InnerException );
				return null;
			}
		}

		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator body ){
			Coroutine routine = new Coroutine { m_Owner = owner, m_Body = body };
			if( Resume( routine ) ) s_Routines.Add( routine );
			return routine;
		}

		static bool Resume( Coroutine routine ){
			try{
				if( !routine.m_Body.MoveNext() ) return false;
			}catch( Exception e ){
				Print( "error", e );
				return false;
			}
			WaitForSeconds wait = routine.m_Body.Current as WaitForSeconds;
			routine.m_fUntil = wait == null ? 0 : Time.time + wait.m_fSeconds;
			routine.m_bEndOfFrame = routine.m_Body.Current is WaitForEndOfFrame;
			return true;
		}

		// A routine stops when its object is inactive or gone.
		static void RunRoutines( bool endOfFrame ){
			foreach( Coroutine routine in s_Routines.ToArray() ){
				if( !routine.m_Owner.gameObject.activeInHierarchy ){
					s_Routines.Remove( routine );
					continue;
				}
				if( routine.m_bEndOfFrame != endOfFrame || Time.time < routine.m_fUntil ) continue;
				if( !Resume( routine ) ) s_Routines.Remove( routine );
			}
		}

		internal static void Print( string tag, object message ){
			Console.Out.WriteLine( tag + ": " + message );
		}
	}
}
