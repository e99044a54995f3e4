/*
 * Two small mutable 2D coordinate types, one with int fields and one with float fields, each
 * offering copy, value comparison and in-place offset.
 */
using UnityEngine;

//  座標クラス
public class Point {
	public int x, y;
	public Point( int x1, int y1 ){
		x = x1;
		y = y1;
	}
	public Point(){
		x = 0;
		y = 0;
	}
	public Point Clone(){
		// MemberwiseClone gives a separate object because both fields are value types, so
		// offsetting the copy leaves the original unchanged.
		return (Point)this.MemberwiseClone();
	}
	public bool Equals( Point point ){
		return ( this.x == point.x && this.y == point.y );
	}
	public void Offset( Point point ){
		this.x += point.x;
		this.y += point.y;
	}
	public void Offset( int x1, int y1 ){
		this.x += x1;
		this.y += y1;
	}
}

//  座標クラス
public class Point2 {
	public float x, y;
	public Point2( float x1, float y1 ){
		x = x1;
		y = y1;
	}
	public Point2(){
		x = 0.0f;
		y = 0.0f;
	}
	public Point2 Clone(){
		return (Point2)this.MemberwiseClone();
	}
	public bool Equals( Point2 point ){
		return ( this.x == point.x && this.y == point.y );
	}
	public void Offset( Point2 point ){
		this.x += point.x;
		this.y += point.y;
	}
	public void Offset( float x1, float y1 ){
		this.x += x1;
		this.y += y1;
	}
}
