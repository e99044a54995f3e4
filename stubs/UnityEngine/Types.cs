// Stand-in for the Unity engine (not Unity's code): the value types and enums the scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y ){ this.x = x; this.y = y; }

		public static float Distance( Vector2 a, Vector2 b ){
			return (float)Math.Sqrt( ( a.x - b.x ) * ( a.x - b.x ) + ( a.y - b.y ) * ( a.y - b.y ) );
		}

		public static implicit operator Vector2( Vector3 v ){ return new Vector2( v.x, v.y ); }
		public static implicit operator Vector3( Vector2 v ){ return new Vector3( v.x, v.y, 0 ); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z ){ this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +( Vector3 a, Vector3 b ){ return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ){ return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
	}

	public struct Quaternion
	{
		/// <summary>
		/// Unity's identity has w set to 1; this one is the zero struct.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ){ this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color( float r, float g, float b ) : this( r, g, b, 1f ){}

		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0, 1 ); } }

		public static Color Lerp( Color from, Color to, float t ){
			t = Math.Clamp( t, 0f, 1f );
			return new Color( from.r + ( to.r - from.r ) * t, from.g + ( to.g - from.g ) * t,
				from.b + ( to.b - from.b ) * t, from.a + ( to.a - from.a ) * t );
		}

		/// <summary>
		/// Prints four two-decimal numbers, not Unity's RGBA(...) text.
		/// </summary>
		public override string ToString(){ return string.Format( "{0:F2} {1:F2} {2:F2} {3:F2}", r, g, b, a ); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect( float x, float y, float width, float height ){ this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString(){ return string.Format( "{0:F0},{1:F0},{2:F0},{3:F0}", x, y, width, height ); }
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	/// <summary>
	/// Only two keys, numbered from 0, unlike Unity's KeyCode values.
	/// </summary>
	public enum KeyCode { Return, Escape }
	public enum SystemLanguage { English, Japanese }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TextureFormat { ARGB32 }
	public enum TouchScreenKeyboardType { Default }
}
