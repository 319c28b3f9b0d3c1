using System.Collections.Generic;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    /// <summary>
    /// Base of the business logic and of the helpers it hands its context to: the live block,
    /// the transaction and the logon id.
    /// </summary>
    public class BLogic
    {
        private string _ZZLiveBlock = "";
        private StreamContext _Trans;
        private string _ZZLOGON_ID = "";

        public string ZZLiveBlock
        {
            get { return _ZZLiveBlock; }
            set { _ZZLiveBlock = value; }
        }

        public StreamContext Trans
        {
            get { return _Trans; }
            set { _Trans = value; }
        }

        public string ZZLOGON_ID
        {
            get { return _ZZLOGON_ID; }
            set { _ZZLOGON_ID = value; }
        }
    }

    /// <summary>
    /// A screen's helper that reads the stored data of one screen (UID_CODE).
    /// </summary>
    public class BScreen : BLogic
    {
        private string _UID_CODE = "";

        public string UID_CODE
        {
            get { return _UID_CODE; }
            set { _UID_CODE = value; }
        }
    }

    /// <summary>
    /// What an event hands to the business logic: its code (UDEF_CODE), its data and the row limit.
    /// </summary>
    public class XEventArgs
    {
        private string _UDEF_CODE = "";
        private Dictionary<string, string> _Data = new Dictionary<string, string>();
        private int _Top = 0;
        private string _Events = "";
        private string _STATUS_CODE = "";
        private string _Sender = "";

        public string UDEF_CODE
        {
            get { return _UDEF_CODE; }
            set { _UDEF_CODE = value; }
        }

        public Dictionary<string, string> Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public int Top
        {
            get { return _Top; }
            set { _Top = value; }
        }

        public string Events
        {
            get { return _Events; }
            set { _Events = value; }
        }

        public string STATUS_CODE
        {
            get { return _STATUS_CODE; }
            set { _STATUS_CODE = value; }
        }

        public string Sender
        {
            get { return _Sender; }
            set { _Sender = value; }
        }
    }
}
