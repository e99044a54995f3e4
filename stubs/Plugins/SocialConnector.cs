// Stand-in for the SocialConnector share plug-in; not its code. Nothing is posted: the share sheet
// would open with these three, so they are printed.
using System;

public static class SocialConnector
{
	public static void Share( string text, string url, string textureUrl ){
		Console.Out.WriteLine( "share: " + text + " | " + url + " | " + textureUrl );
	}
}
