/*
 * Facebook-style session and dialog calls that do nothing: isSessionValid always reports false,
 * getSessionPermissions returns null, and init, login, reauthorize and showDialog have empty
 * bodies.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class FacebookCommon
{
	public static bool isSessionValid() { return false; }
	public static void reauthorizeWithPublishPermissions( string[] permissions ) { }
	public static void loginWithReadPermissions( string[] permissions ) { }
	public static List<object> getSessionPermissions() { return null; }
	public static void showDialog( string dialogType, Dictionary<string, string> parameters ) { }
	
	public static void init( bool printKeyHash = true )
	{

	}
}
