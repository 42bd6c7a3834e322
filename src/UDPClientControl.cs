/*
 * Runs one UDP socket bound to a fixed port on all interfaces, receives datagrams on a background
 * thread and hands the decoded strings to the main thread. The receive thread decodes each
 * datagram with the selected encoding and queues it under a lock. When callbackINFO is non-empty,
 * it also sends that text back to the sender. Update drains the queue each frame and raises
 * SocketRecieveStr for each message. LOADUDP must run before any send, because it sets the
 * encoding and creates the socket; REloadUDP closes the socket and then rebuilds both the socket
 * and the thread.
 */
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class UDPClientControl : MonoBehaviour
{
    //信息接受和发送编码方式
    public static Encoding ecd;
    /// <summary>
    /// Compared literally against "UTF8"/"utf8" and "ASCII"/"ascii"; any other value, including
    /// mixed case such as "Utf8", selects Encoding.Default.
    /// </summary>
    public string EncodingMOD = "UTF8";

    public static int port = 9114;
    private int recv;
    /// <summary>
    /// Shared with the receive thread: ReceiveFrom overwrites it with the sender of the latest
    /// datagram, so SendM and the callback reply both go to whoever sent last.
    /// </summary>
    public static EndPoint Remote;
    public static Socket newsock;
    //接收数据的线程
    Thread rcv;
    //接收线程收到、主线程尚未分发的消息
    private readonly System.Collections.Generic.Queue<string> receivedMessages = new System.Collections.Generic.Queue<string>();

    // 接受消息委托
    public delegate void recievemessage(string str);
    //完整消息接收
    public static event recievemessage SocketRecieveStr;

    private static UDPClientControl instance;
    public static UDPClientControl I
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        LOADUDP();
    }

    public void LOADUDP()
    {
        //信息接受和发送编码方式
        if (EncodingMOD == "UTF8" || EncodingMOD == "utf8")
        {
            ecd = Encoding.UTF8;
        }
        else if (EncodingMOD == "ASCII" || EncodingMOD == "ascii")
        {
            ecd = Encoding.ASCII;
        }
        else
        {
            ecd = Encoding.Default;
        }

        IPEndPoint ip = new IPEndPoint(IPAddress.Any, port);
        newsock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        // ReuseAddress lets a rebuilt socket bind the same port again right after REloadUDP closes
        // the previous one.
        newsock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        newsock.Bind(ip);

        IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
        Remote = sender;

        //启动新的线程接收数据
        rcv = new Thread(RecTread);
        rcv.Start();

    }

    public void REloadUDP()
    {
        if (newsock != null)
        {
            newsock.Close();
            rcv.Abort();
        }
        LOADUDP();
    }

    void Update()
    {
        while (true)
        {
            string receivedMessage;
            lock (receivedMessages)
            {
                if (receivedMessages.Count == 0) break;
                receivedMessage = receivedMessages.Dequeue();
            }
            if (SocketRecieveStr!=null) SocketRecieveStr(receivedMessage);
        }
    }

    private void OnApplicationQuit()
    {
        if (newsock != null)
        {
            newsock.Close();
            rcv.Abort();
        }
    }

    public void RecTread()
    {
        while (true)
        {
            //消息接受缓存
            data = new byte[1024 * 4];

            if (EncodingMOD == "UTF8" || EncodingMOD == "utf8")
            {
                ecd = Encoding.UTF8;
            }
            else if (EncodingMOD == "ASCII" || EncodingMOD == "ascii")
            {
                ecd = Encoding.ASCII;
            }
            else
            {
                ecd = Encoding.Default;
            }

            {
                //接受数据并获取数据长度; 套接字被关闭时线程结束
                try
                {
                    // Blocks until a datagram arrives; closing newsock from REloadUDP or
                    // OnApplicationQuit makes this call throw, and the return below ends the
                    // thread.
                    recv = newsock.ReceiveFrom(data, ref Remote);
                }
                catch (System.Exception e) when (e is SocketException || e is System.ObjectDisposedException)
                {
                    return;
                }
                lock (receivedMessages) receivedMessages.Enqueue(ecd.GetString(data, 0, recv));
                if (callbackINFO.Length > 0)
                {
                    byte[] bk = ecd.GetBytes(callbackINFO);
                    newsock.SendTo(bk, bk.Length, SocketFlags.None, Remote);
                }
            }
        }
    }

    //发送指定端口消息
    public void mSendMessage(string ip, int port, string Mes)
    {
        byte[] bk = ecd.GetBytes(Mes);
        try
        {
            IPEndPoint point = new IPEndPoint(IPAddress.Parse(ip), port);
            //发送
            newsock.SendTo(bk, bk.Length, SocketFlags.None, point);
            sendmark = 0;
        }
        catch
        {
            // Any failure, including an ip string that does not parse, rebuilds the socket and
            // retries once. sendmark counts failures: starting from 0, the first failure sets it
            // to 1 and retries. A second failure sets it to 2, then resets it to 0 without another
            // attempt.
            REloadUDP();
            sendmark++;
            if (sendmark < 2)
            {
                mSendMessage(ip, port, Mes);
            }
            else
            {
                sendmark = 0;
            }
        }
    }

    //发送信息
    int sendmark = 0;
    public void SendM(string Mes)
    {
        byte[] bk = ecd.GetBytes(Mes);
        if (newsock != null)
        {
            try
            {
                newsock.SendTo(bk, bk.Length, SocketFlags.None, Remote);
            }
            catch
            {

            }
        }
    }

    //接收回传信息
    string callbackINFO = string.Empty;
    private byte[] data = new byte[1024 * 4];

    /// <summary>
    /// Runs on every focus change, whether focus is gained or lost, so the socket and the receive
    /// thread are rebuilt each time.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        REloadUDP();
    }
}
