/*
 * Wraps a SocketClient that connects to wCommConst.txServerIP on a given port, sends text or raw
 * bytes, and raises each successful response as a MsgCommand through MsgCommandReceived. Receiving
 * starts only with StartListen, which connects, sets a flag and issues the first Receive. Each
 * later response re-issues Receive while the flag holds, and Close clears the flag to end that
 * loop and closes the socket; the finalizer calls Close too.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace dorriVan
{
    public class wSyncClient
    {
        private SocketClient sClient;
        private Int32 _port;

        public wSyncClient(Int32 port)
        {
            this._port = port;
            sClient = new SocketClient();
            sClient.ResponseReceived += new ResponseReceivedEventHandler(sClient_ResponseReceived);
        }

        ~wSyncClient()
        {
            Close();
        }

        protected virtual void OnMsgCommandReceived(MsgCommand command)
        {
            EventHandler<MsgCommandEventArgs> handler = MsgCommandReceived;
            if (handler != null) handler(this, new MsgCommandEventArgs(command));
        }

        public event EventHandler<MsgCommandEventArgs> MsgCommandReceived;

        Boolean listeningActive;
        private void sClient_ResponseReceived(object sender, ResponseReceivedEventArgs e)
        {
            if (!e.isError)
            {
                MsgCommand rCommand = MsgCommand.GetCommand(e.response);
                OnMsgCommandReceived(rCommand);
            }
            // Re-arming here, also after an error, keeps one receive outstanding until Close
            // clears listeningActive.
            if (listeningActive) sClient.Receive();
        }

        public void Send(String text)
        {
            // The text is sent from the worker's completion callback, and send failures are logged
            // to wLogger rather than thrown.
            BackgroundWorker bw = new BackgroundWorker();
            bw.RunWorkerCompleted += delegate {
                try
                {
                    sClient.SendText(text);
                }
                catch(Exception ex) 
                { 
                    wLogger.I.Exception = ex; 
                }
            };
            bw.RunWorkerAsync();
        }

        public void Send(byte[] data)
        {
            try
            {
                sClient.Send(data);
            }
            catch (Exception ex) { wLogger.I.Exception = ex; }
        }

        public void Open()
        {
            // Connects only when not already connected, so calling Open again does not reconnect.
            if (!IsConnected) sClient.Connect(wCommConst.txServerIP, this._port);
        }

        public Boolean IsConnected
        {
            get { return sClient.Connected; }
        }

        public void StartListen()
        {
            Open();
            listeningActive = true;
            // The first Receive runs on its own thread; later ones are issued by
            // sClient_ResponseReceived.
            new Thread(() => sClient.Receive()).Start();
        }

        public void Close()
        {
            listeningActive = false;
            if (sClient != null) sClient.Close(true);
        }
    }
}
