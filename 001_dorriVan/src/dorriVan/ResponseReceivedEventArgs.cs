/*
 * Carries a socket response text and whether the operation failed.
 */
using System;

namespace dorriVan
{
    public class ResponseReceivedEventArgs : EventArgs
    {
        public Boolean isError { get; set; }
        public String response { get; set; }
    }
}
