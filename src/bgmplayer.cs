/*
 * Plays one looping clip on an AudioSource of its own object and changes its volume by
 * straight-line fades over time. A player built with no name has no source, so each call on it
 * returns at once. Fade stores the start and end volumes, the start time and the length, then
 * applies the first step itself. update then sets the volume from the elapsed time and stops the
 * source when a stop fade ends. m_volume is the level that playBGM fades up to, and only SetVolume
 * changes it.
 */
using UnityEngine;

/*
 * BGMを1曲再生するクラス
 * SoundPlayerが曲ごとに作り、フェードはSoundPlayer.Updateから毎フレーム呼ばれるupdate()で進める。
 */
public class BGMPlayer
{
  //BGM再生用のオブジェクト
  private GameObject bgmPlayerObj;
  //BGMを再生するAudioSource（曲がなければnull）
  private AudioSource audioSource;
  //BGMの音の大きさ
  private float m_volume = 1.0f;
  //一時停止中か
  private bool paused;
  //フェード中か、その始まりと終わりの音量、開始時刻、時間、終わったら止めるか
  private bool fading;
  private float fadeFrom;
  private float fadeTo;
  private float fadeStart;
  private float fadeTime;
  private bool stopAfterFade;

  /*
   * 曲のないプレイヤー（名前が見つからないとき）。どの呼び出しも何もしない。
   */
  public BGMPlayer()
  {
  }

  /*
   * @param resourceName 曲のリソース名
   */
  public BGMPlayer(string resourceName)
  {
    bgmPlayerObj = new GameObject("BGMPlayer");
    audioSource = bgmPlayerObj.AddComponent<AudioSource>();
    audioSource.clip = Resources.Load(resourceName) as AudioClip;
    audioSource.loop = true;
  }

  /*
   * 再生を始める。音量は0からfadeTime秒で上がる（0ならすぐ）。
   */
  public void playBGM(float fadeTime)
  {
    if (audioSource == null)
      return;
    // Fade starts from the current volume, so zeroing it first makes playBGM fade in from silence.
    audioSource.volume = 0;
    paused = false;
    audioSource.Play();
    Fade(m_volume, fadeTime, false);
  }

  /*
   * 一時停止したところから続ける。
   */
  public void playBGM()
  {
    if (audioSource == null || !paused)
      return;
    paused = false;
    audioSource.Play();
  }

  public void pauseBGM()
  {
    if (audioSource == null || !audioSource.isPlaying)
      return;
    paused = true;
    audioSource.Pause();
  }

  /*
   * 音量をfadeTime秒で0にしてから止める。
   */
  public void stopBGM(float fadeTime)
  {
    if (audioSource == null)
      return;
    Fade(0, fadeTime, true);
  }

  /*
   * 音量をfadeTime秒でchangeにする。止めるフェード中（止めた後）の曲はそのまま。
   */
  public void changeVolume(float change, float fadeTime)
  {
    // stopAfterFade stays set after a stop fade ends; it is cleared only when playBGM(float)
    // starts a new fade.
    if (audioSource == null || stopAfterFade)
      return;
    Fade(change, fadeTime, false);
  }

  /*
   * 音量をすぐに設定する。
   */
  public void SetVolume(float volume)
  {
    m_volume = volume;
    // While a fade is running, the next update overwrites this volume.
    if (audioSource != null)
      audioSource.volume = volume;
  }

  /*
   * フェードをTime.timeで進める。
   */
  public void update()
  {
    if (audioSource == null || !fading)
      return;
    float rate = 1;
    // With a 2 second fade from 0 to 1, 0.5 s in gives rate 0.25 and volume 0.25. A zero length,
    // or a fade whose time has passed, sets the end volume at once.
    if (fadeTime > 0 && Time.time - fadeStart < fadeTime)
      rate = (Time.time - fadeStart) / fadeTime;
    audioSource.volume = fadeFrom + (fadeTo - fadeFrom) * rate;
    if (rate >= 1)
    {
      fading = false;
      if (stopAfterFade)
      {
        audioSource.Stop();
        paused = false;
      }
    }
  }

  /*
   * 止めて、オブジェクトを破棄する。
   */
  public void destory()
  {
    if (audioSource == null)
      return;
    audioSource.Stop();
    Object.Destroy(bgmPlayerObj);
    // With audioSource cleared, every later call on this player returns at once.
    audioSource = null;
  }

  private void Fade(float volume, float time, bool stop)
  {
    fading = true;
    fadeFrom = audioSource.volume;
    fadeTo = volume;
    fadeStart = Time.time;
    fadeTime = time;
    stopAfterFade = stop;
    update();
  }
}
