/*
 * Wraps a native pointer in a HandleRef; getCPtr gives a zero handle for a null wrapper, so native
 * calls never see a null object.
 */
namespace mixpanel.detail {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_Value {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_Value(IntPtr cPtr, bool futureUse) {
    // The HandleRef ties the pointer to this wrapper, which stays alive while the handle is in
    // use.
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_Value() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_Value obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
