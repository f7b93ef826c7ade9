/*
 * Lets C# code drive a Java tag object over JNI: each public member packs its arguments into
 * JniArgumentValue slots, calls the Java method of the same name through the shared _members
 * table, and wraps the returned local reference as a managed Data, TagInfo, list or array. The
 * static n_ methods run the other way, so that a Java call can reach a C# subclass that overrides
 * one of those members, each through a lazily cached delegate. The request-flag constants are bit
 * values meant to be OR-ed into the sbyte reqFlags or requestFlag arguments, and some share a
 * value: ReqAddress and ReqInvOnetimeslot are both 32, ReqSelect and ReqInvAfi both 16, ReqOption
 * and ReqInvOption both 64. Instance members pass this object's handle to Java, so they rely on
 * one of the two constructors having bound a Java peer first.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Lorribex.Nfc.Tag {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']"
	[global::Android.Runtime.Register ("com/lorribex/nfc/tag/Type5Tag", DoNotGenerateAcw=true)]
	public class Type5Tag : global::Com.Lorribex.Nfc.Tag.NfcTag {
		/// <summary>
		/// Hides the parent's class_ref with the JNI class handle that _members resolved for this
		/// Java class, so an access through Type5Tag.class_ref yields this class rather than the
		/// parent NfcTag class.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the runtime this type's member table, so calls made through base-class code
		/// resolve method IDs against the Java Type5Tag class instead of the parent's class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the runtime the Java class that belongs with ThresholdType; it is the same handle
		/// class_ref returns, so both report one class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type recorded in _members, which is Type5Tag itself; an instance whose
		/// GetType() differs from it is a C# subclass, and the runtime can use that difference to
		/// tell a subclass instance from a plain one.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists, for example when GetObject meets a Java
		/// Type5Tag with no live C# peer; transfer tells the base what to do with the passed
		/// reference. No Java constructor runs on this path.
		/// </summary>
		protected Type5Tag (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_ADDRESS']"
		[Register ("REQ_ADDRESS")]
		public const sbyte ReqAddress = (sbyte) 32;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_DATARATE_HIGH']"
		[Register ("REQ_DATARATE_HIGH")]
		public const sbyte ReqDatarateHigh = (sbyte) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_INVENTORY']"
		[Register ("REQ_INVENTORY")]
		public const sbyte ReqInventory = (sbyte) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_INV_AFI']"
		[Register ("REQ_INV_AFI")]
		public const sbyte ReqInvAfi = (sbyte) 16;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_INV_ONETIMESLOT']"
		[Register ("REQ_INV_ONETIMESLOT")]
		public const sbyte ReqInvOnetimeslot = (sbyte) 32;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_INV_OPTION']"
		[Register ("REQ_INV_OPTION")]
		public const sbyte ReqInvOption = (sbyte) 64;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_OPTION']"
		[Register ("REQ_OPTION")]
		public const sbyte ReqOption = (sbyte) 64;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_PROT_EXTENSION']"
		[Register ("REQ_PROT_EXTENSION")]
		public const sbyte ReqProtExtension = (sbyte) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_RFU']"
		[Register ("REQ_RFU")]
		public const int ReqRfu = 128;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_SELECT']"
		[Register ("REQ_SELECT")]
		public const sbyte ReqSelect = (sbyte) 16;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='REQ_SUBCARRIER_TWO']"
		[Register ("REQ_SUBCARRIER_TWO")]
		public const sbyte ReqSubcarrierTwo = (sbyte) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='RESP_ERROR']"
		[Register ("RESP_ERROR")]
		public const sbyte RespError = (sbyte) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/field[@name='RESP_OK']"
		[Register ("RESP_OK")]
		public const sbyte RespOk = (sbyte) 0;
		/// <summary>
		/// Holds the delegate through which Java reaches an overriding SystemInfos getter; it stays
		/// null until the runtime first asks for the handler, so no delegate is built before it is
		/// requested.
		/// </summary>
		static Delegate? cb_getSystemInfos;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the Register attribute on the SystemInfos getter; the runtime finds
		/// it by that string, so renaming it without changing the attribute breaks the lookup for
		/// any C# subclass that overrides the getter.
		/// </summary>
		static Delegate GetGetSystemInfosHandler ()
		{
			// The null check is not locked: two threads racing here can each build a delegate and
			// the later store wins, which is harmless because both wrap the same n_GetSystemInfos.
			// The _JniMarshal_PP_L cast fixes the native shape as env and receiver in, one
			// reference out, matching the n_ signature.
			if (cb_getSystemInfos == null)
				cb_getSystemInfos = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSystemInfos);
			return cb_getSystemInfos;
		}

		/// <summary>
		/// Entry point Java calls with its JNIEnv pointer and the Java receiver; it looks up the
		/// receiver's managed peer and reads SystemInfos on it, so a C# override of that property
		/// is what answers the Java call.
		/// </summary>
		static IntPtr n_GetSystemInfos (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves native__this owned by the calling JNI frame, and
			// ToLocalJniHandle hands back a new local reference that the Java caller owns.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SystemInfos);
		}
#pragma warning restore 0169

		static Delegate? cb_getTagInfo;
#pragma warning disable 0169
		/// <summary>
		/// Connector for the TagInfo getter, found by the name in its Register attribute; it caches
		/// the delegate the same way as the SystemInfos handler.
		/// </summary>
		static Delegate GetGetTagInfoHandler ()
		{
			if (cb_getTagInfo == null)
				cb_getTagInfo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetTagInfo);
			return cb_getTagInfo;
		}

		/// <summary>
		/// Java-side call into TagInfo; because TagInfo overrides the parent's property, a further
		/// C# override below Type5Tag is the member reached here.
		/// </summary>
		static IntPtr n_GetTagInfo (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.TagInfo);
		}
#pragma warning restore 0169

		static Delegate? cb_formatNDEF_B;
#pragma warning disable 0169
		static Delegate GetFormatNDEF_BHandler ()
		{
			// _JniMarshal_PPB_L adds one Java byte argument to the env and receiver, which is why
			// n_FormatNDEF_B takes a single sbyte.
			if (cb_formatNDEF_B == null)
				cb_formatNDEF_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_FormatNDEF_B);
			return cb_formatNDEF_B;
		}

		/// <summary>
		/// A Java byte arrives as sbyte bit for bit, so the full flag pattern reaches FormatNDEF;
		/// ReqOption | ReqDatarateHigh, 64 | 2 = 66, comes through as 66.
		/// </summary>
		static IntPtr n_FormatNDEF_B (IntPtr jnienv, IntPtr native__this, sbyte requestFlag)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.FormatNDEF (requestFlag));
		}
#pragma warning restore 0169

		static Delegate? cb_getMultipleSecurityStatusCmd_BII;
#pragma warning disable 0169
		static Delegate GetGetMultipleSecurityStatusCmd_BIIHandler ()
		{
			// Shape _JniMarshal_PPBII_L carries a byte and two ints after the receiver, the same
			// shape later used for ReadMultipleBlocksCmd and WriteConfiguration.
			if (cb_getMultipleSecurityStatusCmd_BII == null)
				cb_getMultipleSecurityStatusCmd_BII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBII_L) n_GetMultipleSecurityStatusCmd_BII);
			return cb_getMultipleSecurityStatusCmd_BII;
		}

		/// <summary>
		/// startBlock and nrOfBlocks are forwarded in Java's order without any range check on this
		/// side.
		/// </summary>
		static IntPtr n_GetMultipleSecurityStatusCmd_BII (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int startBlock, int nrOfBlocks)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetMultipleSecurityStatusCmd (reqFlags, startBlock, nrOfBlocks));
		}
#pragma warning restore 0169

		static Delegate? cb_lockAfiCmd_B;
#pragma warning disable 0169
		static Delegate GetLockAfiCmd_BHandler ()
		{
			// One-byte shape again, shared by the other single-flag commands such as LockDsfidCmd,
			// SelectCmd and ResetToReadyCmd.
			if (cb_lockAfiCmd_B == null)
				cb_lockAfiCmd_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_LockAfiCmd_B);
			return cb_lockAfiCmd_B;
		}

		/// <summary>
		/// Forwards only the flag byte; the command's outcome travels back as the Data object the
		/// override returns.
		/// </summary>
		static IntPtr n_LockAfiCmd_B (IntPtr jnienv, IntPtr native__this, sbyte reqFlags)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.LockAfiCmd (reqFlags));
		}
#pragma warning restore 0169

		static Delegate? cb_lockBlockCmd_BI;
#pragma warning disable 0169
		static Delegate GetLockBlockCmd_BIHandler ()
		{
			// _JniMarshal_PPBI_L: a flag byte followed by one int, as used by the block-indexed
			// and configuration-pointer calls.
			if (cb_lockBlockCmd_BI == null)
				cb_lockBlockCmd_BI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBI_L) n_LockBlockCmd_BI);
			return cb_lockBlockCmd_BI;
		}

		/// <summary>
		/// block goes through as a plain Java int; a negative value is not rejected here.
		/// </summary>
		static IntPtr n_LockBlockCmd_BI (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int block)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.LockBlockCmd (reqFlags, block));
		}
#pragma warning restore 0169

		static Delegate? cb_lockDsfidCmd_B;
#pragma warning disable 0169
		static Delegate GetLockDsfidCmd_BHandler ()
		{
			if (cb_lockDsfidCmd_B == null)
				cb_lockDsfidCmd_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_LockDsfidCmd_B);
			return cb_lockDsfidCmd_B;
		}

		/// <summary>
		/// Same forwarding pattern as LockAfiCmd, differing only in the managed member it calls.
		/// </summary>
		static IntPtr n_LockDsfidCmd_B (IntPtr jnienv, IntPtr native__this, sbyte reqFlags)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.LockDsfidCmd (reqFlags));
		}
#pragma warning restore 0169

		static Delegate? cb_readConfiguration_BI;
#pragma warning disable 0169
		static Delegate GetReadConfiguration_BIHandler ()
		{
			if (cb_readConfiguration_BI == null)
				cb_readConfiguration_BI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBI_L) n_ReadConfiguration_BI);
			return cb_readConfiguration_BI;
		}

		/// <summary>
		/// pointer is an int position passed unchanged to the override; it is not a memory pointer
		/// on the managed side.
		/// </summary>
		static IntPtr n_ReadConfiguration_BI (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int pointer)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadConfiguration (reqFlags, pointer));
		}
#pragma warning restore 0169

		static Delegate? cb_readMultipleBlocksCmd_BII;
#pragma warning disable 0169
		static Delegate GetReadMultipleBlocksCmd_BIIHandler ()
		{
			if (cb_readMultipleBlocksCmd_BII == null)
				cb_readMultipleBlocksCmd_BII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBII_L) n_ReadMultipleBlocksCmd_BII);
			return cb_readMultipleBlocksCmd_BII;
		}

		/// <summary>
		/// Reads several blocks in one Java call; nrOfBlocks is passed as given, so a count of zero
		/// reaches the override unchanged.
		/// </summary>
		static IntPtr n_ReadMultipleBlocksCmd_BII (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int startBlock, int nrOfBlocks)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadMultipleBlocksCmd (reqFlags, startBlock, nrOfBlocks));
		}
#pragma warning restore 0169

		static Delegate? cb_readNdefRecord;
#pragma warning disable 0169
		static Delegate GetReadNdefRecordHandler ()
		{
			// Uses the no-argument _JniMarshal_PP_L shape like the getters, since the Java method
			// takes nothing but the receiver.
			if (cb_readNdefRecord == null)
				cb_readNdefRecord = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ReadNdefRecord);
			return cb_readNdefRecord;
		}

		static IntPtr n_ReadNdefRecord (IntPtr jnienv, IntPtr native__this)
		{
			// JNIEnv.NewArray builds a Java NdefRecord array from the managed result and returns
			// its local reference; the ! only silences the nullable warning and performs no
			// run-time check.
			return JNIEnv.NewArray (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadNdefRecord ()!);
		}
#pragma warning restore 0169

		static Delegate? cb_readOutEntireMemoryByReadSingleCmd_B;
#pragma warning disable 0169
		static Delegate GetReadOutEntireMemoryByReadSingleCmd_BHandler ()
		{
			if (cb_readOutEntireMemoryByReadSingleCmd_B == null)
				cb_readOutEntireMemoryByReadSingleCmd_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_ReadOutEntireMemoryByReadSingleCmd_B);
			return cb_readOutEntireMemoryByReadSingleCmd_B;
		}

		static IntPtr n_ReadOutEntireMemoryByReadSingleCmd_B (IntPtr jnienv, IntPtr native__this, sbyte reqFlags)
		{
			// JavaList<Data>.ToLocalJniHandle turns the managed IList into a Java list reference,
			// matching the ArrayList return type in the Register signature of the managed method.
			return global::Android.Runtime.JavaList<global::Com.Lorribex.Nfc.Model.Data>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadOutEntireMemoryByReadSingleCmd (reqFlags));
		}
#pragma warning restore 0169

		static Delegate? cb_readOutEntireMemoryRaw_B;
#pragma warning disable 0169
		static Delegate GetReadOutEntireMemoryRaw_BHandler ()
		{
			if (cb_readOutEntireMemoryRaw_B == null)
				cb_readOutEntireMemoryRaw_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_ReadOutEntireMemoryRaw_B);
			return cb_readOutEntireMemoryRaw_B;
		}

		static IntPtr n_ReadOutEntireMemoryRaw_B (IntPtr jnienv, IntPtr native__this, sbyte reqFlags)
		{
			// Same list conversion as the ReadSingleCmd variant; the two differ only in which
			// managed method supplies the list.
			return global::Android.Runtime.JavaList<global::Com.Lorribex.Nfc.Model.Data>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadOutEntireMemoryRaw (reqFlags));
		}
#pragma warning restore 0169

		static Delegate? cb_readSingleBlockCmd_BI;
#pragma warning disable 0169
		static Delegate GetReadSingleBlockCmd_BIHandler ()
		{
			if (cb_readSingleBlockCmd_BI == null)
				cb_readSingleBlockCmd_BI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBI_L) n_ReadSingleBlockCmd_BI);
			return cb_readSingleBlockCmd_BI;
		}

		static IntPtr n_ReadSingleBlockCmd_BI (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int block)
		{
			// Single-block read: the flag byte and block index go straight through to the managed
			// override.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadSingleBlockCmd (reqFlags, block));
		}
#pragma warning restore 0169

		static Delegate? cb_readSystemInfo_B;
#pragma warning disable 0169
		static Delegate GetReadSystemInfo_BHandler ()
		{
			if (cb_readSystemInfo_B == null)
				cb_readSystemInfo_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_ReadSystemInfo_B);
			return cb_readSystemInfo_B;
		}

		static IntPtr n_ReadSystemInfo_B (IntPtr jnienv, IntPtr native__this, sbyte requestFlag)
		{
			// Note the parameter is named requestFlag here, as in FormatNDEF and StayQuietCmd,
			// while most commands call it reqFlags; the value is handled the same way.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ReadSystemInfo (requestFlag));
		}
#pragma warning restore 0169

		static Delegate? cb_resetToReadyCmd_B;
#pragma warning disable 0169
		static Delegate GetResetToReadyCmd_BHandler ()
		{
			if (cb_resetToReadyCmd_B == null)
				cb_resetToReadyCmd_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_ResetToReadyCmd_B);
			return cb_resetToReadyCmd_B;
		}

		static IntPtr n_ResetToReadyCmd_B (IntPtr jnienv, IntPtr native__this, sbyte reqFlags)
		{
			// Forwards the flag byte to ResetToReadyCmd and returns its Data result as a new local
			// reference.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ResetToReadyCmd (reqFlags));
		}
#pragma warning restore 0169

		static Delegate? cb_selectCmd_B;
#pragma warning disable 0169
		static Delegate GetSelectCmd_BHandler ()
		{
			if (cb_selectCmd_B == null)
				cb_selectCmd_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_SelectCmd_B);
			return cb_selectCmd_B;
		}

		static IntPtr n_SelectCmd_B (IntPtr jnienv, IntPtr native__this, sbyte reqFlags)
		{
			// Forwards the flag byte to SelectCmd; the shape matches the other single-flag
			// callbacks.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SelectCmd (reqFlags));
		}
#pragma warning restore 0169

		static Delegate? cb_sendInventoryCommand_BarrayB;
#pragma warning disable 0169
		static Delegate GetSendInventoryCommand_BarrayBHandler ()
		{
			if (cb_sendInventoryCommand_BarrayB == null)
				cb_sendInventoryCommand_BarrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBL_L) n_SendInventoryCommand_BarrayB);
			return cb_sendInventoryCommand_BarrayB;
		}

		static IntPtr n_SendInventoryCommand_BarrayB (IntPtr jnienv, IntPtr native__this, sbyte requestFlag, IntPtr native_param)
		{
			// The receiver is resolved first so the override can be called once the array has been
			// converted.
			global::Com.Lorribex.Nfc.Tag.Type5Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// GetArray copies the Java byte[] into a new managed array and leaves native_param
			// owned by the caller; a null Java array gives a null param, which the override must
			// accept.
			byte[] param = (byte[]?) JNIEnv.GetArray (native_param, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SendInventoryCommand (requestFlag, param));
			// Copying back makes any in-place change the override made to param visible in the
			// Java array. The copy is not in a finally, so if the override throws, Java keeps its
			// original bytes.
			if (param != null)
				JNIEnv.CopyArray (param, native_param);
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_sendTransparentModeCmd_arrayB;
#pragma warning disable 0169
		static Delegate GetSendTransparentModeCmd_arrayBHandler ()
		{
			if (cb_sendTransparentModeCmd_arrayB == null)
				cb_sendTransparentModeCmd_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SendTransparentModeCmd_arrayB);
			return cb_sendTransparentModeCmd_arrayB;
		}

		/// <summary>
		/// SendTransparentModeCmd overrides the parent's member, so this callback serves a C#
		/// override written against Type5Tag.
		/// </summary>
		static IntPtr n_SendTransparentModeCmd_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_cmd)
		{
			global::Com.Lorribex.Nfc.Tag.Type5Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The Java command array is copied into a managed byte[] that the override receives;
			// edits the override makes in place are written back below.
			byte[] cmd = (byte[]?) JNIEnv.GetArray (native_cmd, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SendTransparentModeCmd (cmd));
			if (cmd != null)
				JNIEnv.CopyArray (cmd, native_cmd);
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_stayQuietCmd_B;
#pragma warning disable 0169
		static Delegate GetStayQuietCmd_BHandler ()
		{
			if (cb_stayQuietCmd_B == null)
				cb_stayQuietCmd_B = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPB_L) n_StayQuietCmd_B);
			return cb_stayQuietCmd_B;
		}

		/// <summary>
		/// Forwards the flag byte to StayQuietCmd; same shape and ownership as the other
		/// single-flag callbacks.
		/// </summary>
		static IntPtr n_StayQuietCmd_B (IntPtr jnienv, IntPtr native__this, sbyte requestFlag)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.StayQuietCmd (requestFlag));
		}
#pragma warning restore 0169

		static Delegate? cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_;
#pragma warning disable 0169
		static Delegate GetUpdateNdefMessage_arrayLandroid_nfc_NdefRecord_Handler ()
		{
			// _JniMarshal_PPL_Z: one reference in and a JNI boolean out, which is why this
			// callback returns bool instead of IntPtr.
			if (cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_ == null)
				cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_UpdateNdefMessage_arrayLandroid_nfc_NdefRecord_);
			return cb_updateNdefMessage_arrayLandroid_nfc_NdefRecord_;
		}

		static bool n_UpdateNdefMessage_arrayLandroid_nfc_NdefRecord_ (IntPtr jnienv, IntPtr native__this, IntPtr native_records)
		{
			global::Com.Lorribex.Nfc.Tag.Type5Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Each element of the Java array is wrapped as a managed NdefRecord peer; on the next
			// line records! hands a possibly null array to the override unchanged.
			global::Android.Nfc.NdefRecord[]? records = (global::Android.Nfc.NdefRecord[]?) JNIEnv.GetArray (native_records, JniHandleOwnership.DoNotTransfer, typeof (global::Android.Nfc.NdefRecord));
			bool __ret = __this.UpdateNdefMessage (records!);
			// Writes the managed elements back into the Java array, so if the override replaced
			// entries, Java sees the replacements.
			if (records != null)
				JNIEnv.CopyArray (records, native_records);
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_writeAfiCmd_BB;
#pragma warning disable 0169
		static Delegate GetWriteAfiCmd_BBHandler ()
		{
			if (cb_writeAfiCmd_BB == null)
				cb_writeAfiCmd_BB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBB_L) n_WriteAfiCmd_BB);
			return cb_writeAfiCmd_BB;
		}

		/// <summary>
		/// writeByte is a signed sbyte, so a byte value of 200 must be passed as (sbyte)200, which
		/// is -56, and reaches Java as the same bit pattern.
		/// </summary>
		static IntPtr n_WriteAfiCmd_BB (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, sbyte writeByte)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.WriteAfiCmd (reqFlags, writeByte));
		}
#pragma warning restore 0169

		static Delegate? cb_writeConfiguration_BII;
#pragma warning disable 0169
		static Delegate GetWriteConfiguration_BIIHandler ()
		{
			if (cb_writeConfiguration_BII == null)
				cb_writeConfiguration_BII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBII_L) n_WriteConfiguration_BII);
			return cb_writeConfiguration_BII;
		}

		static IntPtr n_WriteConfiguration_BII (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int pointer, int valueParam)
		{
			// pointer and valueParam are both ints and are forwarded in that order; swapping them
			// would still type-check, so the order must match the Java signature (BII).
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.WriteConfiguration (reqFlags, pointer, valueParam));
		}
#pragma warning restore 0169

		static Delegate? cb_writeDsfidCmd_BB;
#pragma warning disable 0169
		static Delegate GetWriteDsfidCmd_BBHandler ()
		{
			if (cb_writeDsfidCmd_BB == null)
				cb_writeDsfidCmd_BB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBB_L) n_WriteDsfidCmd_BB);
			return cb_writeDsfidCmd_BB;
		}

		static IntPtr n_WriteDsfidCmd_BB (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, sbyte writeByte)
		{
			// Forwards the flags and value byte to WriteDsfidCmd, exactly as n_WriteAfiCmd_BB does
			// for its command.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.WriteDsfidCmd (reqFlags, writeByte));
		}
#pragma warning restore 0169

		static Delegate? cb_writeMultipleBlocksCmd_BIIarrayB;
#pragma warning disable 0169
		static Delegate GetWriteMultipleBlocksCmd_BIIarrayBHandler ()
		{
			if (cb_writeMultipleBlocksCmd_BIIarrayB == null)
				cb_writeMultipleBlocksCmd_BIIarrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBIIL_L) n_WriteMultipleBlocksCmd_BIIarrayB);
			return cb_writeMultipleBlocksCmd_BIIarrayB;
		}

		static IntPtr n_WriteMultipleBlocksCmd_BIIarrayB (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int startBlock, int nrOfBlocks, IntPtr native_writeDataBytes)
		{
			global::Com.Lorribex.Nfc.Tag.Type5Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The data array is copied to managed memory; its length is not compared with
			// nrOfBlocks here.
			byte[] writeDataBytes = (byte[]?) JNIEnv.GetArray (native_writeDataBytes, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WriteMultipleBlocksCmd (reqFlags, startBlock, nrOfBlocks, writeDataBytes));
			// Copy-back runs only when the Java array was not null and the override returned
			// normally.
			if (writeDataBytes != null)
				JNIEnv.CopyArray (writeDataBytes, native_writeDataBytes);
			return __ret;
		}
#pragma warning restore 0169

		static Delegate? cb_writeSingleBlockCmd_BIarrayB;
#pragma warning disable 0169
		static Delegate GetWriteSingleBlockCmd_BIarrayBHandler ()
		{
			if (cb_writeSingleBlockCmd_BIarrayB == null)
				cb_writeSingleBlockCmd_BIarrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPBIL_L) n_WriteSingleBlockCmd_BIarrayB);
			return cb_writeSingleBlockCmd_BIarrayB;
		}

		static IntPtr n_WriteSingleBlockCmd_BIarrayB (IntPtr jnienv, IntPtr native__this, sbyte reqFlags, int block, IntPtr native_writeBytes)
		{
			global::Com.Lorribex.Nfc.Tag.Type5Tag __this = global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.Type5Tag> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			byte[] writeBytes = (byte[]?) JNIEnv.GetArray (native_writeBytes, JniHandleOwnership.DoNotTransfer, typeof (byte));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WriteSingleBlockCmd (reqFlags, block, writeBytes));
			// Mirrors the multi-block callback for one block: the override may edit writeBytes,
			// and those edits are copied into the Java array.
			if (writeBytes != null)
				JNIEnv.CopyArray (writeBytes, native_writeBytes);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/constructor[@name='Type5Tag' and count(parameter)=2 and parameter[1][@type='android.nfc.Tag'] and parameter[2][@type='com.lorribex.nfc.tag.TagInfo']]"
		[Register (".ctor", "(Landroid/nfc/Tag;Lcom/lorribex/nfc/tag/TagInfo;)V", "")]
		public unsafe Type5Tag (global::Android.Nfc.Tag tag, global::Com.Lorribex.Nfc.Tag.TagInfo info) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when the Java side created this object and the runtime is only
			// attaching the managed peer; creating a second Java object then would orphan the
			// first.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Two argument slots on the stack, one per Java constructor parameter; they only
				// need to live until FinishCreateInstance returns.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null tag or info is passed as IntPtr.Zero, which Java receives as null.
				__args [0] = new JniArgumentValue ((tag == null) ? IntPtr.Zero : ((global::Java.Lang.Object) tag).Handle);
				__args [1] = new JniArgumentValue ((info == null) ? IntPtr.Zero : ((global::Java.Lang.Object) info).Handle);
				// StartCreateInstance uses GetType(), so when a C# subclass runs this constructor
				// the Java object created is of that subclass's Java class, not plain Type5Tag.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/nfc/Tag;Lcom/lorribex/nfc/tag/TagInfo;)V", GetType (), __args);
				// The peer is bound before FinishCreateInstance so that any call from the Java
				// constructor back into managed code can find this object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor with the same signature on the object allocated by
				// StartCreateInstance.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/nfc/Tag;Lcom/lorribex/nfc/tag/TagInfo;)V", this, __args);
			} finally {
				// Only raw handles were passed, so tag and info are kept alive until the Java
				// constructor has finished using them.
				global::System.GC.KeepAlive (tag);
				global::System.GC.KeepAlive (info);
			}
		}

		/// <summary>
		/// Binds the JNI class name to this managed type; every InvokeVirtual call, both
		/// constructors' paths, class_ref, ThresholdClass and JniPeerMembers read from this one
		/// table, which resolves the Java class and caches method IDs by their id strings.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lorribex/nfc/tag/Type5Tag", typeof (Type5Tag));
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='getSystemInfos' and count(parameter)=0]"
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Command.Type5.NfcVSystemInformation? SystemInfos {
			// Maps the getter to Java's getSystemInfos and names GetGetSystemInfosHandler as the
			// connector used when a subclass overrides it.
			[Register ("getSystemInfos", "()Lcom/lorribex/nfc/model/command/type5/NfcVSystemInformation;", "GetGetSystemInfosHandler")]
			get {
				// The id is the Java method name, a dot, then its JNI signature; "()L…;" means no
				// parameters and an object result, and any mismatch with the Java class makes the
				// lookup fail at call time.
				const string __id = "getSystemInfos.()Lcom/lorribex/nfc/model/command/type5/NfcVSystemInformation;";
				// null is passed for the arguments because the method takes none; TransferLocalRef
				// lets the wrapper take over and release the returned local reference, and
				// GetObject returns the existing peer for that Java object when there is one.
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Command.Type5.NfcVSystemInformation> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='getTagInfo' and count(parameter)=0]"
		public override unsafe global::Com.Lorribex.Nfc.Tag.TagInfo? TagInfo {
			// TagInfo overrides the parent property but still registers its own connector, so
			// Java-side dispatch to a C# override goes through this class's handler.
			[Register ("getTagInfo", "()Lcom/lorribex/nfc/tag/TagInfo;", "GetGetTagInfoHandler")]
			get {
				const string __id = "getTagInfo.()Lcom/lorribex/nfc/tag/TagInfo;";
				// Same ownership rules as SystemInfos: the returned local reference is owned and
				// released by the wrapping step.
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Tag.TagInfo> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='formatNDEF' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("formatNDEF", "(B)Lcom/lorribex/nfc/model/Data;", "GetFormatNDEF_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? FormatNDEF (sbyte requestFlag)
		{
			const string __id = "formatNDEF.(B)Lcom/lorribex/nfc/model/Data;";
			// One argument slot for the flag byte; stack memory suffices because the Java call
			// completes before the method returns.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (requestFlag);
			// The Data result is wrapped with TransferLocalRef, so no local reference is left
			// behind after the call.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='getMultipleSecurityStatusCmd' and count(parameter)=3 and parameter[1][@type='byte'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("getMultipleSecurityStatusCmd", "(BII)Lcom/lorribex/nfc/model/Data;", "GetGetMultipleSecurityStatusCmd_BIIHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? GetMultipleSecurityStatusCmd (sbyte reqFlags, int startBlock, int nrOfBlocks)
		{
			const string __id = "getMultipleSecurityStatusCmd.(BII)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			// Only values from -128 to 127 fit reqFlags; ReqRfu is an int 128, so combining it
			// needs an unchecked cast, for example (sbyte)(128 | 2) gives -126, the same eight
			// bits Java sees.
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (startBlock);
			__args [2] = new JniArgumentValue (nrOfBlocks);
			// Arguments go in Java parameter order: flags, then startBlock, then nrOfBlocks, as
			// the (BII) in the id requires.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='lockAfiCmd' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("lockAfiCmd", "(B)Lcom/lorribex/nfc/model/Data;", "GetLockAfiCmd_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? LockAfiCmd (sbyte reqFlags)
		{
			const string __id = "lockAfiCmd.(B)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (reqFlags);
			// Same single-flag call pattern as FormatNDEF, against lockAfiCmd.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='lockBlockCmd' and count(parameter)=2 and parameter[1][@type='byte'] and parameter[2][@type='int']]"
		[Register ("lockBlockCmd", "(BI)Lcom/lorribex/nfc/model/Data;", "GetLockBlockCmd_BIHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? LockBlockCmd (sbyte reqFlags, int block)
		{
			const string __id = "lockBlockCmd.(BI)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (block);
			// The id's (BI) means a byte then an int, matching the order reqFlags, block.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='lockDsfidCmd' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("lockDsfidCmd", "(B)Lcom/lorribex/nfc/model/Data;", "GetLockDsfidCmd_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? LockDsfidCmd (sbyte reqFlags)
		{
			const string __id = "lockDsfidCmd.(B)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (reqFlags);
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readConfiguration' and count(parameter)=2 and parameter[1][@type='byte'] and parameter[2][@type='int']]"
		[Register ("readConfiguration", "(BI)Lcom/lorribex/nfc/model/Data;", "GetReadConfiguration_BIHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? ReadConfiguration (sbyte reqFlags, int pointer)
		{
			const string __id = "readConfiguration.(BI)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (pointer);
			// pointer is passed as a Java int; there is no conversion or check between the managed
			// value and the Java argument.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readMultipleBlocksCmd' and count(parameter)=3 and parameter[1][@type='byte'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("readMultipleBlocksCmd", "(BII)Lcom/lorribex/nfc/model/Data;", "GetReadMultipleBlocksCmd_BIIHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? ReadMultipleBlocksCmd (sbyte reqFlags, int startBlock, int nrOfBlocks)
		{
			const string __id = "readMultipleBlocksCmd.(BII)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (startBlock);
			__args [2] = new JniArgumentValue (nrOfBlocks);
			// Unlike ReadOutEntireMemoryByReadSingleCmd, this returns a single Data for the whole
			// range.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readNdefRecord' and count(parameter)=0]"
		[Register ("readNdefRecord", "()[Landroid/nfc/NdefRecord;", "GetReadNdefRecordHandler")]
		public virtual unsafe global::Android.Nfc.NdefRecord[]? ReadNdefRecord ()
		{
			const string __id = "readNdefRecord.()[Landroid/nfc/NdefRecord;";
			// GetArray turns the returned Java array into a managed NdefRecord[] and, with
			// TransferLocalRef, releases the array's local reference; a null Java result comes
			// back as null.
			return (global::Android.Nfc.NdefRecord[]?) JNIEnv.GetArray (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Android.Nfc.NdefRecord));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readOutEntireMemoryByReadSingleCmd' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("readOutEntireMemoryByReadSingleCmd", "(B)Ljava/util/ArrayList;", "GetReadOutEntireMemoryByReadSingleCmd_BHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Lorribex.Nfc.Model.Data>? ReadOutEntireMemoryByReadSingleCmd (sbyte reqFlags)
		{
			const string __id = "readOutEntireMemoryByReadSingleCmd.(B)Ljava/util/ArrayList;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (reqFlags);
			// The Java ArrayList is wrapped as an IList of Data through
			// JavaList<Data>.FromJniHandle, which also takes over the local reference.
			return global::Android.Runtime.JavaList<global::Com.Lorribex.Nfc.Model.Data>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readOutEntireMemoryRaw' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("readOutEntireMemoryRaw", "(B)Ljava/util/ArrayList;", "GetReadOutEntireMemoryRaw_BHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Lorribex.Nfc.Model.Data>? ReadOutEntireMemoryRaw (sbyte reqFlags)
		{
			const string __id = "readOutEntireMemoryRaw.(B)Ljava/util/ArrayList;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (reqFlags);
			// Same list wrapping as ReadOutEntireMemoryByReadSingleCmd; only the Java method
			// called differs.
			return global::Android.Runtime.JavaList<global::Com.Lorribex.Nfc.Model.Data>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readSingleBlockCmd' and count(parameter)=2 and parameter[1][@type='byte'] and parameter[2][@type='int']]"
		[Register ("readSingleBlockCmd", "(BI)Lcom/lorribex/nfc/model/Data;", "GetReadSingleBlockCmd_BIHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? ReadSingleBlockCmd (sbyte reqFlags, int block)
		{
			const string __id = "readSingleBlockCmd.(BI)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (block);
			// Block index and flags are the only inputs; the block's bytes come back inside the
			// returned Data.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='readSystemInfo' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("readSystemInfo", "(B)Lcom/lorribex/nfc/model/Data;", "GetReadSystemInfo_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? ReadSystemInfo (sbyte requestFlag)
		{
			const string __id = "readSystemInfo.(B)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (requestFlag);
			// Same single-flag pattern; the parameter name differs but the byte is passed the same
			// way.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='resetToReadyCmd' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("resetToReadyCmd", "(B)Lcom/lorribex/nfc/model/Data;", "GetResetToReadyCmd_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? ResetToReadyCmd (sbyte reqFlags)
		{
			const string __id = "resetToReadyCmd.(B)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (reqFlags);
			// Sends only the flag byte; no other state of this wrapper changes.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='selectCmd' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("selectCmd", "(B)Lcom/lorribex/nfc/model/Data;", "GetSelectCmd_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? SelectCmd (sbyte reqFlags)
		{
			const string __id = "selectCmd.(B)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (reqFlags);
			// Same single-flag pattern against selectCmd.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='sendInventoryCommand' and count(parameter)=2 and parameter[1][@type='byte'] and parameter[2][@type='byte[]']]"
		[Register ("sendInventoryCommand", "(B[B)Lcom/lorribex/nfc/model/Data;", "GetSendInventoryCommand_BarrayBHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? SendInventoryCommand (sbyte requestFlag, byte[]? param)
		{
			const string __id = "sendInventoryCommand.(B[B)Lcom/lorribex/nfc/model/Data;";
			// NewArray copies param into a new Java byte[], giving a local reference that this
			// method owns until the finally block.
			IntPtr native_param = JNIEnv.NewArray (param);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (requestFlag);
				__args [1] = new JniArgumentValue (native_param);
				// The result is taken as __rm first so the finally block below still runs its copy
				// and cleanup after the wrap on the next line.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Copying the Java array back into param makes any change Java made to the bytes
				// visible to the caller; DeleteLocalRef then frees the reference at once instead
				// of at frame end, which matters because a thread's JNI local references are
				// limited.
				if (param != null) {
					JNIEnv.CopyArray (native_param, param);
					JNIEnv.DeleteLocalRef (native_param);
				}
				// Keeps the managed array reachable until both the Java call and the copy-back are
				// done.
				GC.KeepAlive (param);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='sendTransparentModeCmd' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("sendTransparentModeCmd", "([B)Lcom/lorribex/nfc/model/Data;", "GetSendTransparentModeCmd_arrayBHandler")]
		public override unsafe global::Com.Lorribex.Nfc.Model.Data? SendTransparentModeCmd (byte[]? cmd)
		{
			// Overrides the parent's member, so callers holding an NfcTag reference to a Type5Tag
			// reach this Java method.
			const string __id = "sendTransparentModeCmd.([B)Lcom/lorribex/nfc/model/Data;";
			// cmd is copied into a new Java byte[]; changes Java makes to it are copied back into
			// cmd in the finally block.
			IntPtr native_cmd = JNIEnv.NewArray (cmd);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_cmd);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (cmd != null) {
					JNIEnv.CopyArray (native_cmd, cmd);
					JNIEnv.DeleteLocalRef (native_cmd);
				}
				GC.KeepAlive (cmd);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='stayQuietCmd' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("stayQuietCmd", "(B)Lcom/lorribex/nfc/model/Data;", "GetStayQuietCmd_BHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? StayQuietCmd (sbyte requestFlag)
		{
			// Same single-flag pattern; requestFlag goes in the one argument slot.
			const string __id = "stayQuietCmd.(B)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (requestFlag);
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='updateNdefMessage' and count(parameter)=1 and parameter[1][@type='android.nfc.NdefRecord[]']]"
		[Register ("updateNdefMessage", "([Landroid/nfc/NdefRecord;)Z", "GetUpdateNdefMessage_arrayLandroid_nfc_NdefRecord_Handler")]
		public virtual unsafe bool UpdateNdefMessage (global::Android.Nfc.NdefRecord[]? records)
		{
			const string __id = "updateNdefMessage.([Landroid/nfc/NdefRecord;)Z";
			// Builds a Java NdefRecord[] holding the records' Java peers, owned by this method
			// until the finally block.
			IntPtr native_records = JNIEnv.NewArray (records);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_records);
				// InvokeVirtualBooleanMethod returns the Java boolean directly, so there is no
				// result reference to wrap or release.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				if (records != null) {
					// Copies the Java array's elements back into records, so any element Java
					// replaced is replaced in the caller's array too.
					JNIEnv.CopyArray (native_records, records);
					JNIEnv.DeleteLocalRef (native_records);
				}
				GC.KeepAlive (records);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='writeAfiCmd' and count(parameter)=2 and parameter[1][@type='byte'] and parameter[2][@type='byte']]"
		[Register ("writeAfiCmd", "(BB)Lcom/lorribex/nfc/model/Data;", "GetWriteAfiCmd_BBHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? WriteAfiCmd (sbyte reqFlags, sbyte writeByte)
		{
			const string __id = "writeAfiCmd.(BB)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (writeByte);
			// Two byte arguments: the flags first, then the single value byte, matching (BB) in
			// the id.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='writeConfiguration' and count(parameter)=3 and parameter[1][@type='byte'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("writeConfiguration", "(BII)Lcom/lorribex/nfc/model/Data;", "GetWriteConfiguration_BIIHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? WriteConfiguration (sbyte reqFlags, int pointer, int valueParam)
		{
			const string __id = "writeConfiguration.(BII)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (pointer);
			__args [2] = new JniArgumentValue (valueParam);
			// Order pointer then valueParam follows the Java signature; both are plain ints with
			// no range check here.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='writeDsfidCmd' and count(parameter)=2 and parameter[1][@type='byte'] and parameter[2][@type='byte']]"
		[Register ("writeDsfidCmd", "(BB)Lcom/lorribex/nfc/model/Data;", "GetWriteDsfidCmd_BBHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? WriteDsfidCmd (sbyte reqFlags, sbyte writeByte)
		{
			const string __id = "writeDsfidCmd.(BB)Lcom/lorribex/nfc/model/Data;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (reqFlags);
			__args [1] = new JniArgumentValue (writeByte);
			// Same two-byte call as WriteAfiCmd, against writeDsfidCmd.
			return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='writeMultipleBlocksCmd' and count(parameter)=4 and parameter[1][@type='byte'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='byte[]']]"
		[Register ("writeMultipleBlocksCmd", "(BII[B)Lcom/lorribex/nfc/model/Data;", "GetWriteMultipleBlocksCmd_BIIarrayBHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? WriteMultipleBlocksCmd (sbyte reqFlags, int startBlock, int nrOfBlocks, byte[]? writeDataBytes)
		{
			const string __id = "writeMultipleBlocksCmd.(BII[B)Lcom/lorribex/nfc/model/Data;";
			// The data bytes are copied into a new Java array; their length is not checked against
			// nrOfBlocks on this side.
			IntPtr native_writeDataBytes = JNIEnv.NewArray (writeDataBytes);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (reqFlags);
				__args [1] = new JniArgumentValue (startBlock);
				__args [2] = new JniArgumentValue (nrOfBlocks);
				// The Java array goes last, matching the [B at the end of the (BII[B) signature.
				__args [3] = new JniArgumentValue (native_writeDataBytes);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (writeDataBytes != null) {
					// Copy-back and release of the data array run even when the Java call throws,
					// because they sit in the finally block.
					JNIEnv.CopyArray (native_writeDataBytes, writeDataBytes);
					JNIEnv.DeleteLocalRef (native_writeDataBytes);
				}
				GC.KeepAlive (writeDataBytes);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lorribex.nfc.tag']/class[@name='Type5Tag']/method[@name='writeSingleBlockCmd' and count(parameter)=3 and parameter[1][@type='byte'] and parameter[2][@type='int'] and parameter[3][@type='byte[]']]"
		[Register ("writeSingleBlockCmd", "(BI[B)Lcom/lorribex/nfc/model/Data;", "GetWriteSingleBlockCmd_BIarrayBHandler")]
		public virtual unsafe global::Com.Lorribex.Nfc.Model.Data? WriteSingleBlockCmd (sbyte reqFlags, int block, byte[]? writeBytes)
		{
			const string __id = "writeSingleBlockCmd.(BI[B)Lcom/lorribex/nfc/model/Data;";
			// The block's bytes are copied into a new Java byte[] owned by this method until
			// cleanup.
			IntPtr native_writeBytes = JNIEnv.NewArray (writeBytes);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (reqFlags);
				__args [1] = new JniArgumentValue (block);
				// Argument order flags, block, data matches (BI[B) in the id.
				__args [2] = new JniArgumentValue (native_writeBytes);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorribex.Nfc.Model.Data> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (writeBytes != null) {
					// Java's view of the bytes after the call is copied into writeBytes, then the
					// local reference is freed; with a null writeBytes both steps are skipped.
					JNIEnv.CopyArray (native_writeBytes, writeBytes);
					JNIEnv.DeleteLocalRef (native_writeBytes);
				}
				GC.KeepAlive (writeBytes);
			}
		}

	}
}
