/*
 * Checks the communication library's framing and command parsing, then runs its sync client
 * against a loopback TcpListener. A frame is a one-byte marker, a four-byte little-endian length,
 * then the data. The client test checks the exact bytes sent for a message. It also checks that a
 * framed reply comes back as a MsgCommand event.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using dorriVan;
using Xunit;

namespace Tests.Library
{
    public class CommTests
    {
        [Fact]
        public void A_frame_is_the_marker_the_length_and_the_data_or_without_marker_for_a_space()
        {
            var data = new byte[] { 7, 8, 9 };
            // Three data bytes with marker 's' give 's', the length 3 as 3,0,0,0, then 7,8,9:
            // eight bytes. The space marker drops the marker byte, giving seven.
            Assert.Equal(new byte[] { (byte)'s', 3, 0, 0, 0, 7, 8, 9 }, wCommConst.GetDataToSend(data, 's'));
            Assert.Equal(new byte[] { 3, 0, 0, 0, 7, 8, 9 }, wCommConst.GetDataToSend(data, ' '));
        }

        [Theory]
        [InlineData("[RUN]abc", "[RUN]", "abc")]
        [InlineData("abc", "", "abc")]
        public void A_message_splits_after_its_first_bracket(string text, string command, string rest)
        {
            // "[RUN]abc" splits into command "[RUN]" and text "abc". Text without a bracket gives
            // an empty command and keeps all of it as the text. FullText always equals the input.
            var m = MsgCommand.GetCommand(text);
            Assert.Equal(command, m.Command);
            Assert.Equal(rest, m.Text);
            Assert.Equal(text, m.FullText);
        }

        [Fact]
        public void The_sync_client_sends_framed_text_and_raises_each_framed_reply_as_a_command()
        {
            // Port 0 lets the system pick a free port, which is then handed to the client.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // The client's server address is the static txServerIP, set before the client is made.
            wCommConst.txServerIP = "127.0.0.1";
            var client = new wSyncClient(((IPEndPoint)server.LocalEndpoint).Port);
            MsgCommand got = null;
            var received = new ManualResetEventSlim();
            client.MsgCommandReceived += (s, e) => { got = e.MsgCommand; received.Set(); };
            try
            {
                client.StartListen();
                using (var peer = server.AcceptTcpClient())
                {
                    var net = peer.GetStream();
                    net.ReadTimeout = 10000;
                    client.Send("hello");
                    // Ten bytes are expected: the marker, four length bytes and the five bytes of
                    // "hello".
                    var buf = new byte[10];
                    int n = 0;
                    while (n < buf.Length) n += net.Read(buf, n, buf.Length - n);
                    Assert.Equal(wCommConst.GetDataToSend(Encoding.UTF8.GetBytes("hello"), 's'), buf);

                    var reply = wCommConst.GetDataToSend(Encoding.UTF8.GetBytes("[CMD]hi"), 's');
                    net.Write(reply, 0, reply.Length);
                    // The reply is raised as an event by the client, so the test waits up to 10 s
                    // for it before checking the parsed command and text.
                    Assert.True(received.Wait(10000));
                    Assert.Equal("[CMD]", got.Command);
                    Assert.Equal("hi", got.Text);
                }
            }
            finally { client.Close(); server.Stop(); }
        }
    }
}
