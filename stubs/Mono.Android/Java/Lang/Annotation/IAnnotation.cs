// Stand-in for Java.Lang.Annotation.IAnnotation: the interface every Java annotation type extends.
using Android.Runtime;

namespace Java.Lang.Annotation
{
    public interface IAnnotation : IJavaObject
    {
    }
}
