// Stand-in for Android.Runtime.RegisterAttribute: the Java name (and JNI signature and connector) a managed type or member is bound to.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }

        public string Signature { get; }

        /// <summary>For a member, the handler Java calls it through ("Handler[:Type, Assembly]"); for an interface, its invoker type.</summary>
        public string Connector { get; }

        public bool DoNotGenerateAcw { get; set; }
    }
}
