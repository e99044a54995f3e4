// Stand-in for the Unity engine (not Unity's code): audio sources play nothing; each start, pause and
// stop prints one line that names the clip, so that what plays can be read.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		bool m_bPaused;

		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		static string Name( AudioClip clip ){ return clip == null ? "(none)" : clip.name; }

		public void Play(){
			Engine.Print( "audio", ( m_bPaused ? "resume " : "play " ) + Name( clip ) );
			isPlaying = true;
			m_bPaused = false;
		}

		public void Pause(){
			Engine.Print( "audio", "pause " + Name( clip ) );
			isPlaying = false;
			m_bPaused = true;
		}

		public void Stop(){
			if( isPlaying || m_bPaused ) Engine.Print( "audio", "stop " + Name( clip ) );
			isPlaying = false;
			m_bPaused = false;
		}

		public void PlayOneShot( AudioClip clip ){ Engine.Print( "audio", "effect " + Name( clip ) ); }
	}
}
