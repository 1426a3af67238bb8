using UnityEngine;

public class Pathing
{
	//get whatever the applications data path is.
	public static string AppDataPath
	{
		get
		{
			return Application.dataPath;
		}
	}
	
	public static string AppContentDataUri
	{
			get
		{
			// iOS builds read bundled content from Raw, Android builds from the assets inside the
			// package; every other platform uses StreamingAssets.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return AppDataPath + "/Raw";
			}
			if(Application.platform == RuntimePlatform.Android)
			{
				return "jar:file://" + AppDataPath + "!/assets";
			}
			
			return AppDataPath + "/StreamingAssets";
		}
	}
}
