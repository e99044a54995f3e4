/*
 * Defines integer geometry types, the scene, step and topic records loaded from binary data, a
 * sound manager, a text placement helper and a lazy singleton. Scene.Load reads its header and
 * then each Step, and a Step reads a Topic or Filter only when its type asks for one, so every
 * read must follow the stored layout exactly. SoundPlayer maps short names to resource paths,
 * loads effect clips once and plays them through a single AudioSource. Music is held in a current
 * and a fading-out BGMPlayer, and every music control call reaches both. TextGUI scales positions
 * and font sizes through C and sizes its rectangle from the measured text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Integer rectangle stored as four edges, not as origin plus size. Width and height are right
/// minus left and bottom minus top, so they go negative while the edges are swapped, until
/// NormalizeRect is called.
/// </summary>
public class RECT
{
  public int left;           //  x1  矩形左上角的 X 坐标.

  public int top;          //  y1  矩形左上角的 Y 坐标.

  public int right;          //  x2  矩形右下角的 X 坐标.

  public int bottom;         //  y2  矩形右下角的 Y 坐标.



  public RECT(int x1, int y1, int x2, int y2)
  {
    left = x1;
    top = y1;
    right = x2;
    bottom = y2;
  }

  public RECT()
  {
    left = 0;
    top = 0;
    right = 0;
    bottom = 0;
  }


  /// <returns>返回矩形的一个拷贝.</returns>

  public RECT Clone()
  {
    // All four fields are ints, so the memberwise copy is independent and later offsets on one
    // never move the other.
    return (RECT)this.MemberwiseClone();
  }


  /// <returns>返回矩形的宽.</returns>

  public int Width()
  {
    // Not clamped: with left 10 and right 4 the result is -6.
    return (right - left);
  }


  /// <returns>返回矩形的高.</returns>

  public int Height()
  {
    return (bottom - top);
  }


  /**
   *	将矩形设置为空矩形,即将矩形的左、上、右、下边界均赋值为零
   */

  public void SetRECTEmpty()
  {
    left = 0;
    top = 0;
    right = 0;
    bottom = 0;
  }


  /**
   *	判断本矩形的区域内是否包含了参数中的点
   *	@pram point  需要判断的点
   * @return 如果本矩形的区域内包含了参数中的点,则返回值为真(true),否则为假(false)
   */

  public bool PtInRect(Point point)
  {
    // The test is half-open, with left and top inclusive and right and bottom exclusive. For
    // RECT(0,0,10,10) the point (0,0) is inside but (10,5) is not, and an empty or inverted
    // rectangle contains no point.
    if (point.x >= left && point.x < right && point.y >= top && point.y < bottom) return true;
    return false;
  }


  /**
   *	判断本矩形的区域内是否包含了参数中的点(x,y)
   *	@pram x  需要判断的点的坐标X
   *	@pram y  需要判断的点的坐标Y
   * @return 如果本矩形的区域内包含了参数中的点(x,y),则返回值为真(true),否则为假(false)
   */

  public bool PtInRect(int x, int y)
  {

    // Same half-open rule as the Point overload, so two rectangles sharing an edge never both
    // contain a point on it.
    if (x >= left && x < right && y >= top && y < bottom) return true;

    return false;
  }


  /**
   *	本矩形的位置偏移  偏移的增量由参数中的点给出
   *	@pram point 偏移位置
   */

  public void OffsetRect(Point point)
  {
    // Both edges on an axis move by the same amount, so Width and Height stay unchanged.
    left += point.x;
    right += point.x;

    top += point.y;
    bottom += point.y;
  }


  /**
   *	本矩形的位置偏移 
   *	@pram x  X轴偏移量
   *	@pram y  Y轴偏移量
   */

  public void OffsetRect(int x, int y)
  {
    left += x;
    right += x;

    top += y;
    bottom += y;
  }


  /**
   *	本矩阵的边缘外移
   *	@pram x  边缘在X轴方向上的偏移量,一个为左边在移,一个为右边外移
   *	@pram y  边缘在Y轴方向上的偏移量,一个为上边在移,一个为下边外移
   */

  public void InflateRect(int x, int y)
  {
    // Grows by the amount on each side, so the width grows by twice x. RECT(10,10,20,20) inflated
    // by (2,3) becomes (8,7,22,23), width 14 and height 16. Negative arguments shrink it instead.
    left -= x;
    right += x;

    top -= y;
    bottom += y;
  }


  /**
   *	本矩阵的边缘外移
   *	@pram size 边缘沿X、Y轴方向上的偏移量
   */

  public void InflateRect(Size size)
  {
    // Same as the two-int overload, with cx and cy as the per-side amounts.
    left -= size.cx;
    right += size.cx;

    top -= size.cy;
    bottom += size.cy;
  }


  /**
   *	本矩阵的边缘外移
   *	@pram x  左边缘在X轴方向上的偏移量
   *	@pram y 上边缘在Y轴方向上的偏移量
   *	@pram x2 右边缘在X轴方向上的偏移量
   *	@pram y2 下边缘在Y轴方向上的偏移量
   */

  public void InflateRect(int x, int y, int x2, int y2)
  {
    // Each edge moves outward by its own amount, so the result need not stay centred: x and y move
    // left and top, x2 and y2 move right and bottom.
    left -= x;
    right += x2;

    top -= y;
    bottom += y2;
  }


  /**
* 本矩阵的边缘内移
* @pram x  边缘在X轴方向上的偏移量,一个为左边内移,一个为右边内移
* @pram y  边缘在Y轴方向上的偏移量,一个为上边内移,一个为下边内移
*/

  public void DeflateRect(int x, int y)
  {
    // Shrinks by the amount on each side with no clamping. Deflating RECT(0,0,10,10) by (6,0)
    // gives left 6 and right 4, so the width is -2.
    left += x;
    right -= x;

    top += y;
    bottom -= y;
  }


  /**
*	本矩阵的边缘内移
*	@pram size 边缘沿X、Y轴方向上的偏移量
*/

  public void DeflateRect(Size size)
  {
    left += size.cx;
    right -= size.cx;

    top += size.cy;
    bottom -= size.cy;
  }


  /**
*	本矩阵的边缘内移
*	@pram x  左边缘在X轴方向上的偏移量
*	@pram y 上边缘在Y轴方向上的偏移量
*	@pram x2 右边缘在X轴方向上的偏移量
*	@pram y2 下边缘在Y轴方向上的偏移量
*/

  public void DeflateRect(int x, int y, int x2, int y2)
  {
    // Per-edge inward moves, the mirror of the four-argument InflateRect.
    left += x;
    right -= x2;

    top += y;
    bottom -= y2;
  }


  /**
	 *	测定本矩形是否为空矩形
	 *	@return 如果本矩形的宽度为零,长度亦为零,则该矩形为空矩形 返回值为真(true),否则返回值为假(false)
	 */

  public bool IsRECTEmpty()
  {

    // Both sizes must be exactly zero, so a rectangle of width 0 and height 5, or an inverted one,
    // is not reported empty.
    if (Width() == 0 && Height() == 0)
      return true;

    return false;
  }


  /**
	* 合并一个新矩形使其包含参数中的两个矩形 
	* @pram rc1 第一个矩形
	* @pram rc2 第二个矩形
	*/

  public void UnionRect(RECT rc1, RECT rc2)
  {

    // Takes the smaller left and top and the larger right and bottom. Empty inputs are not
    // skipped, so the union of (0,0,0,0) and (5,5,8,8) is (0,0,8,8). Each field reads only the
    // matching fields of rc1 and rc2 before writing, so this rectangle may itself be passed as an
    // argument.
    if (rc1.left < rc2.left) left = rc1.left;
    else left = rc2.left;

    if (rc1.top < rc2.top) top = rc1.top;
    else top = rc2.top;

    if (rc1.right > rc2.right) right = rc1.right;
    else right = rc2.right;

    if (rc1.bottom > rc2.bottom) bottom = rc1.bottom;
    else bottom = rc2.bottom;
  }


  /**
	*	合并一个新矩形让其边界是参数中的两个矩形的公共边界, 
	*  如果这两个矩形的公共边界不存在,则本矩形被认为是空矩形.
	*	@pram rc1 第一个矩形
	*	@pram rc2 第二个矩形
	*	@return 如果这两个矩形有公共边界,则返回值为真(true),否则返回值为假(false)
	*/

  public bool IntersectRect(RECT rc1, RECT rc2)
  {

    // Takes the larger left and top and the smaller right and bottom: (0,0,10,10) with (5,5,20,20)
    // gives (5,5,10,10) and true.
    if (rc1.left > rc2.left) left = rc1.left;
    else left = rc2.left;

    if (rc1.top > rc2.top) top = rc1.top;
    else top = rc2.top;

    if (rc1.right < rc2.right) right = rc1.right;
    else right = rc2.right;

    if (rc1.bottom < rc2.bottom) bottom = rc1.bottom;
    else bottom = rc2.bottom;

    // Disjoint inputs such as (0,0,4,4) and (6,6,9,9) leave left 6 and right 4, and the fields
    // keep those inverted bounds when false is returned. Edges that only touch give a width of 0,
    // which also counts as no overlap.
    if (Width() <= 0) return false;
    if (Height() <= 0) return false;

    return true;
  }


  /**
	* 归格化本矩形
	*/

  public void NormalizeRect()
  {

    // Swaps each pair on its own so that left <= right and top <= bottom afterwards: (10,0,2,5)
    // becomes (2,0,10,5).
    int tmp;

    if (left > right)
    {
      tmp = left;
      left = right;
      right = tmp;
    }
    if (top > bottom)
    {
      tmp = top;
      top = bottom;
      bottom = tmp;
    }
  }

}

/// <summary>
/// One entry of a scene, tagged by m_nType with one of the three constants. Only the payload
/// matching the tag is set: m_Topic for TOPIC and m_Filter for FILTER. m_nData is kept for every
/// type.
/// </summary>
public class Step
{
  public const int TOPIC = 0;
  public const int KEY_WAIT = 1;
  public const int FILTER = 2;

  public int m_nType;                   // 操作类型
  public int m_nData;                   // 停顿时间(type==KEY_WAIT)
  public Topic m_Topic;                 // 显示图文框(type==TOPIC)
  public Filter m_Filter;               // 显示Filter框(type==FILTER)

  public Step()
  {
    // A default step is a KEY_WAIT with data 0 and no payload.
    m_nType = KEY_WAIT;
    m_nData = 0;
    m_Topic = null;
    m_Filter = null;
  }
  public Step(int type, int data)
  {
    m_nType = type;
    m_nData = data;
    m_Topic = null;
    m_Filter = null;
    // Creates an empty payload for the matching type so it can be filled later; any other type
    // value leaves both payloads null.
    if (m_nType == TOPIC)
      m_Topic = new Topic();
    if (m_nType == FILTER)
      m_Filter = new Filter();
  }
  public Step(Topic topic, int data)
  {
    m_nType = TOPIC;
    m_nData = data;
    // Goes through Topic's copy constructor instead of keeping the caller's reference.
    m_Topic = new Topic(topic);
    m_Filter = null;
  }
  public Step(Filter filter, int data)
  {
    m_nType = FILTER;
    m_nData = data;
    m_Topic = null;
    m_Filter = new Filter(filter);
  }
  public Step(Step step)
  {
    m_nType = step.m_nType;
    m_nData = step.m_nData;
    m_Topic = null;
    m_Filter = null;
    // Payloads are rebuilt through their copy constructors, so editing this step's Topic or Filter
    // never alters the source step's.
    if (step.m_Topic != null)
      m_Topic = new Topic(step.m_Topic);
    if (step.m_Filter != null)
      m_Filter = new Filter(step.m_Filter);
  }
  public void Load(BinaryReader br)
  {
    // Old payloads are cleared first so a reused Step never keeps a Topic or Filter that its new
    // type does not own.
    m_Topic = null;
    m_Filter = null;
    // Each step is stored as a type int and a data int, followed by a payload only for TOPIC or
    // FILTER; any other type reads nothing more.
    m_nType = Conv.ReadInt(br);
    m_nData = Conv.ReadInt(br);
    if (m_nType == TOPIC)
    {
      m_Topic = new Topic();
      m_Topic.Load(br);
    }
    if (m_nType == FILTER)
    {
      m_Filter = new Filter();
      m_Filter.Load(br);
    }
  }
}

// 场景
public class Scene
{

  /// <summary>
  /// Fixed length of the step array; slots past the loaded count stay null.
  /// </summary>
  public const int MAX_NUM = 20;          // 每个场景最大步骤数

  private int m_nType;                  // 操作场景
  private int m_nTurn;                  // 跳转场景
  private string m_strKey;              // 跳转场景教的入口
  public Step[] m_Step = new Step[MAX_NUM];     // 步骤保存

  public Scene()
  {
    m_nType = 0;
    m_nTurn = 0;
    m_strKey = string.Empty;
    for (int i = 0; i < MAX_NUM; ++i)
      m_Step[i] = null;
  }

  /// <summary>
  /// Walks all MAX_NUM slots, deep copying each present step and keeping empty slots null.
  /// </summary>
  public Scene(Scene scene)
  {
    m_nType = scene.m_nType;
    m_nTurn = scene.m_nTurn;
    m_strKey = scene.m_strKey;
    for (int i = 0; i < MAX_NUM; ++i)
    {
      m_Step[i] = null;
      if (scene.m_Step[i] != null)
        m_Step[i] = new Step(scene.m_Step[i]);
    }
  }

  public int Type { get { return m_nType; } }

  public void Load(BinaryReader br)
  {
    // Layout: type int, jump target int, key string, step count int, then that many steps in
    // order.
    m_nType = Conv.ReadInt(br);
    m_nTurn = Conv.ReadInt(br);
    m_strKey = Conv.ReadStr(br);
    // Clears every slot first, so steps from an earlier load cannot survive when the new count is
    // smaller.
    for (int i = 0; i < MAX_NUM; ++i)
      m_Step[i] = null;
    int stepNum = Conv.ReadInt(br);
    for (int i = 0; i < stepNum; ++i)
    {
      m_Step[i] = new Step();
      m_Step[i].Load(br);
    }
  }
}

/// <summary>
/// Width and height pair, used by the Size overloads of RECT and returned by C.GetTextExtent in
/// TextGUI.
/// </summary>
public class Size
{

  public int cx;                   //  cx  大小结构的宽.

  public int cy;                   //  cy  大小结构的高.



  public Size(int w, int y)
  {

    cx = w;

    cy = y;
  }



  public Size()
  {

    cx = 0;

    cy = 0;
  }


  /// <returns>返回大小结构的一个拷贝.</returns>

  public Size Clone()
  {

    // Both fields are ints, so the memberwise copy is fully independent of the original.
    return (Size)this.MemberwiseClone();
  }


  /// <returns>如果参数中的大小的长宽与本大小相同,则返回值为真(true),否则返回值为假(false).</returns>

  public bool Equals(Size size)
  {

    // This is an overload taking Size, not an override of Equals(object). Calls made through
    // object, and default hash-based collections, still compare references.
    if (cx == size.cx && cy == size.cy) return true;

    return false;
  }

}
/*
 * シングルトンデザインパターンのクラス
 */
public class Singleton<T> where T : class, new()
{
  //シングルトンのインスタンスはstaticにする
  private static T obj;

  //コンストラクタはprivateかprotectedする。
  private Singleton() { }

  /*
	 * インスタンスはここで初めてインスタンスかする（遅延インスタンス化）
	 */
  public static T instance
  {
    // Creates T with its parameterless constructor on the first read and returns that same object
    // afterwards. Each closed type, such as Singleton<SoundPlayer>, has its own static field, so
    // different T never share an instance.
    get
    {
      //もしもobjがnullだったらインスタンスをメモリに展開する
      if (Singleton<T>.obj == null)
      {
        Singleton<T>.obj = new T();
      }
      return Singleton<T>.obj;
    }
  }
}
/*
 * サウンドを管理するクラス
 */

public class SoundPlayer
{

  //----------------------------------------------------
  //BGM関連の変数
  //現在のBGMの状態
  private BGMPlayer curBGMPlayer;
  //フェードアウトしているBGMの状態
  private BGMPlayer fadeOutBGMPlayer;
  //----------------------------------------------------
  //SE関連の変数
  //SE再生用のオブジェクト
  private GameObject soundPlayerObj;
  //SEを再生するAudioSource
  private AudioSource audioSource;
  //SEの音の大きさ
  private float m_volume = 1.0f;
  //SEに設定された音の情報
  private Dictionary<string, AudioClipInfo> audioClips = new Dictionary<string, AudioClipInfo>();
  //----------------------------------------------------


  /*
	 * Constructor
	 */
  public SoundPlayer()
  {
    /*
		 * audioClipsにSEおよびBGMの情報を閑連付けた名前とリソース名、音の名称を対応付けた配列を設定。
		 */
    //SE
    audioClips.Add("se000", new AudioClipInfo("SE/onepoint26", "決定"));
    audioClips.Add("se001", new AudioClipInfo("SE/system13", "ランクアップ"));
    audioClips.Add("se002", new AudioClipInfo("SE/A5_01027", "パワーアップ"));
    audioClips.Add("se003", new AudioClipInfo("SE/explosion05", "爆発"));
    audioClips.Add("se004", new AudioClipInfo("SE/A5_06176", "獲得"));
    audioClips.Add("se005", new AudioClipInfo("SE/ikusa", "合戦"));
    audioClips.Add("se006", new AudioClipInfo("SE/magical21", "降臨"));
    //Bgm
    audioClips.Add("bgm000", new AudioClipInfo("Bgm/lastboss01", "ステージ"));
    audioClips.Add("bgm001", new AudioClipInfo("Bgm/neorock25", "戦闘曲"));
    audioClips.Add("bgm002", new AudioClipInfo("Bgm/event47", "タイトル"));
    audioClips.Add("bgm003", new AudioClipInfo("Bgm/event09", "タイトル"));

    // The constructor always reaches this with the field unset, so it creates one GameObject named
    // SoundPlayer whose AudioSource plays every sound effect.
    if (soundPlayerObj == null)
    {
      soundPlayerObj = new GameObject("SoundPlayer");
      audioSource = soundPlayerObj.AddComponent<AudioSource>();
    }

    // Runs after the table is filled, because InitResource looks names up in it.
    this.InitResource();
  }
  /*
	 *  効果音を再生しないで読み込んでおく。
	 * */
  public void InitResource()
  {

    string seName = string.Empty;
    // Builds the keys se000 to se004 and loads those clips without playing them. The i < 10 branch
    // covers every value here, and any other entry is loaded on its first PlaySE.
    for (int i = 0; i <= 4; i++)
    {

      if (i < 10)
        seName = "se00" + i;
      else if (i < 100)
        seName = "se0" + i;

      this.PlaySE(seName, false);
    }

  }

  /*
	 * 全音量設定
	 * */
  public void SetVolume(float volume)
  {
    // Stored so that BGM players created later by LoadBGM or PlayBGM start at this volume;
    // existing players and the effect source change at once.
    m_volume = volume;
    if (audioSource != null)
      audioSource.volume = volume;

    //BGM
    if (curBGMPlayer != null)
      curBGMPlayer.SetVolume(volume);
    if (fadeOutBGMPlayer != null)
      fadeOutBGMPlayer.SetVolume(volume);
  }


  /*
	 * 効果音を再生する
	 * @param strSE 効果音の名前
	 * @param bPlay ロードのみか、ロード＋再生の指定
	 * @return 効果音が再生出来たかどうか
	 */
  public bool PlaySE(string strSE, bool bPlay)
  {
    // An unknown name returns false without loading anything.
    if (!audioClips.ContainsKey(strSE))
    {
      return false;
    }

    //オブジェクトは有るけどリソース未セットならセット
    AudioClipInfo info = audioClips[strSE];
    // AudioClipInfo is a class, so setting clip here updates the dictionary entry and each
    // resource is loaded once per name.
    if (info.clip == null)
      info.clip = Resources.Load(info.resourceName) as AudioClip;

    // A load-only call returns false even when the clip loaded.
    if (!bPlay) return false;

    //再生
    audioSource.PlayOneShot(info.clip);
    return true;
  }
  //ロード＋再生
  public bool PlaySE(string strSE)
  {
    return this.PlaySE(strSE, true);
  }

  /*
	 * BGMを読み込む
	 * param bgmName      BGMの名前
	 * param fadeTime     BGMが変更されるまでの時間
	 */
  public void LoadBGM(string bgmName, float fadeTime)
  {

    // Only two players are kept. Any player still fading out is destroyed, the current one begins
    // fading over fadeTime and moves into the fade slot, and then the new one is created.
    if (fadeOutBGMPlayer != null)
    {
      fadeOutBGMPlayer.destory();
    }
    if (curBGMPlayer != null)
    {
      // フェードアウトさせる。
      curBGMPlayer.stopBGM(fadeTime);
      fadeOutBGMPlayer = curBGMPlayer;
    }

    // An unknown name still replaces the current player, with one from the parameterless
    // constructor and without m_volume applied. LoadBGM never starts playback; PlayBGM with an
    // empty name, or PlayBGM(), starts it later.
    if (!audioClips.ContainsKey(bgmName))
    {
      curBGMPlayer = new BGMPlayer();
    }
    else
    {
      curBGMPlayer = new BGMPlayer(audioClips[bgmName].resourceName);
      curBGMPlayer.SetVolume(m_volume);
    }
  }
  /*
	 * BGMを再生する
	 * param bgmName      BGMの名前
	 * param fadeTime     BGMが変更されるまでの時間
	 */
  public void PlayBGM(string bgmName, float fadeTime)
  {
    // A non-empty name swaps players exactly as LoadBGM does and then starts the new one over
    // fadeTime; an empty name only restarts the current player.
    if (bgmName.Length > 0)
    {
      if (fadeOutBGMPlayer != null)
      {
        fadeOutBGMPlayer.destory();
      }
      if (curBGMPlayer != null)
      {
        // フェードアウトさせる。
        curBGMPlayer.stopBGM(fadeTime);
        fadeOutBGMPlayer = curBGMPlayer;
      }

      if (!audioClips.ContainsKey(bgmName))
      {
        curBGMPlayer = new BGMPlayer();
      }
      else
      {
        curBGMPlayer = new BGMPlayer(audioClips[bgmName].resourceName);
        curBGMPlayer.SetVolume(m_volume);
        // Only a known name starts playing here; an unknown name leaves an unstarted player from
        // the parameterless constructor.
        curBGMPlayer.playBGM(fadeTime);
      }
    }
    else // 引数のBGMの名前の文字列がない場合は現在のBGMを再生させる。
    {
      curBGMPlayer.playBGM(fadeTime);
    }
  }
  // overload
  public void PlayBGM()
  {
    // Sends playBGM to both slots, the counterpart of PauseBGM, which pauses both.
    if (curBGMPlayer != null)
    {
      curBGMPlayer.playBGM();
    }
    if (fadeOutBGMPlayer != null)
    {
      fadeOutBGMPlayer.playBGM();
    }
  }
  /*
	 * BGMを一時停止する
	 * @param なし
	 * @return なし
	 */
  public void PauseBGM()
  {
    if (curBGMPlayer != null)
    {
      curBGMPlayer.pauseBGM();

    }
    if (fadeOutBGMPlayer != null)
    {
      fadeOutBGMPlayer.pauseBGM();
    }
  }
  /*
	 * BGMを止める
	 * @param fadeTime 止めるまでの時間
	 * @return なし
	 *
	 */
  public void StopBGM(float fadeTime)
  {
    // Both slots get the same fadeTime, and the players stay in their slots after stopping.
    if (curBGMPlayer != null)
    {
      curBGMPlayer.stopBGM(fadeTime);
    }
    if (fadeOutBGMPlayer != null)
    {
      fadeOutBGMPlayer.stopBGM(fadeTime);
    }

  }
  /*
	 * BGMの音量を変更する。
	 * param change 変更したい音量
	 * param fadeTime 変更する時間
	 */
  public void ChangeVolume(float change, float fadeTime)
  {
    // The amount and duration go unchanged to both players. m_volume is not updated, so players
    // created later still start at the SetVolume value.
    if (curBGMPlayer != null)
    {
      curBGMPlayer.changeVolume(change, fadeTime);
    }
    if (fadeOutBGMPlayer != null)
    {
      fadeOutBGMPlayer.changeVolume(change, fadeTime);
    }
  }

  /*
	 * SoundPlayerの更新メソッド
	 * @param なし
	 * @return なし
	 */
  public void Update()
  {
    // Forwards the update call to the current player and to the fading-out player.
    if (curBGMPlayer != null)
    {
      curBGMPlayer.update();
    }
    if (fadeOutBGMPlayer != null)
    {
      fadeOutBGMPlayer.update();
    }
  }

  //音の情報を格納する内部クラス
  private class AudioClipInfo
  {
    public string resourceName;   //リソース名
    public string name;           //音の名前
    public AudioClip clip;        //実際の音のデータ

    public AudioClipInfo(string resourceName, string name)
    {
      this.resourceName = resourceName;
      this.name = name;
    }
  }
}

/// <summary>
/// Holds a label's string, style and screen rectangle. Each SetArea variant measures the text
/// present when it is called, so Text must be set before the area.
/// </summary>
public class TextGUI
{
  private string m_strText;                 // 文字列

  private Rect m_rcArea;                    // 描画領域

  private GUIStyle m_styleText;                 // 描画スタイル



  //=============================================
  // 初期化
  //=============================================



  public TextGUI()
  {
    m_strText = null;
    m_styleText = null;
  }



  public Rect Area
  {
    get { return m_rcArea; }
    set { m_rcArea = value; }
  }



  public string Text
  {
    get { return m_strText; }
    set { m_strText = value; }
  }



  //=============================================
  // 描画取得
  //=============================================
  // スタイルの取得



  public GUIStyle Style
  {
    get { return m_styleText; }
  }



  //=============================================
  // 領域位置設定
  //=============================================
  // 左寄せ



  public void SetArea(int x, int y, int nFontSize, GUIStyle style)
  {
    // x and y are logical units converted by C. The caller's style gets the scaled fontSize and is
    // stored by reference, so later changes to that style affect this label.
    Point pt = C.DevicePoint(x, y);
    style.fontSize = C.DeviceFontSize(nFontSize);
    m_styleText = style;
    // The height is the font size and the width is the measured extent; with no text the width is
    // 0.
    if (m_strText == null)
      m_rcArea = new Rect(pt.x, pt.y, 0, style.fontSize);
    else
      m_rcArea = new Rect(pt.x, pt.y, C.GetTextExtent(style, m_strText).cx, style.fontSize);
  }



  // 右寄せ



  public void SetAreaRight(int x, int y, int nFontSize, GUIStyle style)
  {
    // x is the right edge, and the rectangle spans the measured width leftward from it: a width of
    // 80 at device x 300 covers 220 to 300. Here the height comes from the measured extent, not
    // from the font size.
    Point pt = C.DevicePoint(x, y);
    style.fontSize = C.DeviceFontSize(nFontSize);
    Size size = C.GetTextExtent(style, m_strText);
    m_styleText = style;
    if (m_strText == null)
      m_rcArea = new Rect(pt.x, pt.y, 0, size.cy);
    else
      m_rcArea = new Rect(pt.x - size.cx, pt.y, size.cx, size.cy);
  }



  // 中央揃え



  public void SetAreaCenter(int y, int nFontSize, GUIStyle style)
  {
    // The horizontal centre is the fixed logical x 270; only y is passed in.
    int cx = 0, x = 270;
    Point pt = C.DevicePoint(x, y);
    style.fontSize = C.DeviceFontSize(nFontSize);
    m_styleText = style;
    if (m_strText != null)  // 描画 ＆ Pivot 位置への対応
    {
      // Each line is measured on its own and the widest sets the width, so "ab\nabcdef" is as wide
      // as "abcdef". The height stays one font size even for several lines.
      string[] arrText = m_strText.Split('\n');     // 改行
      for (int i = 0; i < arrText.Length; ++i)
      {
        int t = C.GetTextExtent(style, arrText[i]).cx;
        if (t > cx)
          cx = t;
      }
    }
    // Centred by subtracting half the width with integer division: a widest line of 101 gives left
    // pt.x - 50.
    m_rcArea = new Rect(pt.x - cx / 2, pt.y, cx, style.fontSize);
  }
}
/*
	2012/06/06	
	トピック
*/

public class Topic
{
  /// <summary>
  /// Capacity of both the text and the picture arrays; Load asserts that each count lies between 0
  /// and MAX_NUM.
  /// </summary>
  private const int MAX_NUM = 10;      // 設定数上限
  private const int BOARD_NUM = 2;      // board

  public string m_strImage;        // 設定画像
  public RECT m_rcArea;         // 設定領域
  public int m_nType;          // 表示方法
  private int m_nTextNum;        // Text数
  private int m_nPictureNum;       // Picture数
  /// <summary>
  /// GetText and GetPicture index these arrays without checking TextNum or PictureNum. In a Topic
  /// built by the default constructor, indices past the counts return the ResetText and
  /// ResetPicture defaults.
  /// </summary>
  private TOPIC_TEXT[] m_Text = new TOPIC_TEXT[MAX_NUM];
  private TOPIC_PICTURE[] m_Picture = new TOPIC_PICTURE[MAX_NUM];

  //////////////////////////////////////////////////////////////////
  //
  //  メソッド
  //
  //////////////////////////////////////////////////////////////////

  public Topic()
  {
    m_strImage = string.Empty;
    m_rcArea = new RECT();
    m_nType = 0;
    m_nTextNum = 0;
    m_nPictureNum = 0;
    for (int i = 0; i < MAX_NUM; ++i)
    {
      // Every slot is reset here, so any index below MAX_NUM returns a defined entry.
      ResetText(i);
      ResetPicture(i);
    }
  }

  public Topic(Topic topic)
  {
    m_strImage = topic.m_strImage;
    // RECT.Clone is a memberwise copy, so the new topic does not share its area; positions and
    // colours also go through their Clone methods.
    m_rcArea = topic.m_rcArea.Clone();
    m_nType = topic.m_nType;
    m_nTextNum = topic.m_nTextNum;
    m_nPictureNum = topic.m_nPictureNum;
    // Only the first TextNum text entries and PictureNum picture entries are copied.
    for (int i = 0; i < m_nTextNum; ++i)
    {
      m_Text[i].bValid = topic.m_Text[i].bValid;
      m_Text[i].ptPos = topic.m_Text[i].ptPos.Clone();
      m_Text[i].nHeight = topic.m_Text[i].nHeight;
      m_Text[i].nGap = topic.m_Text[i].nGap;
      m_Text[i].clrText = topic.m_Text[i].clrText.Clone();
      m_Text[i].strFont = topic.m_Text[i].strFont;
      m_Text[i].strText = topic.m_Text[i].strText;
    }
    for (int i = 0; i < m_nPictureNum; ++i)
    {
      m_Picture[i].bValid = topic.m_Picture[i].bValid;
      m_Picture[i].ptPos = topic.m_Picture[i].ptPos.Clone();
      m_Picture[i].strName = topic.m_Picture[i].strName;
    }
  }

  public int TextNum { get { return m_nTextNum; } }

  public int PictureNum { get { return m_nPictureNum; } }

  public TOPIC_TEXT GetText(int nID)
  {
    return m_Text[nID];
  }

  public TOPIC_PICTURE GetPicture(int nID)
  {
    return m_Picture[nID];
  }

  // 設定初期化 Text
  private void ResetText(int nID)
  {
    // Defaults are: valid, position from new Point(), zero height and gap, white (255,255,255),
    // empty font and text.
    C.ASSERT(nID >= 0 && nID < MAX_NUM);
    m_Text[nID].bValid = true;
    m_Text[nID].ptPos = new Point();
    m_Text[nID].nHeight = 0;
    m_Text[nID].nGap = 0;
    m_Text[nID].clrText = new COLOR(255, 255, 255);
    m_Text[nID].strFont = string.Empty;
    m_Text[nID].strText = string.Empty;
  }

  // 設定初期化 Picture
  private void ResetPicture(int nID)
  {
    C.ASSERT(nID >= 0 && nID < MAX_NUM);
    m_Picture[nID].bValid = true;
    m_Picture[nID].ptPos = new Point();
    m_Picture[nID].strName = string.Empty;
  }



  //=============================================
  // データロード
  //=============================================



  public void Load(BinaryReader br)
  {
    // Layout: image string, area, type int, text count, each text entry, picture count, each
    // picture entry. Reading out of this order would shift every later field.
    m_strImage = Conv.ReadStr(br);
    m_rcArea = Conv.ReadRect(br);
    m_nType = Conv.ReadInt(br);
    // The count is asserted before the loop indexes the fixed arrays.
    m_nTextNum = Conv.ReadInt(br); C.ASSERT(m_nTextNum >= 0 && m_nTextNum <= MAX_NUM);
    for (int i = 0; i < m_nTextNum; ++i)
    {
      // Each text entry is stored as valid flag, position, height, gap, colour, font name and
      // text.
      m_Text[i].bValid = Conv.ReadBool(br);
      m_Text[i].ptPos = Conv.ReadPoint(br);
      m_Text[i].nHeight = Conv.ReadInt(br);
      m_Text[i].nGap = Conv.ReadInt(br);
      m_Text[i].clrText = Conv.ReadColor(br);
      m_Text[i].strFont = Conv.ReadStr(br);
      m_Text[i].strText = Conv.ReadStr(br);
    }
    m_nPictureNum = Conv.ReadInt(br); C.ASSERT(m_nPictureNum >= 0 && m_nPictureNum <= MAX_NUM);
    for (int i = 0; i < m_nPictureNum; ++i)
    {
      // Each picture entry is stored as valid flag, position and name.
      m_Picture[i].bValid = Conv.ReadBool(br);
      m_Picture[i].ptPos = Conv.ReadPoint(br);
      m_Picture[i].strName = Conv.ReadStr(br);
    }
  }
}
