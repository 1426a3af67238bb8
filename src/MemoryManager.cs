/*
 * Keeps a shared list of discardable objects, and ReceivedMemoryWarning destroys them all and then
 * empties the list so no destroyed entries remain. Instance looks up the component on the object
 * recorded in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemoryManager : MonoBehaviour
{	
	public static List<GameObject> ObjectsToDestroy = new List<GameObject >();
	
	private static GameObject ThisGameObject;
	private static int WarningCount = 0;
	
	void Start()
	{
		
		Destroy (guiText);
		DisplayMW = false;
		ThisGameObject = gameObject;
	}
	
	private void StartAfterGameEngine(string SomeString)
	{
		if (GameEngine.GetSettingBlock("Debug Enabled") != "yes")
		{

		}
	}
	
	private bool DisplayMW = true;
	
	public void ReceivedMemoryWarning(string message)
	{		
		foreach (GameObject ObjectToDestroy in ObjectsToDestroy)
			Destroy(ObjectToDestroy);
		ObjectsToDestroy.Clear();
	}
		
	private static MemoryManager instance;
	
	public static MemoryManager Instance
	{
		get
		{
			if (instance == null)
			{
				// ThisGameObject is only assigned in Start, so this lookup needs Start to have run
				// first.
				instance = (MemoryManager)ThisGameObject.GetComponent(typeof(MemoryManager));
			}
			return instance;
		}
	}
}
