// Stand-in for Android.Content.Context (part the Forms platform stand-in needs; the rest lives beside it).
namespace Android.Content
{
    public partial class Context
    {
    }
}
