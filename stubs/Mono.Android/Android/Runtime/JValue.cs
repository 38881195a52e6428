// Stand-in for Android.Runtime.JValue: one JNI argument (a primitive or an object reference), read back after the call's signature.
using System;

namespace Android.Runtime
{
    public struct JValue
    {
        readonly long _bits;

        public JValue(bool value)
        {
            _bits = value ? 1 : 0;
        }

        public JValue(int value)
        {
            _bits = value;
        }

        public JValue(long value)
        {
            _bits = value;
        }

        public JValue(IntPtr value)
        {
            _bits = (long)value;
        }

        public JValue(IJavaObject value)
        {
            _bits = value == null ? 0 : (long)value.Handle;
        }

        internal long Bits => _bits;
    }
}
