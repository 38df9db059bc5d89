/*
 * Wraps a native pointer in a HandleRef so it can be passed to native calls. getCPtr returns a
 * zero handle for a null wrapper, and the protected constructor also starts from a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace mixpanel.detail
{
    public class SWIGTYPE_p_std__wstring
    {
        private HandleRef swigCPtr;

        internal SWIGTYPE_p_std__wstring(IntPtr cPtr, bool futureUse)
        {
            // HandleRef keeps this wrapper from being collected while a native call is using the
            // pointer. The bool argument is ignored.
            swigCPtr = new HandleRef(this, cPtr);
        }

        protected SWIGTYPE_p_std__wstring()
        {
            swigCPtr = new HandleRef(null, IntPtr.Zero);
        }

        internal static HandleRef getCPtr(SWIGTYPE_p_std__wstring obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }
    }
}
