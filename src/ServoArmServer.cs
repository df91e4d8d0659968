/*
 * Runs a TCP command server for the simulated sorter on a background thread. The thread listens on
 * the local loopback port, serves one client at a time and reads bytes in chunks. It scans each
 * chunk byte by byte for command codes, which reset or move the servos, set output pins, or reply
 * with sensor and order bytes over the same client. The worker thread cannot log directly, so it
 * gathers text in a shared string that Update flushes to the Unity console on the main thread.
 * Start must run before a client can connect, and the thread is stopped on application quit.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using ObviNo.EventManager;
using BitConverter = System.BitConverter;

/** A single script that acts as a TCP interface -> device. This means:
 *** Opens connection to client
 *** Converts TCP input into command parameters and couples them to devices
 */
 
public class ServoArmServer : MonoBehaviour
{
    /// <summary>
    /// Single-byte command codes. kWriteServos and kWriteDigitalPin are followed by two value
    /// bytes, kInitMachine skips one byte after it, and the two read commands take no arguments.
    /// </summary>
    public const byte kInitMachine = 212;
    public const byte kReadSensors = 213;
    public const byte kWriteServos = 214;
    public const byte kWriteDigitalPin = 215;
    public const byte kReadOrder = 216;
    /// <summary>
    /// Event name broadcast through Dispatcher when an init command arrives, before any device is
    /// reset.
    /// </summary>
    public const string kOnMachineInit = "OnMachineInit";

    //Used for safety reset
    public int serverTimeoutMs = 10000;

    /// <summary>
    /// Servos are addressed by the index byte that follows kWriteServos, so their order in this
    /// array fixes the protocol numbering.
    /// </summary>
    public ServoMover[] servos;
    /// <summary>
    /// The reply to kReadSensors has one byte per sensor, in this array's order.
    /// </summary>
    public Sensor[] sensors;
    public OutputDevice[] outputDevices;
    public OrderChecker orderChecker;
    
    TcpListener tcpListener;
    Thread tcpListenerThread;
    /// <summary>
    /// The client now being served. It is shared with SendTcpMessage and OnResetServer, which reach
    /// the connection through this field.
    /// </summary>
    TcpClient connectedTcpClient;
    /// <summary>
    /// Log text that the listener thread appends to; Update prints it and then clears it.
    /// </summary>
    private string threadedDebugMsgs = "";

    /// <summary>
    /// A socket error caught on the listener thread, held here so it can be logged on the main
    /// thread.
    /// </summary>
    private SocketException nextDebugMsg = null;
    
    void Start()
    {
        // The background flag keeps this thread from holding the process open.
        tcpListenerThread = new Thread(ListenForIncommingRequests);
        tcpListenerThread.IsBackground = true;
        tcpListenerThread.Start();    
    }

    void Update()
    {
        if (nextDebugMsg != null)
        {
            Debug.Log(nextDebugMsg.ToString());
            nextDebugMsg = null;
        }

        if (threadedDebugMsgs != "")
        {
            Debug.Log(threadedDebugMsgs);
            threadedDebugMsgs = "";
        }
    }

    /// <summary>
    /// Closes the current client, if there is one; the listener loop then goes back to waiting for
    /// the next connection.
    /// </summary>
    public void OnResetServer()
    {
        Debug.Log("Closing client connection");
        connectedTcpClient?.Close();
    }
    
    void OnApplicationQuit()
    {
        // The listener is stopped before the thread is aborted.
        tcpListener.Stop();
        tcpListenerThread.Abort();
    }
    
    private void ListenForIncommingRequests()
    {
        try
        {
            tcpListener = new TcpListener(IPAddress.Parse("127.0.0.1"), 8052);
            tcpListener.Start();

            threadedDebugMsgs = "Server is listening";
            // A 1024-byte buffer reused by every read; each read is copied out into an array of
            // exactly the received length.
            Byte[] bytes = new Byte[1024];

            while (true)
            {
                // Pending is polled, with a 1 ms sleep per pass, so the loop only calls
                // AcceptTcpClient when a connection is already waiting.
                if (tcpListener.Pending())
                {
                    // The local variable and the field get the same client. The field lets
                    // SendTcpMessage reply on it, and the using block disposes the client when the
                    // session ends.
                    using (TcpClient connectedTcpClient = this.connectedTcpClient = tcpListener.AcceptTcpClient())
                    {
                        try
                        {
                            // Get a stream object for reading 				
                            using (NetworkStream stream = connectedTcpClient.GetStream())
                            {
                                // A read that waits longer than serverTimeoutMs throws; the catch
                                // below then closes the client and waits for a new one.
                                stream.ReadTimeout = serverTimeoutMs;
                                int length;
                                // A command whose value bytes have not all arrived is kept at the
                                // front of the buffer, and the next read appends to it.
                                int kept = 0;
                                // Read incoming stream into byte arrary. 					
                                while (connectedTcpClient.Connected && (length = stream.Read(bytes, kept, bytes.Length - kept)) != 0)
                                {
                                    length += kept;
                                    kept = 0;
                                    var incomingData = new byte[length];
                                    Array.Copy(bytes, 0, incomingData, 0, length);
                                    foreach (var b in incomingData)
                                    {
                                        threadedDebugMsgs += "Byte:" + b + "\n";
                                    }
                                    // Command bytes advance i past their arguments. For example,
                                    // the chunk 214, 1, 128 moves servo 1 to 128/255 ≈ 0.502, sets
                                    // i to 2, and the loop ends.
                                    for(int i=0; i < incomingData.Length; i++)
                                    {
                                        if(incomingData[i] == kInitMachine)
                                        {
                                            // Listeners of the init event run before any servo or
                                            // output device is reset.
                                            Dispatcher.Broadcast(kOnMachineInit);
                                            threadedDebugMsgs += "Init Candy Sorter\n";
                                            foreach(var movers in servos)
                                                movers.ResetPosition();
                                            foreach(var device in outputDevices)
                                                device.ResetPosition();
                                            i++;    //skip the value bytes
                                            // Pauses the listener thread for 150 ms after an init,
                                            // before it reads any further bytes.
                                            Thread.Sleep(150);
                                        }
                                        else if(incomingData[i] == kReadSensors)
                                        {
                                            threadedDebugMsgs += "Read Sensors\n";
                                            var sensorValueBytes = new byte[sensors.Length];
                                            for(int sIndex = 0; sIndex < sensors.Length; sIndex++)
                                            {
                                                // Each sensor value is cast to a byte. Values above
                                                // 255 keep only their low 8 bits, so 300 becomes 44.
                                                sensorValueBytes[sIndex] = (byte)sensors[sIndex].value;
                                            }
                                            SendTcpMessage(sensorValueBytes);
                                        }
                                        else if((incomingData[i] == kWriteServos || incomingData[i] == kWriteDigitalPin) && i + 2 >= incomingData.Length)
                                        {
                                            kept = incomingData.Length - i;
                                            Array.Copy(incomingData, i, bytes, 0, kept);
                                            break;
                                        }
                                        else if(incomingData[i] == kWriteServos)
                                        {
                                            threadedDebugMsgs += "Move Servos\n";
                                            // The value byte is scaled to the servo's 0..1 range:
                                            // 0 gives 0, 255 gives 1.
                                            servos[incomingData[i+1]].SetPosition(incomingData[i+2] / 255f);
                                            i += 2;    //skip the value bytes
                                        }
                                        else if(incomingData[i] == kWriteDigitalPin)
                                        {
                                            threadedDebugMsgs += "Write Digital Pin " + incomingData[i+1] + ", " + incomingData[i+2] + "\n";
                                            // The pin number and value are passed to every output
                                            // device, not routed to a single one.
                                            foreach(var device in outputDevices)
                                                device.SetPinState(incomingData[i+1], incomingData[i+2]);
                                            i += 2;    //skip the value bytes
                                        }
                                        else if(incomingData[i] == kReadOrder)
                                        {
                                            threadedDebugMsgs += "Read Current Order\n";
                                            var orderBytes = new byte[orderChecker.currentOrder.Length];
                                            for(int oIndex = 0; oIndex < orderChecker.currentOrder.Length; oIndex++)
                                            {
                                                // Each order entry is cast to a byte, giving one
                                                // reply byte per entry.
                                                orderBytes[oIndex] = (byte)orderChecker.currentOrder[oIndex];
                                            }
                                            SendTcpMessage(orderBytes);
                                        }
                                    }
                                    
                                    //to avoid any async issues with reading in too fast
                                    Thread.Sleep(1);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception during a session closes the client, logs the exception
                            // and returns to waiting for the next connection.
                            threadedDebugMsgs += "Resetting Server\n";
                            OnResetServer();
                            Thread.Sleep(1);
                            threadedDebugMsgs = threadedDebugMsgs + e + "\n";
                            continue;
                        }
                    }
                }
                Thread.Sleep(1);
            }
        }
        catch (SocketException socketException)
        {
            // A socket error outside a session, such as a failed bind, ends the listener thread
            // for good.
            threadedDebugMsgs += "errored out";
            nextDebugMsg = socketException;
        }
    }


	/// <summary>
	/// Writes the raw bytes with no length prefix or framing. It returns silently if no client has
	/// connected, and socket errors are only logged.
	/// </summary>
	private void SendTcpMessage(byte[] serverMessage)
	{		
		if (connectedTcpClient == null) 
		{
            Debug.Log("Returning?...");
			return;
		}
        try 
		{
			// Get a stream object for writing. 			
			NetworkStream stream = connectedTcpClient.GetStream();
			if (stream.CanWrite) 
			{
                stream.Write(serverMessage, 0, serverMessage.Length);
			}
		}
		catch (SocketException socketException) 
		{
            Debug.Log("Socket exception: " + socketException);
		}
	}
}
