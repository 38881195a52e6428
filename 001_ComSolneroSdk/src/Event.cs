using Android.Runtime;

namespace Com.Solnero.Sdk
{
    public partial class Event
    {
    }
}
