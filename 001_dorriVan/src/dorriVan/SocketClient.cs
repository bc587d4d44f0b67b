/*
 * A TCP client over the phone's asynchronous socket calls. Connect and Send wait for their
 * operation to complete (at most TimeoutMilliseconds); Receive returns at once and raises
 * ResponseReceived when one whole frame (wCommConst framing: 's', 4-byte length, UTF-8 text) has
 * come in, or with isError when the connection fails or is closed by the other side. Bytes after
 * a frame are kept for the next Receive. On a client that is not connected Receive does nothing,
 * so a caller that re-arms Receive after an error stops there.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace dorriVan
{
    public class SocketClient
    {
        #region Fields
        public const int TimeoutMilliseconds = 5000;

        private Socket socket;
        private readonly ManualResetEvent clientDone = new ManualResetEvent(false);
        /// <summary>
        /// Bytes received and not yet raised as a response.
        /// </summary>
        private MemoryStream pending = new MemoryStream();
        #endregion

        #region Events
        public event ResponseReceivedEventHandler ResponseReceived;

        protected virtual void OnResponseReceived(bool isError, string response)
        {
            ResponseReceivedEventHandler handler = ResponseReceived;
            if (handler != null)
                handler(this, new ResponseReceivedEventArgs() { isError = isError, response = response });
        }
        #endregion

        #region Connect
        public bool Connected
        {
            get
            {
                Socket s = socket;
                return s != null && s.Connected;
            }
        }

        /// <summary>
        /// Connects to hostName:portNumber and returns the socket's result ("Success" when connected).
        /// </summary>
        public string Connect(string hostName, int portNumber)
        {
            Close(false);
            SocketError result = SocketError.TimedOut;
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.RemoteEndPoint = new DnsEndPoint(hostName, portNumber);
            args.Completed += delegate(object sender, SocketAsyncEventArgs e)
            {
                result = e.SocketError;
                clientDone.Set();
            };

            clientDone.Reset();
            if (!s.ConnectAsync(args))
            {
                result = args.SocketError;
                clientDone.Set();
            }
            clientDone.WaitOne(TimeoutMilliseconds);

            if (result == SocketError.Success && s.Connected)
            {
                pending = new MemoryStream();
                socket = s;
            }
            else
                s.Close();
            return result.ToString();
        }
        #endregion

        #region Send
        /// <summary>
        /// Sends text as one frame with the 's' marker.
        /// </summary>
        public void SendText(string text)
        {
            Send(wCommConst.GetDataToSend(Encoding.UTF8.GetBytes(text), 's'));
        }

        /// <summary>
        /// Sends the bytes as they are; throws when not connected or when sending fails.
        /// </summary>
        public void Send(byte[] data)
        {
            Socket s = socket;
            if (s == null || !s.Connected)
                throw new InvalidOperationException("Socket is not connected.");

            SocketError result = SocketError.TimedOut;
            using (ManualResetEvent sendDone = new ManualResetEvent(false))
            {
                SocketAsyncEventArgs args = new SocketAsyncEventArgs();
                args.RemoteEndPoint = s.RemoteEndPoint;
                args.SetBuffer(data, 0, data.Length);
                args.Completed += delegate(object sender, SocketAsyncEventArgs e)
                {
                    result = e.SocketError;
                    sendDone.Set();
                };
                if (!s.SendAsync(args))
                {
                    result = args.SocketError;
                    sendDone.Set();
                }
                sendDone.WaitOne(TimeoutMilliseconds);
            }
            if (result != SocketError.Success)
                throw new SocketException((int)result);
        }
        #endregion

        #region Receive
        public void Receive()
        {
            Socket s = socket;
            if (s == null || !s.Connected)
                return;
            if (RaiseFrame())
                return;

            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.RemoteEndPoint = s.RemoteEndPoint;
            args.SetBuffer(new byte[wCommConst.BufferSize], 0, wCommConst.BufferSize);
            args.UserToken = s;
            args.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceiveCompleted);
            try
            {
                if (!s.ReceiveAsync(args))
                    OnReceiveCompleted(s, args);
            }
            catch (Exception ex)
            {
                if (socket == s)
                {
                    Close(false);
                    OnResponseReceived(true, ex.Message);
                }
            }
        }

        private void OnReceiveCompleted(object sender, SocketAsyncEventArgs e)
        {
            // A socket closed by Close (or replaced by Connect) raises nothing more.
            if (socket != e.UserToken)
                return;

            if (e.SocketError != SocketError.Success || e.BytesTransferred == 0)
            {
                Close(false);
                OnResponseReceived(true, e.SocketError == SocketError.Success ? "Connection closed." : e.SocketError.ToString());
                return;
            }

            pending.Write(e.Buffer, e.Offset, e.BytesTransferred);
            if (!RaiseFrame())
                Receive();
        }

        /// <summary>
        /// Raises the first whole frame held in pending and keeps the bytes after it; false when
        /// the frame is not complete yet. Data that is no frame is dropped and raised as an error.
        /// </summary>
        private bool RaiseFrame()
        {
            byte[] data = pending.ToArray();
            if (data.Length == 0)
                return false;

            int length = -1;
            if ((char)data[0] == 's')
            {
                if (data.Length < 5)
                    return false;
                length = BitConverter.ToInt32(data, 1);
                if (length >= 0 && data.Length < 5 + length)
                    return false;
            }

            string response;
            bool isError = false;
            int used = data.Length;
            try
            {
                response = wCommConst.GetReceivedString(data);
                used = 5 + length;
            }
            catch (Exception ex)
            {
                response = ex.Message;
                isError = true;
            }

            pending = new MemoryStream();
            pending.Write(data, used, data.Length - used);
            OnResponseReceived(isError, response);
            return true;
        }
        #endregion

        #region Close
        /// <summary>
        /// Closes the connection; with shutdown the sending and receiving are shut down first.
        /// </summary>
        public void Close(bool shutdown)
        {
            Socket s = socket;
            socket = null;
            if (s == null)
                return;
            try
            {
                if (shutdown && s.Connected)
                    s.Shutdown(SocketShutdown.Both);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
            s.Close();
        }
        #endregion
    }
}
