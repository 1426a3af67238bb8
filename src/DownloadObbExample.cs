/*
 * On start, finds the expansion file location, shows a message if there is none, and otherwise
 * starts the main OBB download when no main OBB path is returned.
 */
using UnityEngine;

public class DownloadObbExample : MonoBehaviour 
{
   
    // Use this for initialization
    private void Start()
    {
     
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            GameEngine.DisplayClientMessage("No External storage available", "Please provide a simm card and restart this game." , true);
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			// A null main path triggers the fetch, while an existing one leaves nothing more to
			// do.
			if (mainPath == null)
			{
				GooglePlayDownloader.FetchOBB();
			}
    	    
		
        }
   
    }
}
