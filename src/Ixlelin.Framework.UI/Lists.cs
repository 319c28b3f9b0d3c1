/*
 * Builds a paged, clickable list of a stored query's rows and loads stored button sets for a
 * screen. WebCellsPanel must be driven in order. OnInit reads the requested page and the logon
 * user, and optional where clauses then go onto the query, which is built on first use. Process
 * reads one page plus a look-ahead row and computes a key string for each row, and Render writes
 * the table with previous and next links. The key strings line up by index with the rows, so a
 * clicked row can send its own key back with PICKUP. ZZBTNS gathers button rows from the ZZBTNS
 * table into a WebBTNS list, and dbToolbar exposes that list to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// The list of a stored query's rows (USQL_CODE), PageSize rows a page; each row carries its
    /// PK_DATA, and picking it sends PICKUP. Where clauses are added before Process.
    /// </summary>
    public class WebCellsPanel : BScreen
    {
        private string _ZZMUKI_EDITION = "";
        private string _Name = "";
        private string _USQL_CODE = "";
        private string _STATUS_CODE = "";
        /// <summary>
        /// Render writes nothing at all unless this is set.
        /// </summary>
        private bool _IsRender = false;
        private string _DbName = "";
        /// <summary>
        /// Rows shown per page; Process asks for one row more than this so Render can tell whether
        /// a next page exists.
        /// </summary>
        private int _PageSize = 15;
        private bool _WxfLook_Up = false;
        private VContexts _VIEW_STATUS = new VContexts();
        private string _VIEW_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        private string _ZZEventArgs = "";
        /// <summary>
        /// The key string of the current record; the row whose PK_DATA equals it is drawn with
        /// class current.
        /// </summary>
        private string _Pointer_Value = "";

        public string ZZMUKI_EDITION
        {
            get { return _ZZMUKI_EDITION; }
            set { _ZZMUKI_EDITION = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string USQL_CODE
        {
            get { return _USQL_CODE; }
            set { _USQL_CODE = value; }
        }

        public string STATUS_CODE
        {
            get { return _STATUS_CODE; }
            set { _STATUS_CODE = value; }
        }

        public bool IsRender
        {
            get { return _IsRender; }
            set { _IsRender = value; }
        }

        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public bool WxfLook_Up
        {
            get { return _WxfLook_Up; }
            set { _WxfLook_Up = value; }
        }

        public VContexts VIEW_STATUS
        {
            get { return _VIEW_STATUS; }
            set { _VIEW_STATUS = value; }
        }

        public string VIEW_STATUS_CODE
        {
            get { return _VIEW_STATUS_CODE; }
            set { _VIEW_STATUS_CODE = value; }
        }

        public string VIEW_STAGEU_CODE
        {
            get { return _VIEW_STAGEU_CODE; }
            set { _VIEW_STAGEU_CODE = value; }
        }

        public string ZZEventArgs
        {
            get { return _ZZEventArgs; }
            set { _ZZEventArgs = value; }
        }

        public string Pointer_Value
        {
            get { return _Pointer_Value; }
            set { _Pointer_Value = value; }
        }

        /// <summary>
        /// Built on the first call to Query and reused afterwards, so where clauses added before
        /// Process apply to the same statement that Process reads.
        /// </summary>
        private ZZSQLStatement _Statement = null;
        /// <summary>
        /// May hold PageSize + 1 rows after Process; only the first PageSize are drawn.
        /// </summary>
        private List<object[]> _Rows = new List<object[]>();
        /// <summary>
        /// One key string per row of _Rows, kept at the same index.
        /// </summary>
        private List<string> _PK_DATA = new List<string>();

        /// <summary>
        /// Takes the page asked for (posted as Name + "_PAGE") and the user of the request's live
        /// block.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            // A missing page value is stored as "0", and getInteger also turns a non-number into
            // 0, so a bad value shows the first page.
            VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"] ?? "0";
            ZZLiveBlock = objHttpContext.Request["ZZLiveBlock"] ?? "";
            XLiveManagement objLiveManagement = XLiveManagement.getInstance();
            // DbName is set on the instance before the live block is looked up through it.
            objLiveManagement.DbName = DbName;
            ZZLOGON_ID = objLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
        }

        private ZZQLite Query()
        {
            // The stored query is loaded only once, so Trans and UID_CODE must already be set when
            // Query is first called.
            if (_Statement == null)
            {
                _Statement = new ZZSQLStatement();
                _Statement.Trans = Trans;
                _Statement.UID_CODE = UID_CODE;
                _Statement.Process(USQL_CODE);
            }
            return _Statement.oZZQLite;
        }

        public void AddSimpleWhereClause(string cTable, string cColumn, string cValue)
        {
            // Goes through Query so the statement exists; the clause only counts if added before
            // Process reads.
            Query().AddSimpleWhereClause(cTable, cColumn, cValue);
        }

        public void AddXWhereClause(string cKind, string cColumns, string cText)
        {
            Query().AddXWhereClause(cKind, cColumns, cText);
        }

        /// <summary>
        /// Reads the page's rows, and one more to know whether a next page follows; a user without
        /// the ACCESS right on the screen gets none.
        /// </summary>
        public void Process()
        {
            // Without the ACCESS right the method returns early, leaving _Rows and _PK_DATA as
            // they were, which is empty unless Process ran before.
            ZZDocsPermission objDocsPermission = new ZZDocsPermission();
            objDocsPermission.Trans = Trans;
            if (!objDocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "ACCESS"))
            {
                return;
            }
            int iPage = VIEW_STATUS.getInteger("PAGE");
            ZZQLite objQuery = Query();
            // For PageSize 15 and page 2, _Restrict gets 46 and Read gets 30, which per the
            // summary yields that page's rows plus one more.
            objQuery._Restrict = (iPage + 1) * PageSize + 1;
            _Rows = objQuery.Read(iPage * PageSize);
            ZZCOLUMN objColumn = new ZZCOLUMN();
            objColumn.Trans = Trans;
            // One flag per attribute mapping, in column order, marking primary key columns; the
            // index i below assumes each row's values follow the mappings' order.
            List<bool> lstKeys = new List<bool>();
            foreach (AttributeMapping aMapping in objQuery.AttributeMappings)
            {
                objColumn.getDefault(aMapping.TableName, aMapping.ColumnName);
                lstKeys.Add(objColumn.PK_COLUMN_BIT);
            }
            // Each row's key joins Base64("column=value") for its key columns with "|"; key
            // columns A=1 and B=x give Base64("A=1") + "|" + Base64("B=x"), which Spliter with
            // DecodeBase64 reads back. A row with no key column gets "".
            _PK_DATA = _Rows.Select(r => string.Join("|", Enumerable.Range(0, r.Length).Where(i => lstKeys[i])
                .Select(i => ZZGeneral.Base64Encoder(objQuery.AttributeMappings[i].ColumnName + "=" + r[i])))).ToList();
        }

        internal void Render(HtmlTextWriter objTextWriter, ZZCaptions objCaptions)
        {
            if (!IsRender)
            {
                return;
            }
            int iPage = VIEW_STATUS.getInteger("PAGE");
            // Rows are clickable only on a lookup screen whose STATUS_CODE admits the view status,
            // taken as VIEW when none is set.
            bool bPick = WxfLook_Up && AComponent.HasStatus(STATUS_CODE, VIEW_STATUS_CODE == "" ? "VIEW" : VIEW_STATUS_CODE);
            // The look-ahead row is left out of the table but still counts for the next link
            // below.
            List<object[]> lstRows = _Rows.Take(PageSize).ToList();
            // Headers come from captions keyed "lbl_" plus each mapping's Name; the index i given
            // to the row function matches _PK_DATA because Take keeps Process's row order.
            Table(objTextWriter, Query().AttributeMappings.Select(m => objCaptions.Caption(UID_CODE, "lbl_" + m.Name)), lstRows,
                i => (_PK_DATA[i] == Pointer_Value ? " class=\"current\"" : "")
                    + (bPick ? " onclick=\"ZZEvent('PICKUP','VIEW','" + _PK_DATA[i] + "')\"" : ""));
            // The page number goes back under Name + "_PAGE", which OnInit reads and the page
            // script's ZZPage overwrites before submitting.
            objTextWriter.Write("<input type=\"hidden\" name=\"" + Name + "_PAGE\" value=\"" + iPage + "\">");
            if (iPage > 0)
            {
                objTextWriter.Write("<a href=\"#\" id=\"" + Name + "_PREV\" onclick=\"ZZPage('" + Name + "'," + (iPage - 1) + ")\">&lt;</a> ");
            }
            // More than PageSize rows means Process received the look-ahead row, so a further page
            // exists.
            if (_Rows.Count > PageSize)
            {
                objTextWriter.Write("<a href=\"#\" id=\"" + Name + "_NEXT\" onclick=\"ZZPage('" + Name + "'," + (iPage + 1) + ")\">&gt;</a>");
            }
        }

        /// <summary>
        /// A table of rows under their headers; fnRow gives the attributes of row i.
        /// </summary>
        internal static void Table(HtmlTextWriter objTextWriter, IEnumerable<string> cHeaders, List<object[]> lstRows, Func<int, string> fnRow)
        {
            // Headers and cell values are HTML encoded, but the text from fnRow is written as
            // given and must already be valid attribute markup.
            objTextWriter.Write("<table class=\"list\"><tr>");
            foreach (string cHeader in cHeaders)
            {
                objTextWriter.Write("<th>" + HttpUtility.HtmlEncode(cHeader) + "</th>");
            }
            objTextWriter.Write("</tr>");
            for (int i = 0; i < lstRows.Count; i++)
            {
                objTextWriter.Write("<tr" + fnRow(i) + ">");
                foreach (object oValue in lstRows[i])
                {
                    // Convert.ToString gives "" for a null cell.
                    objTextWriter.Write("<td>" + HttpUtility.HtmlEncode(Convert.ToString(oValue)) + "</td>");
                }
                objTextWriter.Write("</tr>");
            }
            objTextWriter.Write("</table>");
        }
    }

    /// <summary>
    /// Stored button sets (table ZZBTNS): Process loads the buttons of each ";" code in BTNS_CODE,
    /// of class BTN_CLASS_CODE when one is given, that the data status allows.
    /// </summary>
    public class ZZBTNS : BScreen
    {
        private string _BTNS_CODE = "";
        private string _BTN_CLASS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        private string _DATA_STATUS_CODE = "";

        public string BTNS_CODE
        {
            get { return _BTNS_CODE; }
            set { _BTNS_CODE = value; }
        }

        public string BTN_CLASS_CODE
        {
            get { return _BTN_CLASS_CODE; }
            set { _BTN_CLASS_CODE = value; }
        }

        public string VIEW_STAGEU_CODE
        {
            get { return _VIEW_STAGEU_CODE; }
            set { _VIEW_STAGEU_CODE = value; }
        }

        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }

        /// <summary>
        /// Internal so dbToolbar can expose it; Process replaces it rather than clearing it.
        /// </summary>
        internal WebBTNS _XWebBTNS = new WebBTNS();

        public void Process()
        {
            // Starting a new list on each call keeps a second Process from repeating buttons.
            _XWebBTNS = new WebBTNS();
            // Empty segments, such as from a trailing ";", are skipped; codes are handled in the
            // order given, and each code's buttons arrive sorted by ORDINAL.
            foreach (string cCode in BTNS_CODE.Split(';').Where(c => c != ""))
            {
                // An empty BTN_CLASS_CODE matches every class through @p1 = '', and a button with
                // an empty DATA_STATUS shows whatever the data status is.
                _XWebBTNS.AddRange(ZZGeneral.Select(Trans, "SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND (@p1 = '' OR BTN_CLASS_CODE = @p1)"
                    + " AND (DATA_STATUS = '' OR DATA_STATUS = @p2) ORDER BY ORDINAL", cCode, BTN_CLASS_CODE, DATA_STATUS_CODE));
            }
        }
    }

    /// <summary>
    /// The toolbar's button set: "BASIC" gives first, previous, next, last, new, edit, delete, save
    /// and cancel.
    /// </summary>
    public class dbToolbar : ZZBTNS
    {
        /// <summary>
        /// Process replaces the list, so a reference taken before a later Process keeps the old
        /// buttons.
        /// </summary>
        public WebBTNS XWebBTNS
        {
            get { return _XWebBTNS; }
        }
    }

    /// <summary>
    /// Buttons: each sends EVENT_ARGS with the view status EVENT_STATUS, and shows while the view
    /// status is in SHOW_STATUS.
    /// </summary>
    public class WebBTNS : List<VContexts>
    {
    }
}
