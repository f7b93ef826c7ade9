/*
 * Lets C# code drive a Java NFC Type 2 tag object: reading its info, version, signature, single
 * pages, whole memory and NDEF records, authenticating with a password, writing a page and sending
 * raw commands. Each public member turns its arguments into JNI values, calls the Java method
 * named by its name-and-signature string through the shared _members table, and wraps the returned
 * Java reference as a managed object or array. The static n_ methods run the other way: when Java
 * calls one of these methods on an object that has a managed peer, they find that peer, call the
 * C# member and marshal its result back. The Get...Handler methods give those n_ methods to the
 * runtime as delegates, made once and then cached in the matching cb_ fields.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace Com.Lorribex.Nfc.Tag
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']"
	[global::Android.Runtime.Register ("com/lorribex/nfc/tag/Type2Tag", DoNotGenerateAcw=true)]
	public class Type2Tag : global::Com.Lorribex.Nfc.Tag.NfcTag
	{
		/// <summary>
		/// Hides the inherited class_ref, so code asking this type for its JNI class gets the
		/// Type2Tag Java class, not the base class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this type's own _members makes inherited JNI helpers resolve method IDs
		/// against the Type2Tag Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this gives the Java class and managed type that the runtime
		/// compares against an object's actual type to tell a plain Type2Tag from a managed
		/// subclass.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists; transfer says whether
		/// this instance takes over the reference and must release it, or only borrows it.
		/// </summary>
		protected Type2Tag (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/constructor[@name='Type2Tag' and count(parameter)=2 and parameter[1][@type='android.nfc.Tag'] and parameter[2][@type='com.lorribex.nfc.tag.TagInfo']]"
		[Register (".ctor", "(Landroid/nfc/Tag;Lcom/lorribex/nfc/tag/TagInfo;)V", "")]
		public unsafe Type2Tag (global::Android.Nfc.Tag? tag, global::Com.Lorribex.Nfc.Tag.TagInfo? info) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call leaves Handle empty; if it is already set, this managed instance was
			// attached to an existing Java object, so no second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Two slots, one per Java constructor parameter, in the order of the signature
				// string; stackalloc memory ends with this call, so it is never stored.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null tag or info goes to Java as a null reference, that is a zero handle.
				__args [0] = new JniArgumentValue ((tag == null) ? IntPtr.Zero : ((global::Java.Lang.Object) tag).Handle);
				__args [1] = new JniArgumentValue ((info == null) ? IntPtr.Zero : info.Handle);
				// GetType() is passed instead of typeof(Type2Tag), so a managed subclass gets an
				// instance of its own registered Java class. Start allocates the object, SetHandle
				// adopts the returned reference, and Finish runs the Java constructor with the
				// same arguments. The handle is set between the two so that the Java object is
				// already tied to this instance when its constructor runs.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/nfc/Tag;Lcom/lorribex/nfc/tag/TagInfo;)V", GetType (), __args);
				// TransferLocalRef hands the local reference from StartCreateInstance to this
				// instance, so it is not deleted separately here.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/nfc/Tag;Lcom/lorribex/nfc/tag/TagInfo;)V", this, __args);
			} finally {
				// Keeps the tag and info wrappers reachable until the JNI calls finish, so a
				// collection cannot finalize them and release the Java references whose raw
				// handles sit in __args.
				global::System.GC.KeepAlive (tag);
				global::System.GC.KeepAlive (info);
			}
		}

		/// <summary>
		/// Delegate for the Java-to-managed path of getTagInfo; stays null until
		/// GetGetTagInfoHandler first runs, then is reused.
		/// </summary>
		static Delegate? cb_getTagInfo;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on TagInfo, so the runtime calls it when binding the
		/// Java method to managed code; CreateDelegate wraps n_GetTagInfo so the runtime's
		/// exception handling surrounds the managed call.
		/// </summary>
		static Delegate GetGetTagInfoHandler ()
		{
			if (cb_getTagInfo == null)
				cb_getTagInfo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetTagInfo);
			return cb_getTagInfo;
		}

		/// <summary>
		/// DoNotTransfer because the this reference belongs to the calling Java frame;
		/// ToLocalJniHandle returns the managed result as a new local reference for Java to own.
		/// </summary>
		static IntPtr n_GetTagInfo (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.TagInfo);
		}
#pragma warning restore 0169

		/// <summary>
		/// The getter asks Java for the value on every read; no copy is kept on the managed side.
		/// </summary>
		public override unsafe global::Com.Lorribex.Nfc.Tag.TagInfo TagInfo {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='getTagInfo' and count(parameter)=0]"
			[Register ("getTagInfo", "()Lcom/lorribex/nfc/tag/TagInfo;", "GetGetTagInfoHandler")]
			get {
				const string __id = "getTagInfo.()Lcom/lorribex/nfc/tag/TagInfo;";
				// The virtual invoke calls Java nonvirtually when this object is a managed
				// subclass, so an override that reads base.TagInfo reaches the Java code instead
				// of looping back through n_GetTagInfo.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef lets GetObject release the returned local reference after
				// finding or creating its wrapper; the ! only silences the nullable warning, so a
				// null Java result still yields null.
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.TagInfo> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Cached delegate for the getVersion callback, filled on first use by
		/// GetGetVersionHandler.
		/// </summary>
		static Delegate? cb_getVersion;
#pragma warning disable 0169
		static Delegate GetGetVersionHandler ()
		{
			if (cb_getVersion == null)
				cb_getVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetVersion);
			return cb_getVersion;
		}

		/// <summary>
		/// Same path as n_GetTagInfo, but reads the managed Version, which may be a subclass
		/// override.
		/// </summary>
		static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Version);
		}
#pragma warning restore 0169

		/// <summary>
		/// Like TagInfo, each read makes a new Java call to getVersion.
		/// </summary>
		public unsafe virtual global::Com.Lorribex.Nfc.Model.Data Version {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='getVersion' and count(parameter)=0]"
			[Register ("getVersion", "()Lcom/lorribex/nfc/model/Data;", "GetGetVersionHandler")]
			get {
				const string __id = "getVersion.()Lcom/lorribex/nfc/model/Data;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Cached delegate for the nfcPWAuth callback.
		/// </summary>
		static Delegate? cb_nfcPWAuth_arrayB;
#pragma warning disable 0169
		static Delegate GetNfcPWAuth_arrayBHandler ()
		{
			if (cb_nfcPWAuth_arrayB == null)
				cb_nfcPWAuth_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_NfcPWAuth_arrayB);
			return cb_nfcPWAuth_arrayB;
		}

		/// <summary>
		/// Java-to-managed path for nfcPWAuth: the Java byte array is copied into a new managed
		/// array, the managed method runs, and its contents are then copied back, so changes an
		/// override makes to password reach the Java caller.
		/// </summary>
		static IntPtr n_NfcPWAuth_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_password)
		{
			global::Com.Lorribex.Nfc.Tag.Type2Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[] password = (byte[]) JNIEnv.GetArray (native_password, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.NfcPWAuth (password));
			// The copy back is skipped when GetArray gave no managed array.
			if (password != null)
				JNIEnv.CopyArray (password, native_password);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='nfcPWAuth' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("nfcPWAuth", "([B)Lcom/lorribex/nfc/model/Data;", "GetNfcPWAuth_arrayBHandler")]
		public unsafe virtual global::Com.Lorribex.Nfc.Model.Data NfcPWAuth (byte[] password)
		{
			// NewArray copies password into a new Java byte array; this method owns that local
			// reference and deletes it in finally.
			IntPtr native_password = JNIEnv.NewArray (password);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_password);
				const string __id = "nfcPWAuth.([B)Lcom/lorribex/nfc/model/Data;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// The Java array's contents are copied back first, so a Java method that edits the
				// buffer in place also changes the caller's array; only then is the local
				// reference deleted.
				if (password != null) {
					JNIEnv.CopyArray (native_password, password);
					JNIEnv.DeleteLocalRef (native_password);
				}
				// Keeps password reachable until the copy back has finished.
				global::System.GC.KeepAlive (password);
			}
		}

		/// <summary>
		/// Cached delegate for the readEntireMemory callback.
		/// </summary>
		static Delegate? cb_readEntireMemory;
#pragma warning disable 0169
		static Delegate GetReadEntireMemoryHandler ()
		{
			if (cb_readEntireMemory == null)
				cb_readEntireMemory = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ReadEntireMemory);
			return cb_readEntireMemory;
		}

		static IntPtr n_ReadEntireMemory (IntPtr jnienv, IntPtr native__this)
		{
			// The returned FinalData may be null; ToLocalJniHandle then gives Java a null
			// reference.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadEntireMemory ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='readEntireMemory' and count(parameter)=0]"
		[Register ("readEntireMemory", "()Lcom/lorribex/nfc/model/FinalData;", "GetReadEntireMemoryHandler")]
		public unsafe virtual global::Com.Lorribex.Nfc.Model.FinalData? ReadEntireMemory ()
		{
			// Unlike most members here, the result has no ! and the return type is nullable, so
			// callers must expect null.
			const string __id = "readEntireMemory.()Lcom/lorribex/nfc/model/FinalData;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.FinalData> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the readNdefRecord callback.
		/// </summary>
		static Delegate? cb_readNdefRecord;
#pragma warning disable 0169
		static Delegate GetReadNdefRecordHandler ()
		{
			if (cb_readNdefRecord == null)
				cb_readNdefRecord = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ReadNdefRecord);
			return cb_readNdefRecord;
		}

		static IntPtr n_ReadNdefRecord (IntPtr jnienv, IntPtr native__this)
		{
			// An array result needs a new Java array: NewArray copies the managed NdefRecord[]
			// into one and returns its local reference to Java.
			return JNIEnv.NewArray (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadNdefRecord ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='readNdefRecord' and count(parameter)=0]"
		[Register ("readNdefRecord", "()[Landroid/nfc/NdefRecord;", "GetReadNdefRecordHandler")]
		public unsafe virtual global::Android.Nfc.NdefRecord[] ReadNdefRecord ()
		{
			const string __id = "readNdefRecord.()[Landroid/nfc/NdefRecord;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// GetArray builds a managed NdefRecord[] by wrapping each element of the Java array;
			// TransferLocalRef frees the array reference afterwards.
			return (global::Android.Nfc.NdefRecord[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Android.Nfc.NdefRecord));
		}

		/// <summary>
		/// Cached delegate for the readOutEntireMemoryByReadingSinglePage callback.
		/// </summary>
		static Delegate? cb_readOutEntireMemoryByReadingSinglePage;
#pragma warning disable 0169
		static Delegate GetReadOutEntireMemoryByReadingSinglePageHandler ()
		{
			if (cb_readOutEntireMemoryByReadingSinglePage == null)
				cb_readOutEntireMemoryByReadingSinglePage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ReadOutEntireMemoryByReadingSinglePage);
			return cb_readOutEntireMemoryByReadingSinglePage;
		}

		static IntPtr n_ReadOutEntireMemoryByReadingSinglePage (IntPtr jnienv, IntPtr native__this)
		{
			// The managed byte[] result is copied into a new Java byte array for the caller.
			return JNIEnv.NewArray (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadOutEntireMemoryByReadingSinglePage ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='readOutEntireMemoryByReadingSinglePage' and count(parameter)=0]"
		[Register ("readOutEntireMemoryByReadingSinglePage", "()[B", "GetReadOutEntireMemoryByReadingSinglePageHandler")]
		public unsafe virtual byte[] ReadOutEntireMemoryByReadingSinglePage ()
		{
			const string __id = "readOutEntireMemoryByReadingSinglePage.()[B";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// The returned byte[] is a managed copy of the Java array; writing to it does not
			// change anything on the Java side.
			return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		/// <summary>
		/// Cached delegate for the readSig callback.
		/// </summary>
		static Delegate? cb_readSig;
#pragma warning disable 0169
		static Delegate GetReadSigHandler ()
		{
			if (cb_readSig == null)
				cb_readSig = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ReadSig);
			return cb_readSig;
		}

		static IntPtr n_ReadSig (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadSig ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='readSig' and count(parameter)=0]"
		[Register ("readSig", "()Lcom/lorribex/nfc/model/Data;", "GetReadSigHandler")]
		public unsafe virtual global::Com.Lorribex.Nfc.Model.Data ReadSig ()
		{
			// Each call invokes Java readSig again; nothing is cached here.
			const string __id = "readSig.()Lcom/lorribex/nfc/model/Data;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cached delegate for the readSingleBlock callback.
		/// </summary>
		static Delegate? cb_readSingleBlock_B;
#pragma warning disable 0169
		static Delegate GetReadSingleBlock_BHandler ()
		{
			if (cb_readSingleBlock_B == null)
				cb_readSingleBlock_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_ReadSingleBlock_B);
			return cb_readSingleBlock_B;
		}

		/// <summary>
		/// page arrives as a signed Java byte and is passed on unchanged.
		/// </summary>
		static IntPtr n_ReadSingleBlock_B (IntPtr jnienv, IntPtr native__this, sbyte page)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadSingleBlock (page));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='readSingleBlock' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("readSingleBlock", "(B)Lcom/lorribex/nfc/model/Data;", "GetReadSingleBlock_BHandler")]
		public unsafe virtual global::Com.Lorribex.Nfc.Model.Data ReadSingleBlock (sbyte page)
		{
			// A Java byte is signed, so pages above 127 must be given in signed form: page 200
			// becomes (sbyte)(200 - 256) = -56, which has the same bit pattern as 200 on the Java
			// side.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (page);
			const string __id = "readSingleBlock.(B)Lcom/lorribex/nfc/model/Data;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cached delegate for the sendTransparentModeCmd callback.
		/// </summary>
		static Delegate? cb_sendTransparentModeCmd_arrayB;
#pragma warning disable 0169
		static Delegate GetSendTransparentModeCmd_arrayBHandler ()
		{
			if (cb_sendTransparentModeCmd_arrayB == null)
				cb_sendTransparentModeCmd_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SendTransparentModeCmd_arrayB);
			return cb_sendTransparentModeCmd_arrayB;
		}

		/// <summary>
		/// Same copy-in, call, copy-back path as n_NfcPWAuth_arrayB, so an override's edits to cmd
		/// reach the Java array.
		/// </summary>
		static IntPtr n_SendTransparentModeCmd_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_cmd)
		{
			global::Com.Lorribex.Nfc.Tag.Type2Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[] cmd = (byte[]) JNIEnv.GetArray (native_cmd, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SendTransparentModeCmd (cmd));
			if (cmd != null)
				JNIEnv.CopyArray (cmd, native_cmd);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='sendTransparentModeCmd' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("sendTransparentModeCmd", "([B)Lcom/lorribex/nfc/model/Data;", "GetSendTransparentModeCmd_arrayBHandler")]
		public unsafe override global::Com.Lorribex.Nfc.Model.Data? SendTransparentModeCmd (byte[] cmd)
		{
			// cmd is copied into a new Java byte array owned by this method until finally deletes
			// it.
			IntPtr native_cmd = JNIEnv.NewArray (cmd);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_cmd);
				const string __id = "sendTransparentModeCmd.([B)Lcom/lorribex/nfc/model/Data;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// No ! here, matching the nullable return type: a null Java result comes back as
				// null.
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The copy back and delete happen even when the Java call throws, because they sit
				// in finally.
				if (cmd != null) {
					JNIEnv.CopyArray (native_cmd, cmd);
					JNIEnv.DeleteLocalRef (native_cmd);
				}
				global::System.GC.KeepAlive (cmd);
			}
		}

		/// <summary>
		/// Cached delegate for the updateNdefMessage callback.
		/// </summary>
		static Delegate? cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_;
#pragma warning disable 0169
		static Delegate GetUpdateNdefMessage_arrayLandroid_nfc_NdefRecord_Handler ()
		{
			if (cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_ == null)
				cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_UpdateNdefMessage_arrayLandroid_nfc_NdefRecord_);
			return cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_;
		}

		/// <summary>
		/// Returns a plain bool, so unlike the other callbacks no result reference has to be made
		/// for Java.
		/// </summary>
		static bool n_UpdateNdefMessage_arrayLandroid_nfc_NdefRecord_ (IntPtr jnienv, IntPtr native__this, IntPtr native_records)
		{
			global::Com.Lorribex.Nfc.Tag.Type2Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Each Java NdefRecord is wrapped into the managed array; CopyArray later writes the
			// managed elements back into the Java array.
			global::Android.Nfc.NdefRecord[] records = (global::Android.Nfc.NdefRecord[]) JNIEnv.GetArray (native_records, JniHandleOwnership.DoNotTransfer, typeof (global::Android.Nfc.NdefRecord));
			bool __ret = __this.UpdateNdefMessage (records);
			if (records != null)
				JNIEnv.CopyArray (records, native_records);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='updateNdefMessage' and count(parameter)=1 and parameter[1][@type='android.nfc.NdefRecord[]']]"
		[Register ("updateNdefMessage", "([Landroid/nfc/NdefRecord;)Z", "GetUpdateNdefMessage_arrayLandroid_nfc_NdefRecord_Handler")]
		public unsafe virtual bool UpdateNdefMessage (global::Android.Nfc.NdefRecord[]? records)
		{
			// records may be null; the copy back and delete in finally are then skipped.
			IntPtr native_records = JNIEnv.NewArray (records);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_records);
				const string __id = "updateNdefMessage.([Landroid/nfc/NdefRecord;)Z";
				// The boolean result needs no reference handling; finally still runs before the
				// caller receives it, so records is updated first.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			} finally {
				if (records != null) {
					JNIEnv.CopyArray (native_records, records);
					JNIEnv.DeleteLocalRef (native_records);
				}
				global::System.GC.KeepAlive (records);
			}
		}

		/// <summary>
		/// Cached delegate for the writeSingleBlockPage callback.
		/// </summary>
		static Delegate? cb_writeSingleBlockPage_IarrayB;
#pragma warning disable 0169
		static Delegate GetWriteSingleBlockPage_IarrayBHandler ()
		{
			if (cb_writeSingleBlockPage_IarrayB == null)
				cb_writeSingleBlockPage_IarrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_L) n_WriteSingleBlockPage_IarrayB);
			return cb_writeSingleBlockPage_IarrayB;
		}

		/// <summary>
		/// pageOffset is a plain int passed by value; only data is copied back to Java.
		/// </summary>
		static IntPtr n_WriteSingleBlockPage_IarrayB (IntPtr jnienv, IntPtr native__this, int pageOffset, IntPtr native_data)
		{
			global::Com.Lorribex.Nfc.Tag.Type2Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type2Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[] data = (byte[]) JNIEnv.GetArray (native_data, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WriteSingleBlockPage (pageOffset, data));
			if (data != null)
				JNIEnv.CopyArray (data, native_data);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/method[@name='writeSingleBlockPage' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='byte[]']]"
		[Register ("writeSingleBlockPage", "(I[B)Lcom/lorribex/nfc/model/Data;", "GetWriteSingleBlockPage_IarrayBHandler")]
		public unsafe virtual global::Com.Lorribex.Nfc.Model.Data WriteSingleBlockPage (int pageOffset, byte[] data)
		{
			// data is copied into a new Java byte array; later edits to data do not reach Java
			// during the call.
			IntPtr native_data = JNIEnv.NewArray (data);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Arguments follow the signature (I[B): the int offset first, then the array
				// reference.
				__args [0] = new JniArgumentValue (pageOffset);
				__args [1] = new JniArgumentValue (native_data);
				const string __id = "writeSingleBlockPage.(I[B)Lcom/lorribex/nfc/model/Data;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				if (data != null) {
					// After the call the Java array's contents overwrite data, so a Java method
					// that changes the buffer also changes the caller's array.
					JNIEnv.CopyArray (native_data, data);
					JNIEnv.DeleteLocalRef (native_data);
				}
				global::System.GC.KeepAlive (data);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='BLOCK_SIZE']"
		[Register ("BLOCK_SIZE")]
		public const sbyte BlockSize = (sbyte) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_COMP_WRITE']"
		[Register ("CMD_COMP_WRITE")]
		public const sbyte CmdCompWrite = (sbyte) -96;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_FAST_READ']"
		[Register ("CMD_FAST_READ")]
		public const sbyte CmdFastRead = (sbyte) 58;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_GET_VERSION']"
		[Register ("CMD_GET_VERSION")]
		public const sbyte CmdGetVersion = (sbyte) 96;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_PWD_AUTH']"
		[Register ("CMD_PWD_AUTH")]
		public const sbyte CmdPwdAuth = (sbyte) 27;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_READ']"
		[Register ("CMD_READ")]
		public const sbyte CmdRead = (sbyte) 48;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_READ_CNT']"
		[Register ("CMD_READ_CNT")]
		public const sbyte CmdReadCnt = (sbyte) 57;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_READ_SIG']"
		[Register ("CMD_READ_SIG")]
		public const sbyte CmdReadSig = (sbyte) 60;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type2Tag']/field[@name='CMD_WRITE']"
		[Register ("CMD_WRITE")]
		public const sbyte CmdWrite = (sbyte) -94;

		/// <summary>
		/// Static table of JNI method IDs for the Type2Tag Java class, looked up by the
		/// name-and-signature strings used above and reused after first lookup; class_ref,
		/// ThresholdClass, ThresholdType and every call here go through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lorribex/nfc/tag/Type2Tag", typeof (Type2Tag));
	}
}
