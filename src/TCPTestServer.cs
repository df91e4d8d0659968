/*
 * Runs a text-command test server on a background thread at the loopback address, port 8052,
 * serving one client at a time. Each received chunk is decoded as ASCII. A "G0" message sets a new
 * target for soccerShoe, and "M100" and "M101" reply with soccerBall's scaled x or z as a 4-byte
 * float. OnDestroy stops the listener and aborts the thread.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Globalization;
using System.IO;
using UnityEngine;
using ObviNo.EventManager;
using BitConverter = System.BitConverter;
 
public class TCPTestServer : MonoBehaviour 
{       

	TcpListener tcpListener;
	Thread tcpListenerThread;
	TcpClient connectedTcpClient;
	public PositionTracker soccerBall;
	public PositionTracker soccerShoe;


	void Start()
	{
		tcpListenerThread = new Thread(ListenForIncommingRequests);
		tcpListenerThread.IsBackground = true;
		tcpListenerThread.Start();
	}

	// Update is called once per frame
	void Update () 
	{
	        
	}
	
	private void OnDestroy()
	{
		tcpListener.Stop();
		tcpListenerThread.Abort();
	}


	private void ListenForIncommingRequests ()
	{
		try
		{ 			
			tcpListener = new TcpListener(IPAddress.Parse("127.0.0.1"), 8052); 
			tcpListener.Start();          
			Debug.Log("Server is listening");         
			Byte[] bytes = new Byte[1024];             
			while (true) 
			{ 
				// Get a stream object for reading 				
				using (connectedTcpClient = tcpListener.AcceptTcpClient())
				try
				{     						
					using (NetworkStream stream = connectedTcpClient.GetStream()) 
					{ 		
						int length; 						
						// Read incoming stream into byte arrary. 					

						while ((length = stream.Read(bytes, 0, bytes.Length)) != 0) 
						{ 								
							var incomingData = new byte[length]; 	
							Array.Copy(bytes, 0, incomingData, 0, length);
							
							 
							// Convert byte array to string message. 							 				
							string clientMessage = Encoding.ASCII.GetString(incomingData); 								
							Debug.Log("client message received as: " + clientMessage); 	
							// The "G" check runs first, so any message containing G takes this
							// branch even if it also contains M100.
							if(clientMessage.Contains("G"))
							{
								// Split on spaces: "G0 X3.5 Y10" gives the parts "G0", "X3.5" and
								// "Y10", so the shoe's target becomes (3.5, 10).
								string[] inputMessages = clientMessage.Split(' ');
								foreach(var inputMessage in inputMessages)
								{
									Debug.Log(inputMessage);
								}
								// Coordinates take a dot as decimal mark whatever the machine's language. A
								// G0 without both coordinates, or with one that isn't a number, is ignored.
								if(inputMessages[0].Contains("G0") && inputMessages.Length > 2
									&& float.TryParse(inputMessages[1].Replace("X", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out float targetX)
									&& float.TryParse(inputMessages[2].Replace("Y", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out float targetY))
								{
									soccerShoe.SetNewFastTarget(targetX, targetY);
								}
							}
							else if(clientMessage.Contains("M100"))
							{
								// x is divided by 14, so an x of 7 is sent as 0.5.
								SendTcpMessage(soccerBall.x / 14f);
							}
							else if(clientMessage.Contains("M101"))
							{
								// z is divided by 29, so a z of 14.5 is sent as 0.5.
								SendTcpMessage(soccerBall.z / 29.0f);
							}
						} 					 
					} 
				}
				catch (IOException ioException)
				{
					// A client that drops the connection ends only its own session.
					Debug.Log("IOException " + ioException);
				}
			} 
		}         
		catch (SocketException socketException) 
		{             
			Debug.Log("SocketException " + socketException);         
		}     
	}  	
	

	/// <summary>
	/// Sends one float as 4 bytes. BinaryWriter writes it little-endian, and the reversal turns it
	/// into big-endian order, so 0.5 goes out as 3F 00 00 00. It returns silently if no client has
	/// connected.
	/// </summary>
	private void SendTcpMessage(float serverMessage)
	{		
        
		if (connectedTcpClient == null) 
		{
            Debug.Log("Returning?...");
			return;
		}   
		try 
		{
            Debug.Log("Starting send...");
			// Get a stream object for writing. 			
			NetworkStream stream = connectedTcpClient.GetStream(); 			
			if (stream.CanWrite) 
			{  
                Debug.Log("Can write!");
				MemoryStream memoryStream = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(memoryStream);
				bw.Write(serverMessage);
				bw.Flush();

				// Write byte array to socketConnection stream.                 
				byte[] serverMessageAsByteArray = memoryStream.ToArray();               
				System.Array.Reverse(serverMessageAsByteArray);
			    stream.Write(serverMessageAsByteArray, 0, 4);                 
				Debug.Log("Server sent his message - should be received by client"); 
			}
		}         
		catch (SocketException socketException) 
		{             
			Debug.Log("Socket exception: " + socketException);         
		}     
	}
}
