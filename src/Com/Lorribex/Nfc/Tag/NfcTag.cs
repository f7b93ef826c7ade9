/*
 * Binds the Java class com/lorribex/nfc/tag/NFCTag to managed code so that C# can both call into
 * Java tag objects and subclass them. Managed calls go through the shared JniPeerMembers cache,
 * which reads and writes the Java fields and invokes Java methods by name and signature. Calls in
 * the other direction arrive at the static n_ callbacks, which find the managed peer and dispatch
 * to its override. NfcTagInvoker stands in for Java instances that have no managed subclass and
 * forwards the abstract members to Java.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Lorribex.Nfc.Tag
{
    [Register("com/lorribex/nfc/tag/NFCTag", DoNotGenerateAcw = true)]
    public abstract class NfcTag : Java.Lang.Object
    {
        /// <summary>
        /// Keyed by the Java class name, so every field read, method call and constructor in this
        /// class resolves against NFCTag.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/lorribex/nfc/tag/NFCTag", typeof(NfcTag));

        /// <summary>
        /// Each callback delegate is created lazily by its Get…Handler method on first request,
        /// then reused for later requests.
        /// </summary>
        private static Delegate cb_getTagInfo;
        private static Delegate cb_checkConnection;
        private static Delegate cb_sendTransparentModeCmd_arrayB;

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        [Register("info")]
        protected TagInfo Info
        {
            get
            {
                // Fields are looked up by name plus JNI type signature, so the string must match
                // the Java field's declared type exactly.
                JniObjectReference reference = _members.InstanceFields.GetObjectValue("info.Lcom/lorribex/nfc/tag/TagInfo;", this);
                // TransferLocalRef makes the wrapper take over the local reference returned by the
                // field read, so it is not freed here.
                return Java.Lang.Object.GetObject<TagInfo>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                // Converts the managed value into a fresh local reference that the Java field
                // store can read.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    // The Invalid reference type only wraps the raw handle for the call; the
                    // handle itself is released in the finally block.
                    _members.InstanceFields.SetValue("info.Lcom/lorribex/nfc/tag/TagInfo;", this, new JniObjectReference(native_value, JniObjectReferenceType.Invalid));
                }
                finally
                {
                    // Freed even when the store throws, so repeated sets do not pile up local
                    // references.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        [Register("tagTech")]
        protected Android.Nfc.Tech.ITagTechnology TagTech
        {
            get
            {
                JniObjectReference reference = _members.InstanceFields.GetObjectValue("tagTech.Landroid/nfc/tech/TagTechnology;", this);
                return Java.Lang.Object.GetObject<Android.Nfc.Tech.ITagTechnology>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    _members.InstanceFields.SetValue("tagTech.Landroid/nfc/tech/TagTechnology;", this, new JniObjectReference(native_value, JniObjectReferenceType.Invalid));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Abstract because Java declares getTagInfo abstract; a managed subclass supplies it and
        /// Java reaches it through n_GetTagInfo.
        /// </summary>
        public abstract TagInfo TagInfo
        {
            [Register("getTagInfo", "()Lcom/lorribex/nfc/tag/TagInfo;", "GetGetTagInfoHandler")]
            get;
        }

        /// <summary>
        /// Used when wrapping an existing Java object; the transfer flag decides whether the
        /// wrapper owns the incoming reference.
        /// </summary>
        protected NfcTag(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe NfcTag() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Returns early when a Java peer is already bound to this instance, so a second Java
            // object is not created.
            if (Handle != IntPtr.Zero)
            {
                return;
            }

            // Passing GetType() lets the Java object be created for the actual managed subclass
            // rather than plain NFCTag.
            JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            // The handle must be set before FinishCreateInstance, which runs the Java constructor
            // on this instance.
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        private static Delegate GetGetTagInfoHandler()
        {
            if (cb_getTagInfo == null)
            {
                cb_getTagInfo = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetTagInfo));
            }
            return cb_getTagInfo;
        }

        /// <summary>
        /// Entry point when Java calls getTagInfo on a managed subclass; DoNotTransfer leaves the
        /// caller's this-reference untouched.
        /// </summary>
        private static IntPtr n_GetTagInfo(IntPtr jnienv, IntPtr native__this)
        {
            NfcTag tag = Java.Lang.Object.GetObject<NfcTag>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The returned value becomes a new local reference that Java receives as the method
            // result.
            return JNIEnv.ToLocalJniHandle(tag.TagInfo);
        }

        private static Delegate GetCheckConnectionHandler()
        {
            if (cb_checkConnection == null)
            {
                cb_checkConnection = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_CheckConnection));
            }
            return cb_checkConnection;
        }

        /// <summary>
        /// Java calls this when checkConnection is invoked on a managed subclass, letting a C#
        /// override of CheckConnection run.
        /// </summary>
        private static void n_CheckConnection(IntPtr jnienv, IntPtr native__this)
        {
            NfcTag tag = Java.Lang.Object.GetObject<NfcTag>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            tag.CheckConnection();
        }

        [Register("checkConnection", "()V", "GetCheckConnectionHandler")]
        public virtual unsafe void CheckConnection()
        {
            // Dispatches virtually in Java, so a Java-side override of checkConnection is the one
            // that runs.
            _members.InstanceMethods.InvokeVirtualVoidMethod("checkConnection.()V", this, null);
        }

        private static Delegate GetSendTransparentModeCmd_arrayBHandler()
        {
            if (cb_sendTransparentModeCmd_arrayB == null)
            {
                cb_sendTransparentModeCmd_arrayB = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_L(n_SendTransparentModeCmd_arrayB));
            }
            return cb_sendTransparentModeCmd_arrayB;
        }

        /// <summary>
        /// Java-to-managed bridge for sendTransparentModeCmd; the Java byte array is copied into a
        /// managed byte[] before the call.
        /// </summary>
        private static IntPtr n_SendTransparentModeCmd_arrayB(IntPtr jnienv, IntPtr native__this, IntPtr native_byteArray)
        {
            NfcTag tag = Java.Lang.Object.GetObject<NfcTag>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] byteArray = (byte[])JNIEnv.GetArray(native_byteArray, JniHandleOwnership.DoNotTransfer, typeof(byte));
            IntPtr result = JNIEnv.ToLocalJniHandle(tag.SendTransparentModeCmd(byteArray));
            if (byteArray != null)
            {
                // Writes any changes the managed override made to the buffer back into the
                // caller's Java array; skipped when the array is null.
                JNIEnv.CopyArray(byteArray, native_byteArray);
            }
            return result;
        }

        [Register("sendTransparentModeCmd", "([B)Lcom/lorribex/nfc/model/Data;", "GetSendTransparentModeCmd_arrayBHandler")]
        public abstract Com.Lorribex.Nfc.Model.Data SendTransparentModeCmd(byte[] byteArray);
    }

    /// <summary>
    /// Registered under the same Java class so that Java NFCTag instances lacking a managed
    /// subclass can still be wrapped as NfcTag.
    /// </summary>
    [Register("com/lorribex/nfc/tag/NFCTag", DoNotGenerateAcw = true)]
    internal class NfcTagInvoker : NfcTag
    {
        /// <summary>
        /// Separate cache whose ManagedPeerType is NfcTagInvoker, used for the calls forwarded
        /// below.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/lorribex/nfc/tag/NFCTag", typeof(NfcTagInvoker));

        public NfcTagInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        public override unsafe TagInfo TagInfo
        {
            [Register("getTagInfo", "()Lcom/lorribex/nfc/tag/TagInfo;", "GetGetTagInfoHandler")]
            get
            {
                // Calls the Java implementation of getTagInfo, since the invoker has no managed
                // body of its own.
                JniObjectReference reference = _members.InstanceMethods.InvokeAbstractObjectMethod("getTagInfo.()Lcom/lorribex/nfc/tag/TagInfo;", this, null);
                return Java.Lang.Object.GetObject<TagInfo>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("sendTransparentModeCmd", "([B)Lcom/lorribex/nfc/model/Data;", "GetSendTransparentModeCmd_arrayBHandler")]
        public override unsafe Com.Lorribex.Nfc.Model.Data SendTransparentModeCmd(byte[] byteArray)
        {
            // Copies the managed bytes into a new Java array that is passed as the only argument.
            IntPtr native_byteArray = JNIEnv.NewArray(byteArray);
            try
            {
                // One stack-allocated slot matches the single parameter in the ([B) signature.
                JniArgumentValue* arguments = stackalloc JniArgumentValue[1];
                arguments[0] = new JniArgumentValue(native_byteArray);
                JniObjectReference reference = _members.InstanceMethods.InvokeAbstractObjectMethod("sendTransparentModeCmd.([B)Lcom/lorribex/nfc/model/Data;", this, arguments);
                return Java.Lang.Object.GetObject<Com.Lorribex.Nfc.Model.Data>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                if (byteArray != null)
                {
                    // Copies any changes the Java method made back into the caller's array, then
                    // releases the Java array's local reference.
                    JNIEnv.CopyArray(native_byteArray, byteArray);
                    JNIEnv.DeleteLocalRef(native_byteArray);
                }
                // Keeps byteArray reachable until the copy-back has finished.
                GC.KeepAlive(byteArray);
            }
        }
    }
}
