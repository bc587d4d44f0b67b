/*
 * Holds the socket settings shared by the clients (ports, server and group addresses, buffer size)
 * and the wire framing. A payload is prefixed with a 4-byte length and, optionally, a one-byte
 * type marker, and received frames must carry the 's' marker.
 */
using System;
using System.Net;
using System.Text;

namespace dorriVan
{
    public class wCommConst
    {
        public const Int32 Port = 55554;
        public static Int32 PortPcCmd;
        public static Int32 PortPcScs;
        public static Int32 PortPhoControllerBgTask;

        static wCommConst()
        {
            PortPcCmd = 55550;
            PortPcScs = 55551;
            PortPhoControllerBgTask = 55552;
            txUdpIpAddress = "224.0.0.2";
            txServerIP = IPAddress.Any.ToString();
            BufferSize = 8192;
        }

        public static String txServerIP { get; set; }
        public static IPAddress ServerIP { get { return System.Net.IPAddress.Parse(txServerIP); } set { txServerIP = value.ToString(); } }

        public static String txUdpIpAddress { get; set; }
        public static IPAddress UdpIpAddress { get { return System.Net.IPAddress.Parse(txUdpIpAddress); } }

        internal static String GetReceivedString(byte[] data)
        {
            // The expected frame is: byte 0 is 's', bytes 1-4 hold the payload length in
            // BitConverter's byte order, and that many UTF-8 bytes follow from offset 5. Any other
            // first byte throws.
            if ((Char)data[0] != 's') throw (new Exception("Incorrect data format."));
            Int32 length = BitConverter.ToInt32(data, 1);
            return Encoding.UTF8.GetString(data, 5, length);
        }

        public static byte[] GetDataToSend(byte[] data, char dataType)
        {
            // A space as dataType omits the marker byte, so a 3-byte payload gives 8 bytes with
            // 's' (marker, length, data) and 7 bytes with ' '.
            int offset = (dataType == ' ') ? 4: 5;
            byte[] lbytes = BitConverter.GetBytes(data.Length);
            byte[] bytes = new byte[data.Length + offset];
            if (offset == 5)
            {
                bytes[0] = (byte)dataType;
                lbytes.CopyTo(bytes, 1);
            }
            else lbytes.CopyTo(bytes, 0);
            
            data.CopyTo(bytes, offset);
            return bytes;
        }

        public static int BufferSize { get; set; }
    }
}
