// Stand-in for the i-mobile ad plug-in, for Japanese players; not i-mobile's code. No ad is shown:
// each call prints what it was asked, and a shown full-screen spot closes at once, telling the
// observers through GameObject.SendMessage as the plug-in does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IMobileIconParams
{
	public bool iconTitleEnable;
	public int iconNumber;
	public int iconSize;
}

public static class IMobileSdkAdsUnityPlugin
{
	public enum AdType { Banner, Icon }
	public enum AdAlignPosition { Left, Center }
	public enum AdValignPosition { Top, Bottom }

	static List<string> s_Observers = new List<string>();
	static int s_nNextID;

	static void Say( string what ){ Console.Out.WriteLine( "imobile: " + what ); }

	public static void registerInline( string publisherId, string mediaId, string spotId ){ Say( "register inline " + spotId ); }
	public static void registerFullScreen( string publisherId, string mediaId, string spotId ){ Say( "register full screen " + spotId ); }

	public static void addObserver( string gameObjectName ){
		if( !s_Observers.Contains( gameObjectName ) ) s_Observers.Add( gameObjectName );
	}

	public static void start( string spotId ){ Say( "start " + spotId ); }

	public static int show( string spotId, AdType type, AdAlignPosition align, AdValignPosition valign ){
		return show( spotId, type, align, valign, null );
	}

	// Returns the id of the shown ad, for setVisibility.
	public static int show( string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, IMobileIconParams iconParams ){
		Say( "show " + type + " " + spotId + " at " + align + " " + valign );
		return ++s_nNextID;
	}

	public static void show( string spotId ){
		Say( "show full screen " + spotId );
		foreach( string name in s_Observers ){
			GameObject go = GameObject.Find( name );
			if( go != null ) go.SendMessage( "imobileSdkAdsSpotDidClose", spotId );
		}
	}

	public static void setVisibility( int adViewId, bool visible ){ Say( "ad " + adViewId + ( visible ? " visible" : " hidden" ) ); }
}
