/*
 * Holds a native pointer inside a HandleRef, and getCPtr turns a null wrapper into a zero handle
 * instead of passing null on.
 */
namespace mixpanel.detail {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_std__wstring {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_std__wstring(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_std__wstring() {
    // The parameterless constructor holds no native object, only a zero pointer.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_std__wstring obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
