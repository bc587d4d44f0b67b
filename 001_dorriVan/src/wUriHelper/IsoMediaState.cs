/*
 * Declares media states and a handler delegate that receives a sender and a state.
 */
namespace wUriHelper
{
    public delegate void IsoMediaStateEventHandler(object sender, enIsoMediaState state);

    public enum enIsoMediaState
    {
        Ready, Playing, Recording
    }
}
