using UnityEngine;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Mirrors the active state of an object picked on the desktop onto the active object with the same
/// name on the device, using the static ClientServer events.
/// </summary>
public class MobileToolkit : MonoBehaviour {

	// this can be assigned on the desktop
	public static GameObject selectedObject; 

	// this is what the device gets it from the computer
	private GameObject selectedObjectOnMobileDevice; 

	void Start(){
		Debug.Log ("Add events");
		ClientServer.ReceiveInfoFromServerEvent += ReceiveInfoFromMobileDevice;
		ClientServer.ReceiveInfoFromClientEvent += ReceiveInfoFromDesktopComputer;
	}

	// Clean up when this object is deleted
	void OnDestroy () 
	{
		// The events are static, so without unsubscribing they would keep calling this destroyed
		// component.
		ClientServer.ReceiveInfoFromServerEvent -= ReceiveInfoFromMobileDevice;
		ClientServer.ReceiveInfoFromClientEvent -= ReceiveInfoFromDesktopComputer;
	}

	void Update(){
		// Sends once per pick, because DuplicateGameObjectOnDevice clears selectedObject after
		// sending.
		if (GameEngine.StaticDebugMode && ClientServer.connected && selectedObject != null) {
			DuplicateGameObjectOnDevice(selectedObject);
		}
	}
	
	private void DuplicateGameObjectOnDevice (GameObject objectToDuplicate)
	{
		Debug.Log ("Duplicate GameObject On Device:" + objectToDuplicate.name);
		string message = string.Empty;
		// One command per line, with fields split by commas. For example, "Select
		// GameObject,Door\nSet Active True\n".
		message += "Select GameObject," + objectToDuplicate.name + "\n";
		if(objectToDuplicate.activeSelf){
			message += "Set Active True\n";
		} else {
			message += "Set Active False\n";
		}
		ClientServer.Instance.SendInfoToServer (message);
		selectedObject = null;
	}

	private void ReceiveInfoFromMobileDevice (string messageFromDevice)
	{
		Debug.Log ("ReceiveInfoFromMobileDevice");

		// The trailing "\n" leaves an empty last line.
		string[] lines = Regex.Split(messageFromDevice, "\n");

		for(int lineCounter = 0; lineCounter < lines.Length; lineCounter++){
			Debug.Log("Processing mobile command:" + lines[lineCounter]);
			ProcessMobileCommand(lines[lineCounter]);
		}
	}
	
	private void ReceiveInfoFromDesktopComputer (string messageFromDevice)
	{
		Debug.Log ("ReceiveInfoFromDesktopComputer");
		
		string[] lines = Regex.Split(messageFromDevice, "\n");
		
		for(int lineCounter = 0; lineCounter < lines.Length; lineCounter++){
			Debug.Log("Processing desktop command:" + lines[lineCounter]);
			ProcessDesktopCommand(lines[lineCounter]);
		}
	}

	void ProcessMobileCommand (string command)
	{
		string[] commandParts = Regex.Split(command, ",");

		if(commandParts[0] == string.Empty){
			return;
		}
		
	}
	
	void ProcessDesktopCommand (string command)
	{
		string[] commandParts = Regex.Split(command, ",");
		
		// Lines run in order, so a selection must come before the Set Active lines that act on it.
		// The first active match wins. With none, only an earlier pick of the same name stays
		// selected (an object set inactive before), so no unrelated object is set.
		if(commandParts[0] == "Select GameObject"){
			if(selectedObjectOnMobileDevice != null && selectedObjectOnMobileDevice.name != commandParts[1]){
				selectedObjectOnMobileDevice = null;
			}
			GameObject[] allGameObjects = (GameObject.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[]);
			foreach(GameObject go in allGameObjects){
				if(go.activeInHierarchy && go.name == commandParts[1]){
					Debug.Log("Selecting Gameobject:" + go.name);
					selectedObjectOnMobileDevice = go;
					break;
				}
			}
		}
		
		if(commandParts[0] == "Set Active True" && selectedObjectOnMobileDevice != null){
			Debug.Log("Set Active True");
			selectedObjectOnMobileDevice.SetActive(true);
		}
		
		if(commandParts[0] == "Set Active False" && selectedObjectOnMobileDevice != null){
			Debug.Log("Set Active False");
			selectedObjectOnMobileDevice.SetActive(false);
		}
	}
}
