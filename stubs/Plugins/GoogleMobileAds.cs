// Stand-in for the AdMob plug-in (GoogleMobileAds.Api), for players not in Japanese; not Google's code.
// No ad is fetched or shown: an ad loads at once, and a shown interstitial opens and closes at once,
// raising the events that the game listens to.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }
	public enum Gender { Male }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		public class Builder
		{
			public Builder AddTestDevice( string deviceId ){ return this; }
			public Builder AddKeyword( string keyword ){ return this; }
			public Builder SetGender( Gender gender ){ return this; }
			public Builder SetBirthday( DateTime birthday ){ return this; }
			public Builder TagForChildDirectedTreatment( bool tag ){ return this; }
			public Builder AddExtra( string key, string value ){ return this; }
			public AdRequest Build(){ return new AdRequest(); }
		}
	}

	public abstract class Ad
	{
		protected string m_strUnitId;
		protected bool m_bLoaded;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		protected void Say( string what ){ Console.Out.WriteLine( "admob: " + what + " " + m_strUnitId ); }

		/// <summary>
		/// In this stub, AdLoaded fires before LoadAd returns and AdFailedToLoad is never raised,
		/// while the real plug-in loads over the network and reports one of them later.
		/// </summary>
		public void LoadAd( AdRequest request ){
			Say( GetType().Name + " loaded" );
			m_bLoaded = true;
			AdLoaded?.Invoke( this, EventArgs.Empty );
		}

		protected void OpenAndClose(){
			AdOpened?.Invoke( this, EventArgs.Empty );
			AdClosing?.Invoke( this, EventArgs.Empty );
			AdClosed?.Invoke( this, EventArgs.Empty );
		}

		public void Destroy(){
			Say( GetType().Name + " destroyed" );
			m_bLoaded = false;
		}
	}

	public class BannerView : Ad
	{
		public BannerView( string adUnitId, AdSize adSize, AdPosition position ){ m_strUnitId = adUnitId; }

		public void Show(){ Say( "banner shown" ); }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd( string adUnitId ){ m_strUnitId = adUnitId; }

		public bool IsLoaded(){ return m_bLoaded; }

		public void Show(){
			Say( "interstitial shown" );
			m_bLoaded = false;
			OpenAndClose();
		}
	}
}
