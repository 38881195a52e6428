// Stand-in extra (no Android counterpart): the Java side of JNI (the Java SDK and framework objects a binding reaches). It keeps the objects, classes, ids and fields JNIEnv hands out, records every call into Java (class, method, signature, arguments; also shown through DeviceRecorder) and answers it with a default, and lets the host or a test have Java call back into a managed object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Android.Runtime
{
    public static class JavaSide
    {
        const string StringClass = "java/lang/String";

        /// <summary>A Java object: its class, what a string, array or map holds, its fields and its managed peer.</summary>
        sealed class Instance
        {
            public string ClassName;
            public object Value;
            public IJavaObject Peer;
            public readonly Dictionary<IntPtr, object> Fields = new Dictionary<IntPtr, object>();
        }

        sealed class Member
        {
            public string ClassName;
            public string Name;
            public string Signature;
        }

        static readonly object Gate = new object();
        static readonly Dictionary<IntPtr, Instance> References = new Dictionary<IntPtr, Instance>();
        static readonly Dictionary<string, IntPtr> Classes = new Dictionary<string, IntPtr>();
        static readonly List<Member> Members = new List<Member>();
        static readonly List<JavaCall> Recorded = new List<JavaCall>();
        static long _lastReference;

        /// <summary>Every call made so far between .NET and the Java side, oldest first.</summary>
        public static IReadOnlyList<JavaCall> Calls
        {
            get
            {
                lock (Gate)
                    return Recorded.ToList();
            }
        }

        /// <summary>
        /// Java calling <paramref name="method"/> (its Java name) of a managed object it was handed, as the Java side of
        /// an Android callable wrapper does: through the handler its Register connector names. Returns what the method returns.
        /// </summary>
        public static object CallBack(IJavaObject target, string method, params object[] args)
        {
            MethodInfo bound = RegisteredMethods(target.GetType()).FirstOrDefault(m => m.GetCustomAttribute<RegisterAttribute>().Name == method)
                ?? throw new MissingMethodException(target.GetType().FullName, method);
            RegisterAttribute register = bound.GetCustomAttribute<RegisterAttribute>();
            Record(new JavaCall(JavaName(bound.DeclaringType), method, register.Signature, args, target, true));

            string[] connector = register.Connector.Split(':', 2);
            Type handlerType = connector.Length > 1 ? Type.GetType(connector[1].Replace('/', '+'), true) : bound.DeclaringType;
            var handler = (Delegate)handlerType.GetMethod(connector[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).Invoke(null, null);
            List<string> types = ParameterTypes(register.Signature);
            // Handlers take the JNIEnv pointer and the object's handle ahead of the Java
            // arguments, as JNI native methods do; the JNIEnv pointer is zero in this stub.
            var native = new List<object> { IntPtr.Zero, target.Handle };
            var locals = new List<IntPtr>();
            for (int i = 0; i < types.Count; i++)
                native.Add(ToNative(types[i], args[i], locals));
            try
            {
                object result = handler.DynamicInvoke(native.ToArray());
                return ReturnType(register.Signature) == "L" + StringClass + ";" ? GetString((IntPtr)result, JniHandleOwnership.TransferLocalRef) : result;
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                locals.ForEach(DeleteReference);
            }
        }

        /// <summary>The one path of every call into Java (methods and constructors): recorded, then answered with a default.</summary>
        internal static unsafe long Invoke(IntPtr self, IntPtr methodId, JValue* args)
        {
            JavaCall call;
            long answer;
            lock (Gate)
            {
                // A method id here is its position in Members plus one, not an opaque JNI pointer,
                // so cast back to int it indexes the list.
                Member member = Members[(int)methodId - 1];
                List<string> types = ParameterTypes(member.Signature);
                var values = new object[types.Count];
                for (int i = 0; i < types.Count; i++)
                    values[i] = Read(types[i], args[i].Bits);
                References.TryGetValue(self, out Instance target);
                call = new JavaCall(member.ClassName, member.Name, member.Signature, values, target?.Peer, false);
                answer = DefaultAnswer(ReturnType(member.Signature));
            }
            Record(call);
            return answer;
        }

        static void Record(JavaCall call)
        {
            lock (Gate)
                Recorded.Add(call);
            DeviceRecorder.Record((call.IsCallback ? "java calls back: " : "java: ") + call);
        }

        /// <summary>Nothing for void, 0 and false for primitives, null for strings and arrays, a new object of the class for any other object.</summary>
        static long DefaultAnswer(string returnType)
        {
            if (returnType[0] != 'L' || returnType == "L" + StringClass + ";")
                return 0;
            return (long)NewReference(new Instance { ClassName = returnType.Substring(1, returnType.Length - 2) });
        }

        static object Read(string type, long bits)
        {
            switch (type[0])
            {
                case 'Z':
                    return bits != 0;
                case 'J':
                    return bits;
                case 'L':
                case '[':
                    return bits == 0 ? null : ValueOf(References[(IntPtr)bits]);
                default:
                    return (int)bits;
            }
        }

        /// <summary>What a Java object is on the .NET side: its peer, a string's text, an array's or map's elements.</summary>
        static object ValueOf(Instance instance)
        {
            if (instance == null)
                return null;
            if (instance.Peer != null)
                return instance.Peer;
            switch (instance.Value)
            {
                case string text:
                    return text;
                case object[] elements:
                    return elements.Select(e => e is Instance i ? ValueOf(i) : e).ToList();
                case KeyValuePair<object, object>[] pairs:
                    return pairs.ToDictionary(p => ValueOf((Instance)p.Key), p => p.Value is Instance i ? ValueOf(i) : p.Value);
                default:
                    return instance.ClassName + "@" + instance.GetHashCode().ToString("x");
            }
        }

        static object ToNative(string type, object value, List<IntPtr> locals)
        {
            if (type[0] != 'L' && type[0] != '[')
                return value;
            IntPtr handle = value is string text ? NewString(text) : ToLocalHandle((IJavaObject)value);
            locals.Add(handle);
            return handle;
        }

        internal static List<string> ParameterTypes(string signature)
        {
            var types = new List<string>();
            int i = 1;
            while (signature[i] != ')')
            {
                int start = i;
                while (signature[i] == '[')
                    i++;
                if (signature[i] == 'L')
                    i = signature.IndexOf(';', i);
                i++;
                types.Add(signature.Substring(start, i - start));
            }
            return types;
        }

        static string ReturnType(string signature) => signature.Substring(signature.IndexOf(')') + 1);

        static IEnumerable<MethodInfo> RegisteredMethods(Type type)
        {
            var types = new List<Type>();
            for (Type t = type; t != null; t = t.BaseType)
                types.Add(t);
            types.AddRange(type.GetInterfaces());
            return types.SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.GetCustomAttribute<RegisterAttribute>() != null);
        }

        /// <summary>The Java class of a managed type: the one it is bound to, else the callable wrapper made for it.</summary>
        static string JavaName(Type type) => type.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? type.FullName.Replace('.', '/').Replace('+', '_');

        static bool IsOfJavaClass(Type type, string className)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.GetCustomAttribute<RegisterAttribute>(false)?.Name == className)
                    return true;
            return type.GetInterfaces().Any(i => i.GetCustomAttribute<RegisterAttribute>(false)?.Name == className);
        }

        static IntPtr NewReference(Instance instance)
        {
            lock (Gate)
            {
                // Handles are consecutive numbers from 1, and every new reference gets its own,
                // even to the same object; local and global references are not told apart.
                var handle = (IntPtr)(++_lastReference);
                References[handle] = instance;
                return handle;
            }
        }

        static Instance InstanceOf(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (Gate)
                return References.TryGetValue(handle, out Instance instance) ? instance : throw new ArgumentException("Not a live JNI reference: " + handle);
        }

        // Peers

        internal static IntPtr NewPeer(IJavaObject peer) => NewReference(new Instance { ClassName = JavaName(peer.GetType()), Peer = peer });

        /// <summary>The handle a peer keeps for the Java object <paramref name="value"/> refers to (its own reference unless it takes <paramref name="value"/> over).</summary>
        internal static IntPtr Adopt(IJavaObject peer, IntPtr value, JniHandleOwnership transfer)
        {
            Instance instance = InstanceOf(value);
            if (instance == null)
                return IntPtr.Zero;
            lock (Gate)
                instance.Peer ??= peer;
            // With DoNotTransfer the peer gets a fresh handle, otherwise it keeps the caller's
            // one; Mono.Android gives a peer a global reference of its own either way.
            return transfer == JniHandleOwnership.DoNotTransfer ? NewReference(instance) : value;
        }

        internal static void Release(IJavaObject peer, IntPtr handle)
        {
            lock (Gate)
                if (References.Remove(handle, out Instance instance) && instance.Peer == peer)
                    instance.Peer = null;
        }

        internal static object GetPeer(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            Instance instance = InstanceOf(handle);
            if (instance == null)
                return null;
            if (instance.Peer != null)
            {
                if (transfer != JniHandleOwnership.DoNotTransfer)
                    DeleteReference(handle);
                return instance.Peer;
            }
            // The peer's type comes only from the requested type (the invoker its Connector names
            // for an interface, the type's name plus Invoker for an abstract class), not from the
            // Java object's own class as Mono.Android would find it.
            Type peerType = type;
            if (type.IsInterface)
                peerType = type.Assembly.GetType(type.GetCustomAttribute<RegisterAttribute>(false)?.Connector?.Replace('/', '+') ?? "");
            else if (type.IsAbstract)
                peerType = type.Assembly.GetType(type.FullName + "Invoker");
            if (peerType == null)
                throw new NotSupportedException("No managed type wraps a " + instance.ClassName + " as " + type.FullName);
            return Activator.CreateInstance(peerType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
        }

        // The JNI functions JNIEnv hands on

        internal static IntPtr FindClass(string name)
        {
            lock (Gate)
            {
                // Each class name gets one cached handle, and DeleteReference leaves it alone,
                // unlike JNI's FindClass, which returns a new local reference on every call.
                if (!Classes.TryGetValue(name, out IntPtr handle))
                    Classes[name] = handle = NewReference(new Instance { ClassName = "java/lang/Class", Value = name });
                return handle;
            }
        }

        internal static IntPtr MemberId(IntPtr jclass, string name, string signature)
        {
            var className = (string)InstanceOf(jclass).Value;
            lock (Gate)
            {
                int index = Members.FindIndex(m => m.ClassName == className && m.Name == name && m.Signature == signature);
                if (index < 0)
                {
                    Members.Add(new Member { ClassName = className, Name = name, Signature = signature });
                    index = Members.Count - 1;
                }
                return (IntPtr)(index + 1);
            }
        }

        internal static IntPtr NewObject(string className) => NewReference(new Instance { ClassName = className });

        internal static IntPtr NewObject(IntPtr jclass) => NewObject((string)InstanceOf(jclass).Value);

        internal static IntPtr NewObject(Type type) => NewObject(JavaName(type));

        internal static IntPtr GetObjectClass(IntPtr handle) => FindClass(InstanceOf(handle).ClassName);

        internal static string GetClassName(IntPtr handle) => InstanceOf(handle).ClassName.Replace('/', '.');

        internal static bool IsInstanceOf(IntPtr handle, IntPtr jclass)
        {
            Instance instance = InstanceOf(handle);
            var className = (string)InstanceOf(jclass).Value;
            // Only the exact class name, or a Register name on the peer's managed types and
            // interfaces, matches; Java superclasses are not checked, and a zero handle throws,
            // where JNI answers true for null.
            return instance.ClassName == className || (instance.Peer != null && IsOfJavaClass(instance.Peer.GetType(), className));
        }

        internal static IntPtr NewString(string text) => text == null ? IntPtr.Zero : NewReference(new Instance { ClassName = StringClass, Value = text });

        internal static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            var text = InstanceOf(handle)?.Value as string;
            if (transfer != JniHandleOwnership.DoNotTransfer)
                DeleteReference(handle);
            return text;
        }

        internal static string TextOf(IntPtr handle)
        {
            lock (Gate)
                return References.TryGetValue(handle, out Instance instance) ? instance.Value as string : null;
        }

        internal static IntPtr NewReference(IntPtr handle) => handle == IntPtr.Zero ? IntPtr.Zero : NewReference(InstanceOf(handle));

        internal static IntPtr ToLocalHandle(IJavaObject value) => value == null ? IntPtr.Zero : NewReference(value.Handle);

        internal static void DeleteReference(IntPtr handle)
        {
            lock (Gate)
                if (!Classes.ContainsValue(handle))
                    References.Remove(handle);
        }

        internal static IntPtr GetField(IntPtr self, IntPtr fieldId)
        {
            Instance instance = InstanceOf(self);
            lock (Gate)
                return instance.Fields.TryGetValue(fieldId, out object value) && value is Instance held ? NewReference(held) : IntPtr.Zero;
        }

        internal static void SetField(IntPtr self, IntPtr fieldId, IntPtr value)
        {
            Instance instance = InstanceOf(self);
            Instance held = InstanceOf(value);
            lock (Gate)
                instance.Fields[fieldId] = held;
        }

        // Arrays and maps

        internal static IntPtr NewArray(IEnumerable elements) =>
            elements == null ? IntPtr.Zero : NewReference(new Instance { ClassName = "[Ljava/lang/Object;", Value = elements.Cast<object>().Select(ToJava).ToArray() });

        internal static List<T> ArrayElements<T>(IntPtr handle)
        {
            var elements = (object[])InstanceOf(handle).Value;
            return elements.Select(e => (T)FromJava(e, typeof(T))).ToList();
        }

        /// <summary>
        /// Each map becomes a java/util/HashMap snapshot; strings and peers turn into Java objects,
        /// while numbers and other values stay .NET values instead of boxed Java objects such as
        /// java.lang.Integer.
        /// </summary>
        internal static IntPtr NewMap<TKey, TValue>(IDictionary<TKey, TValue> pairs) =>
            pairs == null ? IntPtr.Zero : NewReference(new Instance { ClassName = "java/util/HashMap", Value = pairs.Select(p => new KeyValuePair<object, object>(ToJava(p.Key), ToJava(p.Value))).ToArray() });

        internal static Dictionary<TKey, TValue> MapPairs<TKey, TValue>(IntPtr handle)
        {
            var pairs = InstanceOf(handle).Value as KeyValuePair<object, object>[] ?? new KeyValuePair<object, object>[0];
            return pairs.ToDictionary(p => (TKey)FromJava(p.Key, typeof(TKey)), p => (TValue)FromJava(p.Value, typeof(TValue)));
        }

        static object ToJava(object value)
        {
            switch (value)
            {
                case string text:
                    return new Instance { ClassName = StringClass, Value = text };
                case IJavaObject peer:
                    return InstanceOf(peer.Handle);
                default:
                    return value;
            }
        }

        static object FromJava(object value, Type type)
        {
            if (!(value is Instance instance))
                return value;
            if (type == typeof(string))
                return instance.Value as string;
            return GetPeer(NewReference(instance), JniHandleOwnership.TransferLocalRef, type);
        }
    }
}
