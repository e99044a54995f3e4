// 色とトピックの設定

public class COLOR
{
  public int r;                    //  r  赤 (0-255).

  public int g;                    //  g  緑 (0-255).

  public int b;                    //  b  青 (0-255).



  public COLOR(int r1, int g1, int b1)
  {
    r = r1;
    g = g1;
    b = b1;
  }

  /// <returns>色のコピー.</returns>

  public COLOR Clone()
  {
    return (COLOR)this.MemberwiseClone();
  }
}

// トピックの文字列
public struct TOPIC_TEXT
{
  public bool bValid;              // 有効
  public Point ptPos;              // 位置 (領域の左上から)
  public int nHeight;              // 文字の高さ
  public int nGap;                 // 行間
  public COLOR clrText;            // 文字色
  public string strFont;           // フォント名
  public string strText;           // 文字列
}

// トピックの画像
public struct TOPIC_PICTURE
{
  public bool bValid;              // 有効
  public Point ptPos;              // 位置 (領域の左上から)
  public string strName;           // 画像名
}
