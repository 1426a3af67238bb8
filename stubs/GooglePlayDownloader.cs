// Stand-in for the Android expansion-file (OBB) plug-in: paths are looked up on the file system
// under the external storage folder that EXTERNAL_STORAGE names (unset or missing: null);
// FetchOBB stands in for the Play Store download and only logs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		string storage = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
		if (string.IsNullOrEmpty(storage) || !Directory.Exists(storage)) return null;
		return Path.Combine(storage, "Android", "obb", Application.bundleIdentifier);
	}

	public static string GetMainOBBPath(string expansionPath) { return Find(expansionPath, "main."); }
	public static string GetPatchOBBPath(string expansionPath) { return Find(expansionPath, "patch."); }

	static string Find(string folder, string prefix)
	{
		if (!Directory.Exists(folder)) return null;
		return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f).StartsWith(prefix) && f.EndsWith(".obb"));
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: no main expansion file; the Play Store download would start here.");
	}
}
