// Stand-in for Android.Content.ContextWrapper (part the Forms platform stand-in needs; the rest lives beside it).
namespace Android.Content
{
    public partial class ContextWrapper : Context
    {
    }
}
