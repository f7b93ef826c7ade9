/*
 * Binds two Java constructors, one taking bytes and one taking an exception, so that building this
 * managed object also builds its Java peer through JNI and stores that peer's handle.
 */
using System;
using Android.Runtime;
using Android.Nfc;
using Java.Interop;

namespace Com.Lorribex.Nfc.Model.Response
{
public partial class Type4Response {

    /// <summary>
	/// Initializes a new instance of the <see cref="T:Com.Lorribex.Nfc.Model.Response.Type4Response"/> class.
	/// </summary>
	/// <param name="data">Data.</param>
	[Register (".ctor", "([B)V", "")]
	public unsafe Type4Response (byte[] data) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{

		// A non-zero handle means a Java peer already exists for this object, so a second one is
		// not created.
		if (Handle != IntPtr.Zero)
			return;

		// The managed bytes are copied into a new Java array, which becomes the Java constructor's
		// only argument.
		IntPtr native_data = JNIEnv.NewArray (data);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (native_data);
			var __r = _members.InstanceMethods.StartCreateInstance ("([B)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("([B)V", this, __args);
		} finally {
			if (data != null) {
				// The Java array is copied back into the managed array and its local reference is
				// released; both steps are skipped when data is null.
				JNIEnv.CopyArray (native_data, data);
				JNIEnv.DeleteLocalRef (native_data);
			}

			GC.KeepAlive (data);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:Com.Lorribex.Nfc.Model.Response.Type4Response"/> class.
	/// </summary>
	/// <param name="exception">Exception.</param>
	[Register (".ctor", "(Ljava/lang/Exception;)V", "")]
	public unsafe Type4Response (global::Java.Lang.Exception exception) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{

		if (Handle != IntPtr.Zero)
			return;

		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null exception is passed to Java as a null reference instead of reading its
			// handle.
			__args [0] = new JniArgumentValue (exception == null ? IntPtr.Zero : ((global::Java.Lang.Throwable)exception).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/Exception;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/Exception;)V", this, __args);
		} finally {
			global::System.GC.KeepAlive (exception);
		}
	}
}
}
