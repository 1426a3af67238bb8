using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The desktop-to-device link of MobileToolkit over TCP. The device listens on Host:Port, the
/// desktop connects to it. Messages arrive whole and raise the events on the main thread: what
/// the desktop sends raises ReceiveInfoFromClientEvent on the device, what the device sends
/// raises ReceiveInfoFromServerEvent on the desktop.
/// </summary>
public class ClientServer : MonoBehaviour {

	public static event Action<string> ReceiveInfoFromServerEvent;
	public static event Action<string> ReceiveInfoFromClientEvent;
	public static bool connected;
	public static ClientServer Instance;
	public bool IsDevice = true;
	public string Host = "127.0.0.1";
	public int Port = 7780;

	private TcpListener Listener;
	private TcpClient Connection;
	private readonly Queue<string> Received = new Queue<string>();

	void Awake () {
		Instance = this;
		connected = false;
	}

	void Start () {
		if(IsDevice){
			Listener = new TcpListener(IPAddress.Parse(Host), Port);
			Listener.Start();
			Debug.Log("ClientServer: listening on " + Host + ":" + Port);
		}
		Thread Worker = new Thread(IsDevice ? (ThreadStart)Listen : Connect);
		Worker.IsBackground = true;
		Worker.Start();
	}

	void Listen () {
		try {
			Read(Listener.AcceptTcpClient());
		} catch(Exception) {
		}
	}

	void Connect () {
		while(Connection == null){
			try {
				Read(new TcpClient(Host, Port));
			} catch(SocketException) {
				Thread.Sleep(200);
			}
		}
	}

	void Read (TcpClient Client) {
		Connection = Client;
		connected = true;
		BinaryReader Reader = new BinaryReader(Client.GetStream());
		try {
			while(true){
				string Message = Reader.ReadString();
				lock(Received){
					Received.Enqueue(Message);
				}
			}
		} catch(Exception) {
			connected = false;
		}
	}

	// Sent whole, with its length in front.
	public void SendInfoToServer (string Message) {
		lock(this){
			BinaryWriter Writer = new BinaryWriter(Connection.GetStream());
			Writer.Write(Message);
			Writer.Flush();
		}
	}

	void Update () {
		List<string> Messages;
		lock(Received){
			Messages = new List<string>(Received);
			Received.Clear();
		}
		foreach(string Message in Messages){
			Action<string> Handler = IsDevice ? ReceiveInfoFromClientEvent : ReceiveInfoFromServerEvent;
			if(Handler != null){
				Handler(Message);
			}
		}
	}

	void OnDestroy () {
		connected = false;
		if(Connection != null){
			Connection.Close();
		}
		if(Listener != null){
			Listener.Stop();
		}
	}

}
