// Stand-in for Android's NFC reader: the phone's adapter, the tags that come near it and the two
// tag technologies the app opens. Called members only.
using Android.App;
using Android.Content;

namespace Android.Nfc
{
    public sealed class NfcAdapter
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ExtraTag = "android.nfc.extra.TAG";
        public const string ExtraId = "android.nfc.extra.ID";

        private PendingIntent? _dispatch;

        internal NfcAdapter()
        {
        }

        /// <summary>The phone's adapter, or null on a phone without one (setting DEVICE_NFC=none).</summary>
        internal static NfcAdapter? Default { get; set; }

        public bool IsEnabled { get; internal set; } = true;

        public static NfcAdapter? GetDefaultAdapter(Context? context) => Default;

        public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[]? filters, string[][]? techLists)
        {
            _dispatch = intent;
        }

        public void DisableForegroundDispatch(Activity activity)
        {
            _dispatch = null;
        }

        /// <summary>
        /// A tag comes near the phone. With foreground dispatch on, the activity gets a new intent
        /// as Android sends it: a tag with no NDEF message and no matching tech list arrives as
        /// TAG_DISCOVERED. Returns false when the adapter is off or no activity listens.
        /// </summary>
        internal bool Discover(Tag tag)
        {
            if (!IsEnabled || _dispatch == null)
            {
                return false;
            }
            var intent = new Intent(ActionTagDiscovered);
            intent.PutExtra(ExtraTag, tag);
            intent.PutExtra(ExtraId, tag.GetId());
            Microsoft.Maui.MauiAppCompatActivity.DeliverNewIntent(_dispatch.Activity, intent);
            return true;
        }
    }

    public sealed class Tag
    {
        private readonly byte[] _id;
        private readonly string[] _techList;

        internal Tag(byte[] id, params string[] techList)
        {
            _id = id;
            _techList = techList;
            // A small tag memory: the UID in the first pages, the rest empty.
            Memory = new byte[64];
            Array.Copy(id, Memory, Math.Min(id.Length, Memory.Length));
        }

        internal byte[] Memory { get; }

        public byte[] GetId() => (byte[])_id.Clone();

        public string[] GetTechList() => (string[])_techList.Clone();
    }
}

namespace Android.Nfc.Tech
{
    /// <summary>What both tag technologies share: a connection and a read of four pages.</summary>
    public abstract class BasicTagTechnology
    {
        protected BasicTagTechnology(Tag tag)
        {
            Tag = tag;
        }

        public Tag Tag { get; }
        public bool IsConnected { get; private set; }

        public void Connect() => IsConnected = true;

        public void Close() => IsConnected = false;

        protected byte[] Read(int page)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Tag is not connected");
            }
            var data = new byte[16];
            for (var i = 0; i < data.Length; i++)
            {
                data[i] = Tag.Memory[(page * 4 + i) % Tag.Memory.Length];
            }
            return data;
        }

        protected static bool Has(Tag tag, string tech) => tag.GetTechList().Contains(tech);
    }

    public sealed class NfcA : BasicTagTechnology
    {
        private NfcA(Tag tag) : base(tag)
        {
        }

        public static NfcA? Get(Tag tag) => Has(tag, "android.nfc.tech.NfcA") ? new NfcA(tag) : null;

        /// <summary>Answers the READ command (0x30, page); other commands are not supported.</summary>
        public byte[] Transceive(byte[] data)
        {
            if (data.Length < 2 || data[0] != 0x30)
            {
                throw new IOException("Transceive failed");
            }
            return Read(data[1]);
        }
    }

    public sealed class MifareUltralight : BasicTagTechnology
    {
        private MifareUltralight(Tag tag) : base(tag)
        {
        }

        public static MifareUltralight? Get(Tag tag) =>
            Has(tag, "android.nfc.tech.MifareUltralight") ? new MifareUltralight(tag) : null;

        public byte[] ReadPages(int pageOffset) => Read(pageOffset);
    }
}
