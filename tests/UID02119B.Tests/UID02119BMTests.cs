/*
 * Runs the business logic of UID02119BM against a fresh database made for each test, covering
 * browsing, lookup, rereads, defaults, add, update, delete, security filtering and search. The
 * logic is built through Logic, which opens a StreamContext on that database and keeps it so
 * Dispose can close it. Entities and events come from small builders. Outcomes are checked through
 * the entity's fields, its exception list flattened by Codes, and direct SQL through Scalar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>
    /// The business logic on a database made from the shipped SQL.
    /// </summary>
    public class UID02119BMTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this initializer creates a separate
        /// database file under a GUID name each time, and no test sees rows that another test
        /// changed.
        /// </summary>
        private string _DbName = TestDb.Create("UID02119B." + Guid.NewGuid().ToString("N") + ".db");
        private List<StreamContext> _Contexts = new List<StreamContext>();

        public void Dispose()
        {
            // Contexts are closed before the file is deleted, so no open connection still holds
            // it.
            _Contexts.ForEach(c => c.Close());
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _DbName));
        }

        /// <summary>
        /// Each call opens another context on the same file and gives it to a new logic object. The
        /// context and logon are set before Initialize runs, and "ADMIN" is the default user.
        /// </summary>
        private UID02119BM Logic(string cLOGON_ID = "ADMIN")
        {
            StreamContext objTrans = new StreamContext(_DbName);
            _Contexts.Add(objTrans);
            UID02119BM objLogic = new UID02119BM();
            objLogic.Trans = objTrans;
            objLogic.ZZLOGON_ID = cLOGON_ID;
            objLogic.Initialize();
            return objLogic;
        }

        private static UID02119BE Entity(string cCUS_CODE, string cITEM_NO = "", string cCUS_ITEM = "", string cUOM_CODE = "")
        {
            return new UID02119BE { CUS_CODE = cCUS_CODE, ITEM_NO = cITEM_NO, CUS_ITEM = cCUS_ITEM, UOM_CODE = cUOM_CODE };
        }

        /// <summary>
        /// Only a LOOKUP event carries a column and a search text in Data; every other event
        /// carries just its code.
        /// </summary>
        private static XEventArgs Event(string cUDEF_CODE, string cColumn = "", string cText = "")
        {
            XEventArgs objEventArgs = new XEventArgs { UDEF_CODE = cUDEF_CODE };
            if (cUDEF_CODE == "LOOKUP")
            {
                objEventArgs.Data["LOOKUP_COLUMN_NAME"] = cColumn;
                objEventArgs.Data["LOOKUP_DATA"] = cText;
            }
            return objEventArgs;
        }

        /// <summary>
        /// Flattens the exceptions to "Name Logistic" pairs joined by ";", for example "ITEM_NO
        /// DataNotFd;UOM_CODE DataNotFd". An empty list gives "".
        /// </summary>
        private static string Codes(UID02119BE objEntity)
        {
            return string.Join(";", objEntity.Exceptions.ConvertAll(e => e.Name + " " + e.Logistic));
        }

        private object Scalar(string cSql)
        {
            return TestDb.Execute(_DbName, cSql);
        }

        [Fact]
        public void Browsing_takes_the_first_and_last_rows_and_reports_each_end()
        {
            UID02119BM objLogic = Logic();
            Assert.Equal("A-100", objLogic.Retrieves(Event("FIRST"), Entity("C001")).ITEM_NO);
            Assert.Equal("B-300", objLogic.Retrieves(Event("LAST"), Entity("C001")).ITEM_NO);
            // An empty customer code browses across all customers, so LAST lands on C002 rather
            // than on a C001 item.
            UID02119BE objLast = objLogic.Retrieves(Event("LAST"), Entity(""));
            Assert.Equal("C002", objLast.CUS_CODE);
            Assert.Equal("2026/02/01 08:30:00", objLast.UZADD_DATE);
            Assert.Equal("", objLast.UZCHG_DATE);
            // With only P_DATA set, NEXT moves from customer C001 to the following customer.
            Assert.Equal("C002", objLogic.Retrieves(Event("NEXT"), new UID02119BE { P_DATA = "C001" }).CUS_CODE);
            // With a full key, NEXT and PREV move within customer C001: A-100 goes to A-200, and
            // B-300 goes back to A-200.
            Assert.Equal("A-200", objLogic.Retrieves(Event("NEXT"), Entity("C001", "A-100", "X-BOLT-8")).ITEM_NO);
            Assert.Equal("A-200", objLogic.Retrieves(Event("PREV"), Entity("C001", "B-300", "X-WASH-8")).ITEM_NO);
            // Moving past either end of C001's rows, or reading a customer with no rows, puts one
            // exception on CUS_CODE: DataEOF, DataBOF or DataBlank.
            Assert.Equal("CUS_CODE DataEOF", Codes(objLogic.Retrieves(Event("NEXT"), Entity("C001", "B-300", "X-WASH-8"))));
            Assert.Equal("CUS_CODE DataBOF", Codes(objLogic.Retrieves(Event("PREV"), Entity("C001"))));
            Assert.Equal("CUS_CODE DataBlank", Codes(objLogic.Retrieves(Event("FIRST"), Entity("C999"))));
            // CANCEL reports Verified and no exceptions, even for a customer with no rows.
            UID02119BE objCancel = objLogic.Retrieves(Event("CANCEL"), Entity("C999"));
            Assert.Equal("Verified", objCancel.DATA_STATUS_CODE);
            Assert.Empty(objCancel.Exceptions);
        }

        [Fact]
        public void Browsing_follows_the_order_setting()
        {
            // The setting is changed before Logic() is called, so the logic is created with
            // descending order. FIRST then gives C002, and within C001 B-300 comes first with
            // A-200 after it.
            Scalar("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZOrderByAsc'");
            UID02119BM objLogic = Logic();
            Assert.Equal("C002", objLogic.Retrieves(Event("FIRST"), Entity("")).CUS_CODE);
            Assert.Equal("C001", objLogic.Retrieves(Event("LAST"), Entity("")).CUS_CODE);
            Assert.Equal("B-300", objLogic.Retrieves(Event("FIRST"), Entity("C001")).ITEM_NO);
            Assert.Equal("A-200", objLogic.Retrieves(Event("NEXT"), Entity("C001", "B-300", "X-WASH-8")).ITEM_NO);
        }

        [Fact]
        public void Lookup_finds_the_text_in_one_column_or_in_any()
        {
            UID02119BM objLogic = Logic();
            // The column list begins with ";" and names every searchable CUSITEM column. "washer"
            // matches only row B-300.
            string cAnyColumn = ";CUSITEM.CUS_CODE;CUSITEM.ITEM_NO;CUSITEM.CUS_ITEM;CUSITEM.ITEM_NAME1;CUSITEM.ITEM_NAME2;CUSITEM.UOM_CODE";
            Assert.Equal("B-300", objLogic.Retrieves(Event("LOOKUP", cAnyColumn, "washer"), Entity("")).ITEM_NO);
            // The text "bolt/" finds C002's row with CUS_ITEM "BOLT/008", so the match ignores
            // case.
            Assert.Equal("C002", objLogic.Retrieves(Event("LOOKUP", "CUSITEM.CUS_ITEM", "bolt/"), Entity("")).CUS_CODE);
            // A column name without the CUSITEM prefix finds nothing: the entity is Unproven and
            // carries no exception.
            UID02119BE objMissed = objLogic.Retrieves(Event("LOOKUP", "CUS_ITEM", "washer"), Entity(""));
            Assert.Equal("Unproven", objMissed.DATA_STATUS_CODE);
            Assert.Empty(objMissed.Exceptions);
        }

        [Fact]
        public void A_reread_finds_the_row_by_its_key()
        {
            UID02119BM objLogic = Logic();
            Assert.Equal("Hex nut M8", objLogic.Retrieves(Event("RETRIEVE"), Entity("C001", "A-200", "X-NUT-8")).ITEM_NAME1);
            Assert.Equal("X-WASH-8", objLogic.Retrieves(Event("ACTIVETAB"), Entity("C001", "B-300")).CUS_ITEM);
            // A key whose CUS_ITEM does not belong to item A-200 finds no row and leaves the
            // status Unproven.
            Assert.Equal("Unproven", objLogic.Retrieves(Event("RETRIEVE"), Entity("C001", "A-200", "X-BOLT-8")).DATA_STATUS_CODE);
        }

        [Fact]
        public void Default_fills_the_stored_defaults_and_keeps_the_customer()
        {
            // Default keeps the customer, clears the item number and name, and fills in the stored
            // unit PCS.
            UID02119BE objEntity = Logic().Default(new UID02119BE { CUS_CODE = "C001", ITEM_NO = "A-100", ITEM_NAME1 = "old" });
            Assert.Equal(new[] { "C001", "", "", "PCS" }, new[] { objEntity.CUS_CODE, objEntity.ITEM_NO, objEntity.ITEM_NAME1, objEntity.UOM_CODE });
        }

        [Fact]
        public void AddNew_adds_the_row_stamped_with_the_users_data_access()
        {
            // The user's data-access code is set before the logic is made, and AddNew copies it
            // onto the new row.
            Scalar("UPDATE ZZDATA_ACCESS SET SECURITY_CODE1 = 'EAST' WHERE LOGON_ID = 'ADMIN'");
            // The spaces around " C-400 " are trimmed before the row is stored.
            UID02119BE objEntity = Logic().AddNew(Entity("C001", " C-400 ", "G-1", "KG"));
            Assert.Empty(objEntity.Exceptions);
            Assert.Equal("C-400", objEntity.ITEM_NO);
            Assert.Equal("EAST", objEntity.USECURITY_CODE1);
            Assert.NotEqual("", objEntity.UZADD_DATE);
            // The stored row records the adding user, the user's security code and a right value
            // of 90.
            Assert.Equal("ADMIN|EAST|90", Scalar("SELECT ZADD_USER || '|' || ZSECURITY_CODE1 || '|' || ZSECURITY_RIGHT FROM CUSITEM WHERE CUS_ITEM = 'G-1'"));
        }

        [Fact]
        public void AddNew_refuses_an_unknown_item_or_unit_an_existing_key_and_a_user_without_the_right()
        {
            UID02119BM objLogic = Logic();
            // Both the unknown item and the unknown unit are reported from a single call, not only
            // the first one found.
            Assert.Equal("ITEM_NO DataNotFd;UOM_CODE DataNotFd", Codes(objLogic.AddNew(Entity("C001", "Z-999", "G-1", "LTR"))));
            Assert.Equal("CUS_CODE DataExist", Codes(objLogic.AddNew(Entity("C001", "A-100", "X-BOLT-8"))));
            Assert.Equal("UID02119B NotAddnewRight", Codes(Logic("VIEWER").AddNew(Entity("C001", "A-100", "G-1"))));
            // The count stays at the 4 shipped rows, so none of the three refused adds wrote
            // anything.
            Assert.Equal(4L, Scalar("SELECT COUNT(*) FROM CUSITEM"));
        }

        [Fact]
        public void Update_changes_the_row_it_may_change()
        {
            UID02119BE objEntity = Entity("C001", "A-200", "X-NUT-8", "BOX");
            objEntity.ITEM_NAME1 = "Nut";
            objEntity = Logic().Update(objEntity);
            Assert.Empty(objEntity.Exceptions);
            Assert.Equal("ADMIN", objEntity.UZCHG_USER);
            Assert.Equal("Nut|BOX|ADMIN", Scalar("SELECT ITEM_NAME1 || '|' || UOM_CODE || '|' || ZCHG_USER FROM CUSITEM WHERE CUS_ITEM = 'X-NUT-8'"));
        }

        [Fact]
        public void Update_reports_every_missing_key_rows_beyond_the_users_rights_and_a_user_without_the_right()
        {
            UID02119BM objLogic = Logic();
            // An empty entity reports all three key fields as missing, in key order.
            Assert.Equal("CUS_CODE DataMiss;ITEM_NO DataMiss;CUS_ITEM DataMiss", Codes(objLogic.Update(Entity(""))));
            // Raising the row's ZSECURITY_RIGHT to 95 makes it unfindable for ADMIN's update,
            // which then reports DataNotFd.
            Scalar("UPDATE CUSITEM SET ZSECURITY_RIGHT = 95 WHERE CUS_ITEM = 'X-NUT-8'");
            Assert.Equal("CUS_CODE DataNotFd", Codes(objLogic.Update(Entity("C001", "A-200", "X-NUT-8"))));
            Assert.Equal("UID02119B NotUpdateRight", Codes(Logic("VIEWER").Update(Entity("C001", "A-100", "X-BOLT-8"))));
        }

        [Fact]
        public void Delete_removes_the_row_it_may_delete()
        {
            UID02119BM objLogic = Logic();
            Assert.Empty(objLogic.Delete(Entity("C001", "A-200", "X-NUT-8")).Exceptions);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM CUSITEM WHERE CUS_ITEM = 'X-NUT-8'"));
            // Delete with only a customer reports only ITEM_NO, whereas Update on an empty entity
            // reports every key field.
            Assert.Equal("ITEM_NO DataMiss", Codes(objLogic.Delete(Entity("C001"))));
            // Deleting the same key a second time finds no row.
            Assert.Equal("CUS_CODE DataNotFd", Codes(objLogic.Delete(Entity("C001", "A-200", "X-NUT-8"))));
            Assert.Equal("UID02119B NotDeleteRight", Codes(Logic("VIEWER").Delete(Entity("C001", "A-100", "X-BOLT-8"))));
        }

        [Fact]
        public void Rows_outside_the_users_security_codes_are_not_seen()
        {
            // Once ADMIN has SECURITY_CODE2 EAST, only the C002 rows tagged EAST remain visible.
            // C001 then reads as blank, and NOBODY is refused the screen entirely.
            Scalar("UPDATE ZZDATA_ACCESS SET SECURITY_CODE2 = 'EAST' WHERE LOGON_ID = 'ADMIN'");
            Scalar("UPDATE CUSITEM SET ZSECURITY_CODE2 = 'EAST' WHERE CUS_CODE = 'C002'");
            UID02119BM objLogic = Logic();
            Assert.Equal("C002", objLogic.Retrieves(Event("FIRST"), Entity("")).CUS_CODE);
            Assert.Equal("CUS_CODE DataBlank", Codes(objLogic.Retrieves(Event("FIRST"), Entity("C001"))));
            Assert.Equal("UID02119B NotAccessRight", Codes(Logic("NOBODY").Retrieves(Event("FIRST"), Entity(""))));
        }

        [Fact]
        public void Search_returns_the_filtered_rows_with_their_keys()
        {
            // All six T/V pairs are present with empty values, and only the first pair filters, on
            // ITEM_NO = A-100.
            XEventArgs objEventArgs = new XEventArgs { Top = 20 };
            foreach (string cKey in new[] { "T1", "V1", "T2", "V2", "T3", "V3" })
            {
                objEventArgs.Data[cKey] = "";
            }
            objEventArgs.Data["T1"] = "CUSITEM.ITEM_NO";
            objEventArgs.Data["V1"] = "A-100";
            Scalar("WITH RECURSIVE N(I) AS (SELECT 10 UNION ALL SELECT I + 1 FROM N WHERE I < 29) "
                + "INSERT INTO CUSITEM (CUS_CODE, ITEM_NO, CUS_ITEM) SELECT 'C003', 'A-100', 'P' || I FROM N");
            List<Dictionary<string, object>> lstRows = Logic().Search(objEventArgs, new UID02119BE()).Wxf.Rows;
            // These 20 rows together with the shipped A-100 rows give 21 returned rows at Top 20.
            // Row 1 is C002's, and its PK_DATA equals the one the entity builds from the same
            // three keys.
            Assert.Equal(21, lstRows.Count);
            Assert.Equal("BOLT/008", lstRows[1]["CUS_ITEM"]);
            Assert.Equal(Entity("C002", "A-100", "BOLT/008").PK_DATA, lstRows[1]["PK_DATA"]);
            UID02119BE objEntity = new UID02119BE();
            // UserDefine returns the very entity it was given.
            Assert.Same(objEntity, Logic().UserDefine(objEventArgs, objEntity));
        }
    }
}
