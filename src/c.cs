/*
 * Positions, scales and tints sprites, and turns design coordinates into screen pixels and world
 * points. SetObject adds a SpriteRenderer when the object has none, but SetAlpha and SetColor
 * expect one to be there already. The setters change only x and y, or only alpha, and keep the
 * rest. The world conversions go through Camera.main, so they need a main camera in the scene.
 */
using UnityEngine;

/**
 *  共通の処理をまとめたクラスです。
 *  座標は 540 x 960 の設計上の画面（左上が原点、下向きが正）で受け取り、
 *  画面（Screen）と Camera.main が写すワールドに変換します。
 */
public class C
{
	public const int	DESIGN_CX = 540;
	public const int	DESIGN_CY = 960;

	/** 
	 *  条件が偽ならDebugに報告します。ゲームはそのまま続けます。
	 *  @param bCondition 条件
	 */
	public static void ASSERT(bool bCondition)
	{
		Debug.Assert(bCondition);
	}

	/** 
	 *  スプライトを設定して、ワールド座標に置きます。
	 *  SpriteRendererがなければ追加します。
	 *  @param go オブジェクト
	 *  @param sprite スプライト
	 *  @param x ワールド座標X
	 *  @param y ワールド座標Y
	 *  @param order 描画順
	 *  @param enable 表示するかどうか
	 */
	public static void SetObject(GameObject go, Sprite sprite, float x, float y, int order, bool enable)
	{
		SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
		if(renderer == null)
		{
			renderer = go.AddComponent<SpriteRenderer>();
		}
		renderer.sprite = sprite;
		renderer.sortingOrder = order;
		renderer.enabled = enable;
		SetPosition(go, x, y);
	}

	/** 
	 *  非表示のまま設定します。
	 *  @see #SetObject(GameObject, Sprite, float, float, int, bool)
	 */
	public static void SetObject(GameObject go, Sprite sprite, float x, float y, int order)
	{
		SetObject(go, sprite, x, y, order, false);
	}

	/** 
	 *  ワールド座標を設定します。Zはそのままです。
	 */
	public static void SetPosition(GameObject go, float x, float y)
	{
		Vector3 pos = go.transform.position;
		pos.x = x;
		pos.y = y;
		go.transform.position = pos;
	}

	/** 
	 *  親からの座標を設定します。Zはそのままです。
	 */
	public static void SetLocalPosition(GameObject go, float x, float y)
	{
		Vector3 pos = go.transform.localPosition;
		pos.x = x;
		pos.y = y;
		go.transform.localPosition = pos;
	}

	/** 
	 *  大きさを設定します。Zはそのままです。
	 */
	public static void SetScale(GameObject go, Vector2 scale)
	{
		Vector3 vtScale = go.transform.localScale;
		vtScale.x = scale.x;
		vtScale.y = scale.y;
		go.transform.localScale = vtScale;
	}

	/** 
	 *  SpriteRendererのα値を設定します。
	 */
	public static void SetAlpha(GameObject go, float a)
	{
		SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
		Color color = renderer.color;
		color.a = a;
		renderer.color = color;
	}

	/** 
	 *  SpriteRendererの色を設定します。
	 */
	public static void SetColor(GameObject go, Color color)
	{
		go.GetComponent<SpriteRenderer>().color = color;
	}

	/** 
	 *  設計上の座標を画面（GUI）の座標に変換します。
	 */
	public static Point DevicePoint(int x, int y)
	{
		// The integer math multiplies before dividing and truncates: on a 720 wide screen, x 100
		// gives 72000 / 540 = 133.
		return new Point(x * Screen.width / DESIGN_CX, y * Screen.height / DESIGN_CY);
	}

	/** 
	 *  設計上のフォントサイズを画面のサイズに変換します。
	 */
	public static int DeviceFontSize(int nSize)
	{
		// A size of 30 on a 1920 high screen gives 60.
		return nSize * Screen.height / DESIGN_CY;
	}

	/** 
	 *  設計上の座標をワールド座標に変換します。
	 *  画面の座標は下から上なので、Yを反転します。
	 */
	public static Vector2 ConvertWorldPos(float x, float y)
	{
		// Design (0, 0) becomes the screen's top left, (0, Screen.height), and design y 960
		// reaches screen y 0.
		Vector3 screenPos = new Vector3(x * Screen.width / DESIGN_CX, Screen.height - y * Screen.height / DESIGN_CY, 0);
		return Camera.main.ScreenToWorldPoint(screenPos);
	}

	/** 
	 *  設計上の大きさをワールドの大きさに変換します。
	 */
	public static Vector2 ConvertWorldSize(Size size)
	{
		Vector2 pos0 = ConvertWorldPos(0, 0);
		Vector2 pos1 = ConvertWorldPos(size.cx, size.cy);
		// Y is taken as pos0 minus pos1 because world y rises as design y falls, so a positive
		// design size stays positive. On Program's 540 by 960 screen at 90 pixels a unit, a size
		// of 90 by 90 gives 1 by 1.
		return new Vector2(pos1.x - pos0.x, pos0.y - pos1.y);
	}

	/** 
	 *  文字列を描画したときの大きさを取得します。
	 */
	public static Size GetTextExtent(GUIStyle style, string str)
	{
		Vector2 size = style.CalcSize(new GUIContent(str));
		// The size is truncated to whole pixels.
		return new Size((int)size.x, (int)size.y);
	}
}
