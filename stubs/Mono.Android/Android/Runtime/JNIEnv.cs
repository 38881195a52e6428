// Stand-in for Android.Runtime.JNIEnv: the JNI functions a binding calls; each goes to the Java side stand-in (JavaSide), every method call through its one recording path.
using System;

namespace Android.Runtime
{
    public static unsafe class JNIEnv
    {
        public static IntPtr FindClass(string classname) => JavaSide.FindClass(classname);

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
                cachedJniClassHandle = FindClass(classname);
            return cachedJniClassHandle;
        }

        /// <summary>
        /// Method, static method and field IDs all come from the same MemberId call, with nothing
        /// passed to tell instance from static or method from field, unlike JNI, which keeps them
        /// apart.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => JavaSide.MemberId(kls, name, signature);

        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) => JavaSide.MemberId(kls, name, signature);

        public static IntPtr GetFieldID(IntPtr kls, string name, string signature) => JavaSide.MemberId(kls, name, signature);

        public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature) => JavaSide.MemberId(kls, name, signature);

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => JavaSide.Invoke(jobject, jmethod, null);

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaSide.Invoke(jobject, jmethod, parms);

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => (int)JavaSide.Invoke(jobject, jmethod, null);

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (int)JavaSide.Invoke(jobject, jmethod, parms);

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => JavaSide.Invoke(jobject, jmethod, null) != 0;

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaSide.Invoke(jobject, jmethod, parms) != 0;

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => (IntPtr)JavaSide.Invoke(jobject, jmethod, null);

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (IntPtr)JavaSide.Invoke(jobject, jmethod, parms);

        /// <summary>
        /// The jclass argument is ignored in every nonvirtual call, so these go through the same
        /// Invoke path as virtual calls and don't pick that class's implementation as JNI does.
        /// </summary>
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => JavaSide.Invoke(jobject, jmethod, null);

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => JavaSide.Invoke(jobject, jmethod, parms);

        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (int)JavaSide.Invoke(jobject, jmethod, null);

        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => (int)JavaSide.Invoke(jobject, jmethod, parms);

        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => JavaSide.Invoke(jobject, jmethod, null) != 0;

        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (IntPtr)JavaSide.Invoke(jobject, jmethod, null);

        public static int CallStaticIntMethod(IntPtr jclass, IntPtr jmethod) => (int)JavaSide.Invoke(jclass, jmethod, null);

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => (IntPtr)JavaSide.Invoke(jclass, jmethod, parms);

        /// <summary>Allocates an object of the class; FinishCreateInstance runs (and records) its constructor.</summary>
        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId) => JavaSide.NewObject(jclass);

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => JavaSide.NewObject(jclass);

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature) => JavaSide.NewObject(type);

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) => JavaSide.NewObject(type);

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId) => JavaSide.Invoke(instance, constructorId, null);

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => JavaSide.Invoke(instance, constructorId, constructorParameters);

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature) => FinishCreateInstance(instance, jniCtorSignature, null);

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) =>
            JavaSide.Invoke(instance, GetMethodID(GetObjectClass(instance), "<init>", jniCtorSignature), constructorParameters);

        public static IntPtr GetObjectField(IntPtr jobject, IntPtr jfieldID) => JavaSide.GetField(jobject, jfieldID);

        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) => JavaSide.GetField(jclass, jfieldID);

        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val) => JavaSide.SetField(jobject, jfieldID, val);

        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, IntPtr val) => JavaSide.SetField(jclass, jfieldID, val);

        public static IntPtr NewString(string text) => JavaSide.NewString(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer) => JavaSide.GetString(value, transfer);

        public static IntPtr NewArray<T>(T[] array) => JavaSide.NewArray(array);

        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
            // A null dest is skipped silently here, while Mono.Android's CopyArray throws
            // ArgumentNullException.
            if (src != IntPtr.Zero && dest != null)
                JavaSide.ArrayElements<T>(src).CopyTo(dest);
        }

        public static IntPtr GetObjectClass(IntPtr jobject) => JavaSide.GetObjectClass(jobject);

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => JavaSide.IsInstanceOf(obj, clazz);

        public static string GetClassNameFromInstance(IntPtr jobject) => JavaSide.GetClassName(jobject);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => JavaSide.ToLocalHandle(value);

        public static IntPtr NewGlobalRef(IntPtr jobject) => JavaSide.NewReference(jobject);

        /// <summary>
        /// Global and local references are not told apart; both go to the same JavaSide deletion.
        /// </summary>
        public static void DeleteGlobalRef(IntPtr jobject) => JavaSide.DeleteReference(jobject);

        public static void DeleteLocalRef(IntPtr jobject) => JavaSide.DeleteReference(jobject);
    }
}
