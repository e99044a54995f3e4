// Stand-in for the Unity engine (not Unity's code): objects, components and behaviours as plain
// state for the game's scripts. Engine.cs runs the frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_bDestroyed;

		public virtual string name { get; set; }

		// A destroyed object compares equal to null and converts to false, as in Unity.
		static bool IsNull( Object o ){ return (object)o == null || o.m_bDestroyed; }
		public static implicit operator bool( Object o ){ return !IsNull( o ); }
		public static bool operator ==( Object a, Object b ){
			if( IsNull( a ) || IsNull( b ) ) return IsNull( a ) && IsNull( b );
			return ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ){ return !( a == b ); }

		// A game object goes at the end of the frame; any other object, such as a texture, at once.
		public static void Destroy( Object obj ){
			if( obj is GameObject ) Engine.s_Destroy.Add( (GameObject)obj );
			else if( obj != null ) obj.m_bDestroyed = true;
		}

		/// <summary>
		/// The rotation argument is ignored in this stub, and the copy keeps the original's
		/// rotation-free transform, unlike Unity, which applies the given rotation to the new
		/// object.
		/// </summary>
		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ){
			GameObject go = ( (GameObject)original ).Copy( null );
			go.transform.position = position;
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		bool m_bActive = true;
		Transform m_Transform;

		public int layer;

		public GameObject( string name ){
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			Engine.s_Objects.Add( this );
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_bActive; } }
		public bool activeInHierarchy {
			get { return m_bActive && !m_bDestroyed && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		/// <summary>
		/// This stub only sets the flag and calls no OnEnable or OnDisable, unlike Unity, which
		/// sends those messages when the active state changes.
		/// </summary>
		public void SetActive( bool value ){ m_bActive = value; }

		/// <summary>
		/// A name is matched whole in this stub, so a path such as "Main/Back" finds nothing,
		/// unlike Unity, which also searches by hierarchy path.
		/// </summary>
		public static GameObject Find( string name ){
			foreach( GameObject go in Engine.s_Objects ){
				if( go.name == name && go.activeInHierarchy ) return go;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			foreach( Component c in m_Components ){
				if( c is T ) return (T)c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach( c );
			return c;
		}

		void Attach( Component c ){
			c.m_GameObject = this;
			m_Components.Add( c );
			MonoBehaviour mb = c as MonoBehaviour;
			if( mb != null ){
				Engine.s_Behaviours.Add( mb );
				Engine.Call( mb, "Awake" );
			}
		}

		// Calls the method of that name, private or not, with the value on each behaviour that has one.
		public void SendMessage( string methodName, object value ){
			// A method missing on every component passes silently in this stub, unlike Unity,
			// whose default options log an error when no receiver is found.
			foreach( Component c in m_Components.ToArray() ){
				System.Reflection.MethodInfo m = c.GetType().GetMethod( methodName, Engine.ANY );
				if( m != null ) Engine.Invoke( c, m, new object[] { value } );
			}
		}

		// Instantiate's copy: components field by field, children with it; the root is named "X(Clone)".
		internal GameObject Copy( Transform parent ){
			GameObject go = new GameObject( parent == null ? name + "(Clone)" : name );
			go.m_bActive = m_bActive;
			go.layer = layer;
			go.transform.parent = parent;
			go.transform.localPosition = transform.localPosition;
			go.transform.localScale = transform.localScale;
			foreach( Component c in m_Components ){
				go.Attach( c.Clone() );
			}
			for( int i = 0; i < transform.childCount; i++ ){
				transform.GetChild( i ).gameObject.Copy( go.transform );
			}
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		internal Component Clone(){ return (Component)MemberwiseClone(); }
	}

	public class Transform : Component
	{
		Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3( 1, 1, 1 );

		// A child's world position follows its parent (the scripts neither rotate nor scale parents).
		public Vector3 position {
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		// Setting the parent keeps the world position, as Unity does.
		public Transform parent {
			get { return m_Parent; }
			set {
				Vector3 pos = position;
				if( m_Parent != null ) m_Parent.m_Children.Remove( this );
				m_Parent = value;
				if( value != null ) value.m_Children.Add( this );
				position = pos;
			}
		}

		internal Vector3 lossyScale {
			get {
				Vector3 s = m_Parent == null ? new Vector3( 1, 1, 1 ) : m_Parent.lossyScale;
				return new Vector3( s.x * localScale.x, s.y * localScale.y, s.z * localScale.z );
			}
		}

		public Transform FindChild( string name ){
			foreach( Transform t in m_Children ){
				if( t.gameObject.name == name ) return t;
			}
			return null;
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild( int index ){ return m_Children[ index ]; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bStarted;

		public static void print( object message ){ Debug.Log( message ); }

		public Coroutine StartCoroutine( IEnumerator routine ){ return Engine.StartCoroutine( this, routine ); }

		public Coroutine StartCoroutine( string methodName ){
			return StartCoroutine( (IEnumerator)GetType().GetMethod( methodName, Engine.ANY ).Invoke( this, null ) );
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Body;
		internal float m_fUntil;
		internal bool m_bEndOfFrame;
	}

	public class WaitForSeconds
	{
		internal float m_fSeconds;
		public WaitForSeconds( float seconds ){ m_fSeconds = seconds; }
	}

	public class WaitForEndOfFrame
	{
	}
}
