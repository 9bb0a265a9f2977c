// Stand-in for the registration website (it can't be had here). It takes the registration that
// the dialogs post, decrypts it with the program's own DESEncrypt, reads the record and answers
// the JSON reply that ReturnTotal<string> reads: errorNo 0 when the record names a shop user and
// its address and port accept a TCP connection, else a non-zero errorNo with the reason.
using PosServer.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Threading;

namespace PosServer.Stubs
{
    public class RegSite
    {
        readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// Every record read, in the order received.
        /// </summary>
        public readonly List<Dictionary<string, string>> Received = new List<Dictionary<string, string>>();

        public RegSite(int port)
        {
            _listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Answer(_listener.GetContext());
                    }
                }
                catch (Exception)
                {
                    // Stop ends the loop.
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        void Answer(HttpListenerContext ctx)
        {
            var reply = new ReturnTotal<string> { result = new ReturnResult { errorInfo = "" } };
            try
            {
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                Dictionary<string, string> record = DESEncrypt.Decrypt(body).Split('&')
                    .Select(pair => pair.Split(new[] { '=' }, 2))
                    .ToDictionary(kv => kv[0], kv => Uri.UnescapeDataString(kv[1]));
                lock (Received)
                {
                    Received.Add(record);
                }
                if (string.IsNullOrEmpty(record["shop_user_id"]))
                {
                    reply.result.errorNo = 1;
                    reply.result.errorInfo = "用户名为空";
                }
                else
                {
                    ConnectBack(record["ip"], record["port"], reply.result);
                }
            }
            catch (Exception ex)
            {
                reply.result.errorNo = 3;
                reply.result.errorInfo = "注册数据无法读取：" + ex.Message;
            }
            new DataContractJsonSerializer(typeof(ReturnTotal<string>)).WriteObject(ctx.Response.OutputStream, reply);
            ctx.Response.Close();
        }

        static void ConnectBack(string ip, string port, ReturnResult result)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(ip, int.Parse(port));
                }
            }
            catch (Exception ex)
            {
                result.errorNo = 2;
                result.errorInfo = "Unable to connect to the remote server " + ip + ":" + port + " " + ex.Message;
            }
        }
    }
}
