using System.IO;

// シーンデータの読み込み
// Each value is read in the plainest binary form: an int is 4 bytes little-endian, a bool 1 byte,
// a string BinaryWriter's length-prefixed UTF-8; points, rectangles and colours are their ints in
// field order.
public class Conv
{
  public static int ReadInt(BinaryReader br)
  {
    return br.ReadInt32();
  }

  public static bool ReadBool(BinaryReader br)
  {
    return br.ReadBoolean();
  }

  public static string ReadStr(BinaryReader br)
  {
    return br.ReadString();
  }

  // x, y
  public static Point ReadPoint(BinaryReader br)
  {
    int x = ReadInt(br);
    int y = ReadInt(br);
    return new Point(x, y);
  }

  // left, top, right, bottom
  public static RECT ReadRect(BinaryReader br)
  {
    int left = ReadInt(br);
    int top = ReadInt(br);
    int right = ReadInt(br);
    int bottom = ReadInt(br);
    return new RECT(left, top, right, bottom);
  }

  // r, g, b (0 to 255)
  public static COLOR ReadColor(BinaryReader br)
  {
    int r = ReadInt(br);
    int g = ReadInt(br);
    int b = ReadInt(br);
    return new COLOR(r, g, b);
  }
}
