/*
 * Drives the whole UID02119BUI screen in-process: each test builds an HttpContext from a query
 * string, runs ProcessRequest, and checks the HTML or JSON written to the response. The static
 * constructor keeps the test's App.config in effect after System.Web starts. Each instance
 * rebuilds the database at ZZGeneral.DbName, so every test starts from the shipped rows. Users are
 * chosen by the ZZLiveBlock value, and events travel as ZZEventArgs and ZZEventStatus fields.
 */
using System;
using System.IO;
using System.Web;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixlelin.Framework.Util;
using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>
    /// The screen as ASP.NET runs it: UID02119BUI handles a request built in-process.
    /// </summary>
    public class UID02119BUITests
    {
        /// <summary>
        /// Outside a web host, System.Web's start puts a configuration of its own in place, which
        /// finds no web.config; the test's App.config is put back for ZZGeneral.DbName.
        /// </summary>
        static UID02119BUITests()
        {
            // The private static field is read before HttpRuntime's static constructor can replace
            // it.
            FieldInfo objField = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object oConfigSystem = objField.GetValue(null);
            // The HttpRuntime type initializer is run now, so its replacement happens before the
            // saved value is written back rather than at some later first use.
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            objField.SetValue(null, oConfigSystem);
        }

        public UID02119BUITests()
        {
            // Every test uses the same database file name, so the file is recreated for each
            // instance rather than per test under a new name.
            TestDb.Create(ZZGeneral.DbName());
        }

        private static string Request(string cQuery)
        {
            StringWriter objWriter = new StringWriter();
            HttpContext objContext = new HttpContext(new HttpRequest("UID02119B.aspx", "http://localhost/UID02119B.aspx", cQuery), new HttpResponse(objWriter));
            // HttpContext.Current is set before ProcessRequest, so code that reads the current
            // context sees this request.
            HttpContext.Current = objContext;
            new UID02119BUI().ProcessRequest(objContext);
            return objWriter.ToString();
        }

        /// <summary>
        /// This query holds the admin live block, the postback flag and customer C001, and most
        /// tests add their event fields to it.
        /// </summary>
        private const string ADMIN = "ZZLiveBlock=LB-ADMIN&IsPostBack=1&UID02119A.XBPN_CODE=C001";

        /// <summary>
        /// Builds the attribute run exactly as the page renders an input, so a Contains check pins
        /// both the field and its value.
        /// </summary>
        private static string Value(string cName, string cValue)
        {
            return "name=\"" + cName + "\" id=\"" + cName + "\" value=\"" + cValue + "\"";
        }

        private static object Scalar(string cSql)
        {
            return TestDb.Execute(ZZGeneral.DbName(), cSql);
        }

        [Fact]
        public void Opening_for_a_customer_shows_the_form_the_tools_and_that_customers_list()
        {
            // Without IsPostBack this is a first open: the list holds C001's rows only, so C002's
            // BOLT/008 does not appear and only the view tools show.
            string cPage = Request("ZZLiveBlock=LB-ADMIN&UID02119A.XBPN_CODE=C001");
            Assert.Contains("<td>X-NUT-8</td>", cPage);
            Assert.DoesNotContain("BOLT/008", cPage);
            Assert.Contains("id=\"btn_NEW\"", cPage);
            Assert.DoesNotContain("id=\"btn_SAVE", cPage);
            Assert.Contains("name=\"Txt_Quick_Data\"", cPage);
            Assert.Contains(">Remark</th>", cPage);
            Assert.Contains(">Security code 1</th>", cPage);
            Assert.Contains("name=\"UID02119A.XBPN_CODE\" value=\"C001\"", cPage);
        }

        [Fact]
        public void Browsing_shows_the_first_and_last_record_and_the_message_at_an_end()
        {
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "A-100"), Request(ADMIN + "&ZZEventArgs=FIRST&ZZEventStatus=VIEW"));
            // Without a customer, LAST reaches C002's record BOLT/008.
            Assert.Contains(Value("Txt_CUSITEM_CUS_ITEM", "BOLT/008"), Request("ZZLiveBlock=LB-ADMIN&ZZEventArgs=LAST&ZZEventStatus=VIEW"));
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "A-200"), Request(ADMIN + "&ZZEventArgs=NEXT&ZZEventStatus=VIEW"
                + "&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_ITEM_NO=A-100&Txt_CUSITEM_CUS_ITEM=X-BOLT-8"));
            // PREV from C001's first record shows the DataBOF message and keeps A-100 on the form.
            string cPage = Request(ADMIN + "&ZZEventArgs=PREV&ZZEventStatus=VIEW&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_ITEM_NO=A-100");
            Assert.Contains("<li>Customer: no previous record DataBOF</li>", cPage);
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "A-100"), cPage);
        }

        [Fact]
        public void Lookup_shows_the_first_match_and_filters_the_list()
        {
            // The first match fills the form and also filters the list, and the chosen column is
            // echoed into the UID02119B.column hidden field.
            string cPage = Request(ADMIN + "&ZZEventArgs=LOOKUP&ZZEventStatus=VIEW&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN&Txt_Quick_Data=washer");
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "B-300"), cPage);
            Assert.DoesNotContain("<td>X-NUT-8</td>", cPage);
            Assert.Contains("name=\"UID02119B.column\" value=\"ZZLOOKUP_ANY_COLUMN\"", cPage);
            cPage = Request(ADMIN + "&ZZEventArgs=LOOKUP&ZZEventStatus=VIEW&Txt_Quick_Field=CUSITEM.CUS_ITEM&Txt_Quick_Data=nut");
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "A-200"), cPage);
            Assert.DoesNotContain("<td>X-BOLT-8</td>", cPage);
            // An empty quick field is echoed back as an empty column value.
            cPage = Request(ADMIN + "&ZZEventArgs=LOOKUP&ZZEventStatus=VIEW&Txt_Quick_Field=&Txt_Quick_Data=C001");
            Assert.Contains("name=\"UID02119B.column\" value=\"\"", cPage);
        }

        [Fact]
        public void Picking_a_row_shows_its_record_and_marks_it()
        {
            // The key is built by the entity and URL-encoded for the query. The row with that same
            // key is rendered with class "current".
            string cPK_DATA = new UID02119BE { CUS_CODE = "C001", ITEM_NO = "A-200", CUS_ITEM = "X-NUT-8" }.PK_DATA;
            string cPage = Request(ADMIN + "&ZZEventArgs=PICKUP&ZZEventStatus=VIEW&ZZEventOpts=" + HttpUtility.UrlEncode(cPK_DATA));
            Assert.Contains(Value("Txt_CUSITEM_CUS_ITEM", "X-NUT-8"), cPage);
            Assert.Contains("<tr class=\"current\" onclick=\"ZZEvent('PICKUP','VIEW','" + cPK_DATA + "')\">", cPage);
        }

        [Fact]
        public void Activating_the_tab_restores_the_lookup_column_and_stage()
        {
            // The lookup text, the column and the stage come back from hidden fields, and with
            // item B-300 the reread shows X-WASH-8.
            string cPage = Request(ADMIN + "&ZZEventArgs=ACTIVETAB&ZZEventStatus=VIEW&UID02119B.lookup=washer&UID02119B.column=ZZLOOKUP_ANY_COLUMN"
                + "&UID02119B.stage=CHECK&Txt_CUSITEM_ITEM_NO=B-300");
            Assert.Contains("name=\"Txt_Quick_Data\" value=\"washer\"", cPage);
            Assert.Contains("<span id=\"Txt_CUSITEM_USTAGE_CODE\">CHECK</span>", cPage);
            Assert.Contains(Value("Txt_CUSITEM_CUS_ITEM", "X-WASH-8"), cPage);
            Assert.DoesNotContain("<td>X-NUT-8</td>", cPage);
        }

        [Fact]
        public void The_list_pages_fifteen_rows_at_a_time()
        {
            // The loop adds 16 rows for C003, P10 to P25. At fifteen rows a page, page 0 holds P10
            // to P24 and shows a next link, while page 1 holds only P25 and shows none.
            for (int i = 10; i < 26; i++)
            {
                Scalar("INSERT INTO CUSITEM (CUS_CODE, ITEM_NO, CUS_ITEM) VALUES ('C003', 'A-100', 'P" + i + "')");
            }
            string cQuery = "ZZLiveBlock=LB-ADMIN&UID02119A.XBPN_CODE=C003";
            Assert.Contains("id=\"Wxf_NEXT\"", Request(cQuery));
            string cPage = Request(cQuery + "&Wxf_PAGE=1");
            Assert.Contains("<td>P25</td>", cPage);
            Assert.DoesNotContain("<td>P24</td>", cPage);
            Assert.DoesNotContain("id=\"Wxf_NEXT\"", cPage);
        }

        [Fact]
        public void New_fills_the_defaults_and_save_adds_the_row()
        {
            // DEFAULT in ADDNEW mode clears the posted item, fills unit PCS, and shows the item
            // browse button and the save button.
            string cPage = Request(ADMIN + "&ZZEventArgs=DEFAULT&ZZEventStatus=ADDNEW&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_ITEM_NO=A-100");
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "") + " size=\"18\" maxlength=\"18\" onblur=", cPage);
            Assert.Contains(Value("Txt_CUSITEM_UOM_CODE", "PCS"), cPage);
            Assert.Contains("id=\"Brw_Txt_CUSITEM_ITEM_NO\"", cPage);
            Assert.Contains("id=\"btn_SAVE_NEW\" onclick=\"ZZEvent('ADDNEW','VIEW')\"", cPage);
            // Every save posts with the same customer and CUS_ITEM G-1; only the item and the unit
            // vary.
            string cSave = ADMIN + "&ZZEventArgs=ADDNEW&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=ADDNEW&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_CUS_ITEM=G-1";
            cPage = Request(cSave + "&Txt_CUSITEM_ITEM_NO=C-400&Txt_CUSITEM_UOM_CODE=KG");
            Assert.Contains("<td>G-1</td>", cPage);
            // A successful add returns to VIEW mode, while a failed add stays in ADDNEW.
            Assert.Contains("name=\"ZZVIEW_STATUS_CODE\" value=\"VIEW\"", cPage);
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM CUSITEM WHERE CUS_ITEM = 'G-1'"));
            cPage = Request(cSave + "&Txt_CUSITEM_ITEM_NO=Z-9&Txt_CUSITEM_UOM_CODE=LTR");
            Assert.Contains("<li>Item no.: not found Z-9</li>", cPage);
            Assert.Contains("<li>Unit: not found LTR</li>", cPage);
            Assert.Contains("name=\"ZZVIEW_STATUS_CODE\" value=\"ADDNEW\"", cPage);
            // After C-400 was added with G-1, posting it again is refused as an existing key.
            Assert.Contains("<li>Customer: already exists C001</li>", Request(cSave + "&Txt_CUSITEM_ITEM_NO=C-400"));
        }

        [Fact]
        public void Edit_and_save_changes_the_row_and_cancel_leaves_edit_mode()
        {
            string cKey = ADMIN + "&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_ITEM_NO=A-200&Txt_CUSITEM_CUS_ITEM=X-NUT-8";
            // RETRIEVE in UPDATE mode renders the key field readonly and leaves the name editable.
            string cPage = Request(cKey + "&ZZEventArgs=RETRIEVE&ZZEventStatus=UPDATE");
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NAME1", "Hex nut M8") + " size=\"40\" maxlength=\"40\">", cPage);
            Assert.Contains(Value("Txt_CUSITEM_ITEM_NO", "A-200") + " size=\"18\" maxlength=\"18\" readonly>", cPage);
            cPage = Request(cKey + "&ZZEventArgs=UPDATE&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=UPDATE&Txt_CUSITEM_ITEM_NAME1=Nut");
            Assert.Contains("<td>Nut</td>", cPage);
            Assert.Contains("<span id=\"Txt_CUSITEM_UZCHG_USER\">ADMIN</span>", cPage);
            cPage = Request(cKey + "&ZZEventArgs=CANCEL&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=UPDATE");
            Assert.Contains("name=\"ZZVIEW_STATUS_CODE\" value=\"VIEW\"", cPage);
        }

        [Fact]
        public void Delete_removes_the_row()
        {
            string cPage = Request(ADMIN + "&ZZEventArgs=DELETE&ZZEventStatus=VIEW&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_ITEM_NO=A-200&Txt_CUSITEM_CUS_ITEM=X-NUT-8");
            Assert.DoesNotContain("<td>X-NUT-8</td>", cPage);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM CUSITEM WHERE CUS_ITEM = 'X-NUT-8'"));
        }

        [Fact]
        public void A_user_who_may_only_look_sees_no_security_fields_and_is_refused_changes()
        {
            // VIEWER's update is refused with a message, the security columns are hidden, and the
            // stored name is unchanged.
            string cQuery = "ZZLiveBlock=LB-VIEWER&IsPostBack=1&UID02119A.XBPN_CODE=C001&Txt_CUSITEM_CUS_CODE=C001&Txt_CUSITEM_ITEM_NO=A-200&Txt_CUSITEM_CUS_ITEM=X-NUT-8";
            string cPage = Request(cQuery + "&ZZEventArgs=UPDATE&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=UPDATE&Txt_CUSITEM_ITEM_NAME1=Nut");
            Assert.Contains("<li>This screen: no right to change </li>", cPage);
            Assert.DoesNotContain("Security code 1", cPage);
            Assert.Equal("Hex nut M8", Scalar("SELECT ITEM_NAME1 FROM CUSITEM WHERE CUS_ITEM = 'X-NUT-8'"));
        }

        [Fact]
        public void A_user_without_the_access_right_sees_no_rows_and_is_refused_browsing()
        {
            // NOBODY is refused browsing, and no rows are listed.
            string cPage = Request("ZZLiveBlock=LB-NOBODY&UID02119A.XBPN_CODE=C001&ZZEventArgs=FIRST&ZZEventStatus=VIEW");
            Assert.Contains("<li>This screen: no right to open this screen </li>", cPage);
            Assert.DoesNotContain("<td>X-BOLT-8</td>", cPage);
        }

        [Fact]
        public void Leaving_the_item_fills_its_names_and_unit()
        {
            // A refresh for ITEM_NO answers with JSON keyed by field id. An unknown item gives
            // "{}".
            Assert.Equal("{\"Txt_CUSITEM_ITEM_NAME1\":\"Hex nut M8\",\"Txt_CUSITEM_ITEM_NAME2\":\"Zinc plated\",\"Txt_CUSITEM_UOM_CODE\":\"PCS\"}",
                Request(ADMIN + "&ZZRefreshData=ITEM_NO&ZZRefreshKind=XREF&ZZRefreshValue=A-200"));
            Assert.Equal("{}", Request(ADMIN + "&ZZRefreshData=ITEM_NO&ZZRefreshKind=XREF&ZZRefreshValue=Z-9"));
        }

        [Fact]
        public void The_item_button_lists_the_parts_to_pick_from()
        {
            // ZZBrowse returns the pick list for the named field, one row per value, each carrying
            // its value in data-v.
            string cList = Request(ADMIN + "&ZZBrowse=ITEM_NO");
            Assert.Contains("<tr data-v=\"C-400\" onclick=\"ZZPick(this.getAttribute('data-v'))\"><td>C-400</td><td>Grease</td>", cList);
            Assert.Contains("data-v=\"PCS\"", Request(ADMIN + "&ZZBrowse=UOM_CODE"));
        }
    }
}
