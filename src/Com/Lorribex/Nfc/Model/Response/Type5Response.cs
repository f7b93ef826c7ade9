/*
 * Binds the byte-array and exception constructors of a Java response type, creating the Java peer
 * through JNI whenever the managed object is built directly.
 */
using System;
using Android.Runtime;
using Android.Nfc;
using Java.Interop;

namespace Com.Lorribex.Nfc.Model.Response
{
public partial class Type5Response {

    /// <summary>
	/// Initializes a new instance of the <see cref="T:Com.Lorribex.Nfc.Model.Response.Type5Response"/> class.
	/// </summary>
	/// <param name="data">Data.</param>
	[Register (".ctor", "([B)V", "")]
	public unsafe Type5Response (byte[] data) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{

		// The early return covers objects whose Java peer already exists, so no duplicate peer is
		// created.
		if (Handle != IntPtr.Zero)
			return;

		IntPtr native_data = JNIEnv.NewArray (data);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (native_data);
			var __r = _members.InstanceMethods.StartCreateInstance ("([B)V", GetType (), __args);
			// The object takes ownership of the local reference returned by the Java constructor.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("([B)V", this, __args);
		} finally {
			if (data != null) {
				// Any changes the Java side made to the array are written back into data before
				// the local reference is freed.
				JNIEnv.CopyArray (native_data, data);
				JNIEnv.DeleteLocalRef (native_data);
			}

			GC.KeepAlive (data);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:Com.Lorribex.Nfc.Model.Response.Type5Response"/> class.
	/// </summary>
	/// <param name="exception">Exception.</param>
	[Register (".ctor", "(Ljava/lang/Exception;)V", "")]
	public unsafe Type5Response (global::Java.Lang.Exception exception) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{

		if (Handle != IntPtr.Zero)
			return;

		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (exception == null ? IntPtr.Zero : ((global::Java.Lang.Throwable)exception).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/Exception;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/Exception;)V", this, __args);
		} finally {
			// Only the raw handle went to JNI, so the exception is kept reachable until the
			// constructor call has finished.
			global::System.GC.KeepAlive (exception);
		}
	}
}

}
