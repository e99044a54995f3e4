// Stand-in for the Unity engine (not Unity's code): no physics engine. Colliders answer OverlapPoint,
// and an awake body with gravity falls straight down until it rests on the first enabled collider
// below it: that is how the eggs drop into their columns and settle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		internal virtual Vector2 HalfSize { get { return new Vector2(); } }

		internal Vector2 Center {
			get {
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				return new Vector2( p.x + offset.x * s.x, p.y + offset.y * s.y );
			}
		}

		internal virtual bool Holds( Vector2 point ){
			Vector2 c = Center, h = HalfSize;
			return Math.Abs( point.x - c.x ) <= h.x && Math.Abs( point.y - c.y ) <= h.y;
		}

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2( 1, 1 );

		internal override Vector2 HalfSize {
			get {
				Vector3 s = transform.lossyScale;
				return new Vector2( size.x * s.x / 2, size.y * s.y / 2 );
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2 HalfSize {
			get {
				float r = radius * transform.lossyScale.x;
				return new Vector2( r, r );
			}
		}

		internal override bool Holds( Vector2 point ){ return Vector2.Distance( point, Center ) <= HalfSize.x; }
	}

	public class Rigidbody2D : Component
	{
		internal bool m_bAwake = true;
		internal float m_fSpeed;

		public float gravityScale = 1;

		public void Sleep(){
			m_bAwake = false;
			m_fSpeed = 0;
		}

		public void WakeUp(){ m_bAwake = true; }
	}

	public static class Physics2D
	{
		const float GRAVITY = 9.81f;
		const float EPSILON = 0.01f;

		static List<T> All<T>() where T : Component {
			List<T> list = new List<T>();
			foreach( GameObject go in Engine.s_Objects ){
				if( !go.activeInHierarchy ) continue;
				foreach( Component c in go.m_Components ) if( c is T ) list.Add( (T)c );
			}
			return list;
		}

		public static Collider2D OverlapPoint( Vector2 point ){
			foreach( Collider2D c in All<Collider2D>() ){
				if( c.Live && c.Holds( point ) ) return c;
			}
			return null;
		}

		// Lower bodies move first, so that a body above lands on where they are now.
		internal static void Simulate( float dt ){
			List<Collider2D> colliders = All<Collider2D>().FindAll( c => c.Live );
			// Unlike Unity, bodies only fall straight down, with no velocity, mass, rotation,
			// bounce or sideways push. A body stops on the highest collider top below it, and a
			// body without a live collider of its own never lands.
			IEnumerable<Rigidbody2D> bodies = All<Rigidbody2D>().Where( b => b.m_bAwake && b.gravityScale != 0 )
				.OrderBy( b => b.transform.position.y );
			foreach( Rigidbody2D body in bodies ){
				body.m_fSpeed += GRAVITY * body.gravityScale * dt;
				float fall = body.m_fSpeed * dt;
				Collider2D own = body.gameObject.GetComponent<Collider2D>();
				if( own != null && own.Live ){
					Vector2 c = own.Center, h = own.HalfSize;
					float bottom = c.y - h.y;
					float floor = float.MinValue;
					foreach( Collider2D other in colliders ){
						if( other == own ) continue;
						Vector2 oc = other.Center, oh = other.HalfSize;
						if( Math.Abs( oc.x - c.x ) < oh.x + h.x - EPSILON && oc.y + oh.y <= bottom + EPSILON ) floor = Math.Max( floor, oc.y + oh.y );
					}
					if( bottom - fall <= floor ){
						fall = bottom - floor;
						body.m_fSpeed = 0;
					}
				}
				Vector3 p = body.transform.position;
				p.y -= fall;
				body.transform.position = p;
			}
		}
	}
}
