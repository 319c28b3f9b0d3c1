// Stand-in for the sign-in, which is not part of this code: live blocks come from the seeded
// table ZZLIVE_BLOCK instead of a logon.
using System.Collections.Generic;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    /// <summary>
    /// Stand-in for the sign-in, which is not part of this code: the live blocks (LIVE_BLOCK to
    /// LOGON_ID and LOGON_LANG) are rows of table ZZLIVE_BLOCK that the seed data fills. An unknown
    /// live block gives empty values, and an empty logon id holds no rights.
    /// </summary>
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();
        private string _DbName = "";

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        public VContexts this[string cLiveBlock]
        {
            get
            {
                List<VContexts> lstRows = ZZGeneral.Select(_DbName,
                    "SELECT LOGON_ID, LOGON_LANG FROM ZZLIVE_BLOCK WHERE LIVE_BLOCK = @p0", cLiveBlock);
                return lstRows.Count > 0 ? lstRows[0] : new VContexts();
            }
        }
    }
}
