// Stand-in for the Lobi SDK (Kayac.Lobi.SDK): the online ranking and its sign-up, a game's server
// that can't be had here; not Lobi's code. It keeps, for this run, who signed up and the scores sent
// to each ranking, and answers each call through SendMessage to the named object's callback on a later
// frame, as a network call would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	public class LobiCoreBridge
	{
		public static bool IsSignedIn(){ return LobiServer.Get().m_bSignedIn; }
	}

	public class LobiCoreAPIBridge
	{
		public static void SignupWithBaseName( string gameObjectName, string callbackMethodName, string baseName ){
			LobiServer server = LobiServer.Get();
			server.m_bSignedIn = true;
			server.m_strName = baseName;
			server.Answer( gameObjectName, callbackMethodName, "{\"name\":\"" + baseName + "\"}" );
		}

		public static void UpdateUserName( string gameObjectName, string callbackMethodName, string name ){
			LobiServer server = LobiServer.Get();
			server.m_strName = name;
			server.Answer( gameObjectName, callbackMethodName, "{\"name\":\"" + name + "\"}" );
		}
	}

	public class LobiRankingAPIBridge
	{
		public enum RankingRange { All }

		public static void SendRanking( string gameObjectName, string callbackMethodName, string rankingId, long score ){
			LobiServer server = LobiServer.Get();
			if( !server.m_Scores.ContainsKey( rankingId ) ) server.m_Scores[ rankingId ] = new List<long>();
			server.m_Scores[ rankingId ].Add( score );
			server.m_strRanking = rankingId;
			server.m_nScore = score;
			server.Answer( gameObjectName, callbackMethodName, "{\"success\":true}" );
		}

		// The player's place in the ranking last sent to: 1 + the number of higher scores.
		public static void GetRankingList( string gameObjectName, string callbackMethodName, RankingRange range ){
			LobiServer server = LobiServer.Get();
			int rank = 1;
			if( server.m_strRanking != null ){
				foreach( long score in server.m_Scores[ server.m_strRanking ] ) if( score > server.m_nScore ) rank++;
			}
			server.Answer( gameObjectName, callbackMethodName, "{\"ranking\":{\"id\":\"" + server.m_strRanking + "\",\"self_order\":{\"name\":\""
				+ server.m_strName + "\",\"rank\":\"" + rank + "\",\"score\":\"" + server.m_nScore + "\"}}}" );
		}
	}

	public class LobiRankingBridge
	{
		public static void PresentRanking(){ Console.Out.WriteLine( "lobi: ranking view opens" ); }
	}

	// The service's state for this run, on an object of its own that sends the answers.
	class LobiServer : MonoBehaviour
	{
		static LobiServer s_Server;

		public bool m_bSignedIn;
		public string m_strName;
		public Dictionary<string, List<long>> m_Scores = new Dictionary<string, List<long>>();
		public string m_strRanking;
		public long m_nScore;
		List<(int frame, string target, string method, string message)> m_Answers = new List<(int, string, string, string)>();

		// A new run of the engine destroys the old object, and with it the old state.
		public static LobiServer Get(){
			if( s_Server == null ) s_Server = new GameObject( "LobiServer" ).AddComponent<LobiServer>();
			return s_Server;
		}

		public void Answer( string target, string method, string message ){
			Console.Out.WriteLine( "lobi: " + method + " <- " + message );
			m_Answers.Add( ( Time.frameCount, target, method, message ) );
		}

		void Update(){
			foreach( var answer in m_Answers.ToArray() ){
				if( answer.frame >= Time.frameCount ) continue;
				m_Answers.Remove( answer );
				GameObject go = GameObject.Find( answer.target );
				if( go != null ) go.SendMessage( answer.method, answer.message );
			}
		}
	}
}
