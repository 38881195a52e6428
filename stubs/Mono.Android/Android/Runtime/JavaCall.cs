// Stand-in extra (no Android counterpart): one call between .NET and the Java side, as JavaSide recorded it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Android.Runtime
{
    public sealed class JavaCall
    {
        internal JavaCall(string className, string methodName, string signature, IReadOnlyList<object> arguments, IJavaObject target, bool isCallback)
        {
            ClassName = className;
            MethodName = methodName;
            Signature = signature;
            Arguments = arguments;
            Target = target;
            IsCallback = isCallback;
        }

        /// <summary>The Java class the method belongs to ("com/solnero/sdk/GALVONIX").</summary>
        public string ClassName { get; }

        /// <summary>The Java method ("trackEvent", "&lt;init&gt;" for a constructor).</summary>
        public string MethodName { get; }

        /// <summary>The JNI signature ("(J)V").</summary>
        public string Signature { get; }

        /// <summary>The arguments as .NET sees them: primitives, strings, peers, lists for arrays, dictionaries for maps.</summary>
        public IReadOnlyList<object> Arguments { get; }

        /// <summary>The managed peer of the object called (null for a static method or an object without one).</summary>
        public IJavaObject Target { get; }

        /// <summary>Whether Java called into .NET (a callback) rather than .NET into Java.</summary>
        public bool IsCallback { get; }

        public override string ToString() => ClassName + "." + MethodName + Signature + " (" + string.Join(", ", Arguments.Select(Format)) + ")";

        static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string text:
                    return "\"" + text + "\"";
                case bool flag:
                    return flag ? "true" : "false";
                case IDictionary map:
                    return "{" + string.Join(", ", map.Keys.Cast<object>().Select(k => Format(k) + "=" + Format(map[k]))) + "}";
                case IList list:
                    return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
                default:
                    return value.ToString();
            }
        }
    }
}
