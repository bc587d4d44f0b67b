/*
 * Splits a received text message into a bracketed command prefix and the text after it, and wraps
 * the result as event data.
 */
using System;

namespace dorriVan
{
    public class MsgCommand
    {
        public String Command { get; set; }
        public String Text { get; set; }
        public String FullText { get; set; }

        public static MsgCommand GetCommand(String text)
        {
            MsgCommand rCommand = new MsgCommand();
            // The text is split after the first ']': "[RUN]abc" gives Command "[RUN]" and Text
            // "abc". With no ']' IndexOf is -1, so Command is empty and Text is the whole string.
            Int32 endPos = text.IndexOf("]");
            rCommand.Command = text.Substring(0, endPos + 1);
            rCommand.Text = text.Substring(endPos + 1, text.Length - endPos - 1);
            rCommand.FullText = text;
            return rCommand;
        }
    }

    public class MsgCommandEventArgs : EventArgs
    {
        public MsgCommandEventArgs(MsgCommand msgCommand)
        {
            MsgCommand = msgCommand;
        }
        public MsgCommand MsgCommand { get; set; }
    }
}
