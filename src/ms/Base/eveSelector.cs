using UnityEngine;

// This device as the Eve servers know it: the id that the login page's debug window shows and copies.
public static class eveSelector
{
	public static string DevID
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}
}
