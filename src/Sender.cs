/*
 * Sends messages to a server over TCP, opening a new connection for each. Callers queue
 * ServerMessage objects with AddConnectionToPool; Init starts MoveIntoThread, which every second
 * while Server.applicationrunning starts one thread per message: checks all at once, then retried
 * priority messages one by one, then, if there were none, the rest one by one, waiting on fullJob
 * between them. SendMessage connects, sends, stores any reply in Server.responses and either
 * removes the message or hands it to MessageLost, which requeues it. Because non-check messages
 * run one at a time, the shared sendDone and receiveDone events serve all of them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Linq;
using UnityEngine;
using System.Threading;
using System.Net;

public class ServerMessage
{
    public Socket socket;
    public byte[] message;
    public EndPoint endPoint;
    /// <summary>
    /// 1 marks a message requeued by MessageLost, which MoveIntoThread sends before ordinary
    /// messages.
    /// </summary>
    public int priority;
    /// <summary>
    /// 0 means waiting; the loop sets 1 when it starts a send thread, so the message is not started
    /// twice, and MessageLost sets it back to 0.
    /// </summary>
    public int state;
    /// <summary>
    /// Set when the send or the receive breaks off; the message is then retried.
    /// </summary>
    public bool failed;
    public BaseSender.MessageType type;

    public ServerMessage(System.Net.IPEndPoint _endPoint, byte[] data, BaseSender.MessageType _type)
    {
        message = data;
        endPoint = _endPoint;
        type = _type;
    }
    /// <summary>
    /// A new socket is made on each call; NoDelay turns off Nagle's algorithm so small messages
    /// leave at once. A failed connect throws, and SendMessage catches it.
    /// </summary>
    public void Connect()
    {
        if (!CheckIpv6())
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);   
        else
            socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
        socket.NoDelay = true;

        socket.Connect(endPoint);
    }

    /// <summary>
    /// Resolves a fixed public host name and returns true only when the lookup works and gives no
    /// IPv4 address, which is taken as an IPv6-only network; any lookup error gives false. The
    /// lookup runs on every Connect.
    /// </summary>
    private bool CheckIpv6()
    {
        try
        {
            IPHostEntry _tempEntry = Dns.GetHostEntry("www.google.com");
            foreach (IPAddress item in _tempEntry.AddressList)
            {
                if (item.AddressFamily == AddressFamily.InterNetwork)
                    return false;
            }

            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
}

public class BaseSender
{
    /// <summary>
    /// Check messages use a blocking exchange and run in parallel; push messages are left out of
    /// the quality count; at most one basicInfo waits in the pool; failures of simple and basicInfo
    /// mark the user offline.
    /// </summary>
    public enum MessageType
    {
        simple = 0,
        push = 1,
        check = 2,
        basicInfo = 3
    }
    
    public delegate void DelegateGetMessage();
    /// <summary>
    /// Raised on the sending thread after each message that succeeds, before it leaves the pool.
    /// </summary>
    public event DelegateGetMessage OnGetMessage = delegate { };
    /// <summary>
    /// The pool is also the send queue. The loops walk snapshots because sending removes entries
    /// meanwhile; the pool is changed and copied only under its lock.
    /// </summary>
    public List<ServerMessage> sockets = new List<ServerMessage>();
    /// <summary>
    /// connectDone is only ever reset. sendDone and receiveDone release SendMessage from the
    /// callbacks; fullJob releases MoveIntoThread after each non-check message finishes.
    /// </summary>
    public ManualResetEvent connectDone = new ManualResetEvent(false);
    public ManualResetEvent sendDone = new ManualResetEvent(false);
    public ManualResetEvent receiveDone = new ManualResetEvent(false);
    public ManualResetEvent fullJob = new ManualResetEvent(false);

    public int GetPoolCount()
    {
        return sockets.Count();
    }

    /// <summary>
    /// The thread runs MoveIntoThread until Server.applicationrunning turns false.
    /// </summary>
    public void Init()
    {
        Thread _t = new Thread(MoveIntoThread);
        _t.Start();
    }

    /// <summary>
    /// When Server.applicationrunning is false nothing is sent and _messagedone stays true, so the
    /// message is counted as done and removed.
    /// </summary>
    public void SendMessage(ServerMessage ms)
    {
        bool _messagedone = true;
        bool _sendfailed = false;
        if (Server.applicationrunning)
        {
            try
            {
                ms.Connect();
                if (ms.socket.Connected)
                {
                    // Any connection that opens marks the user online; only failed simple or
                    // basicInfo messages mark it offline again.
                    Server.isuseronline = true;
                    // Do a simple poll.  
                    if (ms.socket.Poll(-1, SelectMode.SelectWrite))
                    {
                         // A check sends and reads on this thread, blocking, until the server
                         // closes the stream and Receive returns 0; each 8192-byte read is
                         // appended, and the reply is kept only if the first read got data.
                         if (ms.type == MessageType.check)
                         {
                             ms.socket.Send(ms.message);
                             StateObject state = new StateObject();
                             int bytesRead = ms.socket.Receive(state.buffer, 0, 8192, 0);

                             if (bytesRead > 0)
                             {
                                 state.Append(bytesRead);
                                 int moreBytesRead = ms.socket.Receive(state.buffer, 0, 8192, 0);
                                 while (moreBytesRead > 0)
                                 {
                                     state.Append(moreBytesRead);
                                     moreBytesRead = ms.socket.Receive(state.buffer, 0, 8192, 0);
                                 }
                                
                                 // Several send threads can add replies at once, so the list is
                                 // locked.
                                 lock (Server.responses)
                                 {
                                     Server.responses.Add(state.sb.ToString());
                                 }
                             }
                        }
                        else
                        {
                            // Send returns true when the send could not be started, and
                            // SendCallback marks the message failed when the send breaks off. The
                            // message is then retried without reading a reply.
                            _sendfailed = Send(ms);
                            if (!_sendfailed)
                            {
                                sendDone.WaitOne();
                            }
                            if (_sendfailed || ms.failed)
                            {
                                _messagedone = false;
                            }
                            else
                            {
                                // The reply arrives through ReceiveCallback, which sets
                                // receiveDone after the server closes the stream, or when the
                                // receive breaks off and the message is marked failed.
                                Receive(ms);
                                receiveDone.WaitOne();
                                _messagedone = !ms.failed;
                            }

                        }
                    }
                    else if (ms.socket.Poll(-1, SelectMode.SelectRead))
                    {
                        // Poll with -1 waits without a time limit. In this readable branch nothing
                        // is sent and _messagedone stays true, so the message is removed as done.
                        Debug.Log("This Socket is readable.");
                    }
                    else if (ms.socket.Poll(-1, SelectMode.SelectError))
                    {
                        // An error state counts as a failure, so the message goes to MessageLost
                        // for a retry.
                        Debug.Log("!!!Nooooooooo This Socket has an error.");
                        _messagedone = false;
                    }
                    else
                    {
                        Debug.Log("HEEEY WTF???");
                        _messagedone = false;
                    }
                }
                
            }
            catch (Exception ef)
            {
                Debug.Log("Cant connect. Connection quality: -1... Close this " + ef.ToString());
                
                // Only simple and basicInfo failures mark the user offline; check and push
                // failures do not.
                if (ms.type == MessageType.simple || ms.type == MessageType.basicInfo)
                {
                    Server.isuseronline = false;
                }
                Debug.Log("не прощаю");
                
                _messagedone = false;
            }
        }
        // Failed messages stay in the pool for a retry; finished ones leave it, with OnGetMessage
        // raised first.
        if (!_messagedone)
        {
            MessageLost(ms);
        }
        else
        {
            OnGetMessage();
            RemoveConnectionFromPool(ms);
        }
        
    }
    private bool Send(ServerMessage ms)
    {
        try
        {
            if (ms.socket.Connected)
            {
                // The message rides along as the async state, so SendCallback finds its socket and
                // can mark it failed.
                ms.socket.BeginSend(ms.message, 0, ms.message.Length, 0, new AsyncCallback(SendCallback), ms);
            }
            else
            {
                Debug.Log("Fuu send wtf?");
                return true;
            }
                
            return false;
        }
        catch (Exception)
        {
            Debug.Log("Send true error");
            return true;
        }
    }

    /// <summary>
    /// Each path sets sendDone, directly or through TransferFailed, so the waiting SendMessage
    /// wakes once this runs.
    /// </summary>
    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            ServerMessage state = (ServerMessage)ar.AsyncState;
            if (state.socket.Connected)
            {
                // Complete sending the data to the remote device. 
                int bytesSent = state.socket.EndSend(ar);
                
                sendDone.Set();
            }
            else
            {
                Debug.Log("Send callback!!! ");
                TransferFailed(state, sendDone);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Send callback error "+ e.ToString());
            TransferFailed((ServerMessage)ar.AsyncState, sendDone);
        }
    }
    private void Receive(ServerMessage ms)
    {
        // StateObject holds the 8192-byte buffer and the text collected so far; workM ties it back
        // to the message for the callback.
        StateObject state = new StateObject();
        try
        {
            state.workM = ms;
            if (ms.socket.Connected)
            {
                ms.socket.BeginReceive(state.buffer, 0, 8192, 0, new AsyncCallback(ReceiveCallback), state);
            }
            else
            {
                TransferFailed(ms, receiveDone);
            }
        }
        catch (Exception)
        {
            TransferFailed(ms, receiveDone);
        }
    }
    /// <summary>
    /// Reads chain: each callback with data appends it and starts the next read, and a zero-byte
    /// read means the server closed its side, which ends the reply.
    /// </summary>
    private void ReceiveCallback(System.IAsyncResult ar)
    {
        StateObject state = (StateObject)ar.AsyncState;
        ServerMessage ms = state.workM;
        try
        {
            if (ms.socket.Connected)
            {
                // Read data from the remote device.
                int bytesRead = ms.socket.EndReceive(ar);
                
                if (bytesRead > 0)
                {
                    // There might be more data, so store the data received so far.
                    state.Append(bytesRead);

                    // Get the rest of the data.
                    ms.socket.BeginReceive(state.buffer, 0, 8192, 0, new AsyncCallback(ReceiveCallback), state);
                }
                else
                {
                    // A reply of one character or less is dropped, yet the message still counts as
                    // delivered.
                    if (state.sb.Length > 1)
                    {
                        lock (Server.responses)
                        {
                            Server.responses.Add(state.sb.ToString());
                        }
                    }
                    receiveDone.Set();
                }
            }
            else
            {
                Debug.Log("CLOSE CONNECT WHILE GETTING MESSAGE");
                TransferFailed(ms, receiveDone);
            }
            
        }
        catch (Exception)
        {
            TransferFailed(ms, receiveDone);
        }
        
    }

    /// <summary>
    /// A send or receive that breaks off releases the waiting thread with the message marked failed.
    /// </summary>
    private void TransferFailed(ServerMessage ms, ManualResetEvent done)
    {
        ms.failed = true;
        done.Set();
    }
    
    /// <summary>
    /// A second basicInfo is dropped silently while one is queued or in progress; other types are
    /// always added.
    /// </summary>
    public void AddConnectionToPool(ServerMessage ms)
    {
        lock (sockets)
        {
            if (ms.type == MessageType.basicInfo)
            {
                if (
                sockets.Where(x => x.type == MessageType.basicInfo).Count() == 0
                )
                {
                    sockets.Add(ms);
                }
            }
            else
            {
                    sockets.Add(ms);
            }
        }
    }
    /// <summary>
    /// For non-check messages the events are reset so the next message starts with them
    /// unsignalled, and the 100 ms pause comes before fullJob lets the loop start the next one.
    /// </summary>
    private void RemoveConnectionFromPool(ServerMessage ms)
    {
        CloseSocket(ms.socket);
        lock (sockets)
        {
            sockets.Remove(ms);
        }
        if (ms.type != MessageType.check)
        {
            receiveDone.Reset();
            connectDone.Reset();
            sendDone.Reset();
            if (ms.type != MessageType.push)
            {
                // Quality is ten times the success ratio. Each success adds 10 to
                // connectionqualitytemp, while failures in MessageLost only raise connectioncount.
                // For example, 9 successes in 10 attempts give 90 / 10 = 9. At 50000 attempts the
                // history restarts from this one success. Push messages are not counted.
                Server.connectioncount++;
                if (Server.connectioncount == 50000)
                {
                    Server.connectioncount = 1;
                    Server.connectionqualitytemp = 0;
                }
                Server.connectionqualitytemp += 10;
                Server.connectionquality = System.Math.Round(Server.connectionqualitytemp / Server.connectioncount, 2);
                Debug.Log("connection quality: " + Server.connectionquality);
            }
            Thread.Sleep(100);
            fullJob.Set();
        }
    }

    /// <summary>
    /// The message stays in the pool and comes back as a priority message with state 0, so the next
    /// round retries it ahead of others. Failures raise only connectioncount, so each one lowers
    /// the quality; at 50000 the count restarts at 1 with connectionqualitytemp 10.
    /// </summary>
    private void MessageLost(ServerMessage ms)
    {
        ms.priority = 1;
        ms.state = 0;
        ms.failed = false;
        CloseSocket(ms.socket);
        
        Debug.Log("Try to send message again");
        if (ms.type != MessageType.check)
        {
            receiveDone.Reset();
            connectDone.Reset();
            sendDone.Reset();
            if (ms.type != MessageType.push)
            {
                Server.connectioncount++;
                if (Server.connectioncount == 50000)
                {
                    Server.connectioncount = 1;
                    Server.connectionqualitytemp = 10;
                }
                Server.connectionquality = System.Math.Round(Server.connectionqualitytemp / Server.connectioncount, 2);
                Debug.Log("connection quality: " + Server.connectionquality);
            }
            Thread.Sleep(100);
            fullJob.Set();
        }
    }
    /// <summary>
    /// Exceptions are logged and swallowed, so closing never stops the caller.
    /// </summary>
    private void CloseSocket(Socket client)
    {
        try
        {
            
            if (client.Connected)
            {
                // While the peer has not closed, both directions are shut down before closing; a
                // socket the peer already closed is only closed.
                if (SocketConnected(client))
                {
                    Debug.Log("Closed by client");
                    client.Shutdown(SocketShutdown.Both);
                    client.Close();

                }
                else
                {
                    Debug.Log("Closed by Server");
                    client.Close();
                }
            }
            else
            {
                // A socket whose connect failed is closed too.
                client.Close();
            }
        }
        catch (Exception e)
        {
            Debug.Log("Problem with closing cocket" + e.ToString());
        }
    }

    /// <summary>
    /// Poll for 1 microsecond on SelectRead is true with nothing available when the peer has
    /// closed, which gives false here; null or a socket error also gives false.
    /// </summary>
    private bool SocketConnected(Socket s)
    {
        try
        {
            if (s != null)
                return !((s.Poll(1, SelectMode.SelectRead) && (s.Available == 0)));
            else
                return false;
        }
        catch (SocketException)
        {
            Debug.Log("We have a problem hereDDSD");
            return false;
        }
    }

    /// <summary>
    /// The pool as it stands, taken under its lock.
    /// </summary>
    private ServerMessage[] Snapshot()
    {
        lock (sockets)
        {
            return sockets.ToArray();
        }
    }

    /// <summary>
    /// Each pass takes a fresh snapshot, so messages queued during a round may be picked up by a
    /// later pass of the same round.
    /// </summary>
    private void MoveIntoThread()
    {
        while (Server.applicationrunning)
        {
            
            if (sockets.Count > 0)
            {
                Thread _t;
                bool _anyprioritymessageisLeft = false;
                foreach (var single in Snapshot())
                {

                    // Checks are started without waiting; when Server.serverscheck is off, they
                    // are removed unsent.
                    if (single.state == 0 && single.type == MessageType.check)
                    {
                        if (!Server.serverscheck)
                        {
                            RemoveConnectionFromPool(single);
                        }
                        else
                        {
                            single.state = 1;
                            _t = new Thread(() => SendMessage(single));
                            _t.Priority = System.Threading.ThreadPriority.Highest;
                            _t.IsBackground = true;
                            _t.Start();
                            Thread.Sleep(1);
                        }
                    }
                }    

                foreach (var single in Snapshot())
                {

                    // Only messages requeued by MessageLost have priority 1; push messages are
                    // left out of this pass even when retried.
                    if (single.state == 0 && single.priority == 1 && single.type != MessageType.check && single.type != MessageType.push)
                    {
                        Debug.Log("We have a high priority socket");
                        _anyprioritymessageisLeft = true;
                        single.state = 1;
                        fullJob.Reset();
                        _t = new Thread(() => SendMessage(single));
                        _t.Priority = System.Threading.ThreadPriority.Highest;
                        _t.IsBackground = true;
                        _t.Start();
                        Thread.Sleep(1);
                        // Blocks until RemoveConnectionFromPool or MessageLost sets fullJob, so
                        // priority messages go one at a time.
                        fullJob.WaitOne();
                    }
                }
                
                // Ordinary messages wait for a round that starts no priority message.
                if (!_anyprioritymessageisLeft)
                {
                    // This pass also covers push messages, still one at a time. Checks are the first
                    // pass's: they never release fullJob, so waiting on one here would stop the loop.
                    foreach (var single in Snapshot())
                    {
                        if (single.state == 0 && single.type != MessageType.check)
                        {
                            single.state = 1;
                            fullJob.Reset();
                            _t = new Thread(() => SendMessage(single));
                            _t.Priority = System.Threading.ThreadPriority.Highest;
                            _t.IsBackground = true;
                            _t.Start();
                            Thread.Sleep(1);
                            fullJob.WaitOne();
                        }
                    }
                }
                
            }
            // The pool is scanned about once a second.
            Thread.Sleep(1000);
        }
    }
}
