/*
 * Business logic for one screen over CUSITEM records, which are keyed by CUS_CODE, ITEM_NO and
 * CUS_ITEM. It checks and defaults entities, fills a grid from a stored query, moves through
 * records, and adds, updates and deletes them. Initialize must run before any other method,
 * because it hands the base class's ZZLiveBlock, Trans and ZZLOGON_ID to the helper objects the
 * other methods use. Business failures are reported by adding LogisticException entries to the
 * entity's Exceptions list and returning the same entity, so callers must check that list. AddNew
 * and Update both run Verify first and stop if it added any exception.
 */
using System;
using System.Collections.Generic;
using Ixlelin.Framework.Business;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Dot.StreamObject;
using Ixlelin.Entity;

namespace Ixlelin.UserPanel
{
    public class UID02119BM : BLogic
    {
        /// <summary>
        /// Tag passed to ZZTrace.Debug so the trace lines written by Retrieves can be found.
        /// </summary>
        private const string ZFILE_NAME = "UID02119BM";

        private const string IXLELIN_EDITION = "MIN";

        /// <summary>
        /// Scratch query shared by Verify, Update and Delete; each of them builds a new one before
        /// use, so its value means something only inside the method that set it.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;

        /// <summary>
        /// Holds the rows of the latest lookup in Verify; it is overwritten by the next lookup.
        /// </summary>
        private List<EntityObject> objEntityContainer;

        /// <summary>
        /// Root condition of the latest query; Retrieves sets it from its local criteriaRetrieve
        /// and passes it to StepCondition.
        /// </summary>
        private Condition objCondition;

        private ZZDefault objDefault = new ZZDefault();

        /// <summary>
        /// TABLE_NAME here is shared state: the value set last applies to the next AccessCondition,
        /// UpdateCondition or DeleteCondition call, and Verify leaves it at PARTBLM or UOMTBLM.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();

        /// <summary>
        /// Gate for each public operation, called with the screen code and an action of ACCESS,
        /// ADDNEW, UPDATE or DELETE.
        /// </summary>
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();

        /// <summary>
        /// Read by Retrieves for the ZZOrderByAsc setting, which decides the browse direction.
        /// </summary>
        private ZZSetting _Setting = new ZZSetting();

        /// <summary>
        /// Turns the stored audit dates into the strings shown on the entity's UZ*_DATE fields.
        /// </summary>
        private XConvert _Convert = new XConvert();

        public UID02119BM()
        {
            // Ties the defaults looked up in Default to this screen's code.
            objDefault.UID_CODE = "UID02119B";
        }

        /// <summary>
        /// Copies the session context from the base class into each helper, so it must be called
        /// after the base fields are set. A helper used before this runs would have no transaction.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock = base.ZZLiveBlock;
            objDefault.Trans = base.Trans;
            objDefault.ZZLOGON_ID = base.ZZLOGON_ID;
            _Convert.ZZLiveBlock = base.ZZLiveBlock;
            _Convert.Trans = base.Trans;
            _DataPermission.ZZLiveBlock = base.ZZLiveBlock;
            _DataPermission.Trans = base.Trans;
            _DataPermission.TABLE_NAME = "CUSITEM";
            _DataPermission.ZZLOGON_ID = base.ZZLOGON_ID;
            // Works out the user's data rights for CUSITEM; AddNew runs it again after resetting
            // the table name, before it reads ACCESS_AUTH.
            _DataPermission.DataAccessRight();
            _DocsPermission.ZZLiveBlock = base.ZZLiveBlock;
            _DocsPermission.Trans = base.Trans;
            _Setting.ZZLOGON_ID = base.ZZLOGON_ID;
            _Setting.Trans = base.Trans;
        }

        /// <summary>
        /// Trims the three key fields, so none of them may be null. It then checks ITEM_NO against
        /// PARTBLM and UOM_CODE against UOMTBLM under the user's data rights, and each check is
        /// skipped when its value is empty. Errors add up: a bad item and a bad unit both get
        /// reported in one call. On a match, the stored code replaces the one entered.
        /// </summary>
        public UID02119BE Verify(UID02119BE _Entity)
        {
            _Entity.CUS_CODE = _Entity.CUS_CODE.Trim();
            _Entity.ITEM_NO = _Entity.ITEM_NO.Trim();
            _Entity.CUS_ITEM = _Entity.CUS_ITEM.Trim();
            if (!Util.IsNullOrEmpty(_Entity.ITEM_NO))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(PARTBLMEntity));
                // Only existence matters, so one row is enough.
                objRetrieveEntity.Top = 1;
                objCondition = objRetrieveEntity.NewCondition();
                objCondition.Equals("ITEM_NO", _Entity.ITEM_NO);
                // Switches the rights filter to the parts table, which must happen before
                // AccessCondition; the value stays PARTBLM after this method returns unless the
                // unit check changes it again.
                _DataPermission.TABLE_NAME = "PARTBLM";
                _DataPermission.AccessCondition(objCondition);
                objEntityContainer = base.Trans.RetrieveEntitys(objRetrieveEntity);
                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("ITEM_NO", "DataNotFd", _Entity.ITEM_NO));
                }
                else
                {
                    PARTBLMEntity partEntity = (PARTBLMEntity)objEntityContainer[0];
                    // A row that comes back but is not Verified is reported the same way as no row
                    // at all.
                    if (partEntity.Verified)
                    {
                        _Entity.ITEM_NO = partEntity.ITEM_NO;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("ITEM_NO", "DataNotFd", _Entity.ITEM_NO));
                    }
                }
            }
            // Unlike the three key fields, UOM_CODE is not trimmed before this check.
            if (!Util.IsNullOrEmpty(_Entity.UOM_CODE))
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(UOMTBLMEntity));
                objRetrieveEntity.Top = 1;
                objCondition = objRetrieveEntity.NewCondition();
                objCondition.Equals("UOM_CODE", _Entity.UOM_CODE);
                _DataPermission.TABLE_NAME = "UOMTBLM";
                _DataPermission.AccessCondition(objCondition);
                objEntityContainer = base.Trans.RetrieveEntitys(objRetrieveEntity);
                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("UOM_CODE", "DataNotFd", _Entity.UOM_CODE));
                }
                else
                {
                    UOMTBLMEntity uomEntity = (UOMTBLMEntity)objEntityContainer[0];
                    if (uomEntity.Verified)
                    {
                        _Entity.UOM_CODE = uomEntity.UOM_CODE;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("UOM_CODE", "DataNotFd", _Entity.UOM_CODE));
                    }
                }
            }
            return _Entity;
        }

        /// <summary>
        /// Verifies each entity in order and returns a new list of the same objects, which the
        /// single Verify has changed in place; an empty input gives an empty list.
        /// </summary>
        public List<UID02119BE> Verify(List<UID02119BE> _Entitys)
        {
            List<UID02119BE> list = new List<UID02119BE>();
            foreach (UID02119BE item in _Entitys)
            {
                list.Add(Verify(item));
            }
            return list;
        }

        /// <summary>
        /// Passes the field name and the current value of five fields to objDefault.getDefault and
        /// stores what it returns; CUS_CODE is not passed through defaults.
        /// </summary>
        public UID02119BE Default(UID02119BE _Entity)
        {
            _Entity.ITEM_NO = objDefault.getDefault("ITEM_NO", _Entity.ITEM_NO);
            _Entity.CUS_ITEM = objDefault.getDefault("CUS_ITEM", _Entity.CUS_ITEM);
            _Entity.ITEM_NAME1 = objDefault.getDefault("ITEM_NAME1", _Entity.ITEM_NAME1);
            _Entity.ITEM_NAME2 = objDefault.getDefault("ITEM_NAME2", _Entity.ITEM_NAME2);
            _Entity.UOM_CODE = objDefault.getDefault("UOM_CODE", _Entity.UOM_CODE);
            return _Entity;
        }

        /// <summary>
        /// Defaults each entity in order into a new list holding the same objects.
        /// </summary>
        public List<UID02119BE> Default(List<UID02119BE> _Entitys)
        {
            List<UID02119BE> list = new List<UID02119BE>();
            foreach (UID02119BE item in _Entitys)
            {
                list.Add(Default(item));
            }
            return list;
        }

        /// <summary>
        /// Fills a grid from the stored query QID02119B, narrowed by up to three filter pairs from
        /// the event data, after checking the ACCESS right. Each row also gets a PK_DATA string
        /// built from its key columns, so the grid row can later be tied back to its record.
        /// </summary>
        public UID02119BE Search(XEventArgs objEventArgs, UID02119BE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02119B", base.ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02119B", "NotAccessRight", ""));
                return _Entity;
            }
            ZZSQLStatement sqlStatement = new ZZSQLStatement();
            sqlStatement.Trans = base.Trans;
            sqlStatement.UID_CODE = "UID02119B";
            sqlStatement.ZZLiveBlock = base.ZZLiveBlock;
            // One more row than requested is read: with Top 50, Restrict is 51, and queryRows.Top
            // below uses the same limit.
            sqlStatement.Restrict = objEventArgs.Top + 1;
            sqlStatement.Process("QID02119B");
            ZZQLite oZZQLite = sqlStatement.oZZQLite;
            // Each filter pair takes its field from T1 to T3 and its value from V1 to V3 in the
            // event data.
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
            // Make must run after all where clauses are added, because SQLStatement is read from
            // oZZQLite right after.
            oZZQLite.Make();
            QueryRows queryRows = new QueryRows(base.Trans);
            queryRows.CommandText = oZZQLite.SQLStatement;
            queryRows.Top = sqlStatement.Restrict;
            queryRows.Open();
            // All grid columns are declared, one per attribute mapping, and XDeclareFinal is
            // called before the first AddNew.
            Wxf wxf = new Wxf();
            wxf.XDeclareStart();
            foreach (AttributeMapping aMapping in oZZQLite.AttributeMappings)
            {
                wxf.XDeclare(aMapping);
            }
            wxf.XDeclareFinal();
            ZZCOLUMN column = new ZZCOLUMN();
            column.Trans = base.Trans;
            while (!queryRows.EOF)
            {
                string cPK_DATA = "";
                wxf.AddNew();
                int iColumn = 0;
                // Values are read by position, so the order of AttributeMappings must match the
                // column order of the query text.
                foreach (AttributeMapping aMapping in oZZQLite.AttributeMappings)
                {
                    object oValue = queryRows[iColumn];
                    wxf[aMapping.Name] = oValue;
                    // Loads the column settings for this mapping's table and column, so
                    // PK_COLUMN_BIT tells whether it belongs to the key.
                    column.getDefault(aMapping.TableName, aMapping.ColumnName);
                    if (column.PK_COLUMN_BIT)
                    {
                        if (cPK_DATA != "")
                        {
                            cPK_DATA += "|";
                        }
                        // Key parts are joined with "|" in column order, each part encoding
                        // "NAME=value"; keys CUS_CODE C100 and ITEM_NO A1 give the encoding of
                        // "CUS_CODE=C100", then "|", then the encoding of "ITEM_NO=A1".
                        cPK_DATA += ZZGeneral.Base64Encoder(aMapping.ColumnName + "=" + oValue);
                    }
                    iColumn++;
                }
                wxf.PK_DATA = cPK_DATA;
                wxf.Update();
                queryRows.MoveNext();
            }
            queryRows.Close();
            _Entity.Wxf = wxf;
            return _Entity;
        }

        /// <summary>
        /// Finds one CUSITEM record for the mode in UDEF_CODE. The switch adds each mode's filter
        /// and sort to the root condition, and then data rights and a CUS_CODE match are added for
        /// every mode. Only the first returned row is copied into the entity. An empty result is
        /// handled per mode: NEXT, PREV, FIRST and LAST report an end or blank error, while the
        /// other modes return without one.
        /// </summary>
        public UID02119BE Retrieves(XEventArgs objEventArgs, UID02119BE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02119B", base.ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02119B", "NotAccessRight", ""));
                return _Entity;
            }
            CriteriaRetrieve criteriaRetrieve = new CriteriaRetrieve(typeof(CUSITEMEntity));
            criteriaRetrieve.Top = objEventArgs.Top;
            objCondition = criteriaRetrieve.NewCondition();
            // Browse direction comes from the ZZOrderByAsc setting; LAST and PREV sort the other
            // way so that the wanted row comes first.
            bool bOrderByAsc = _Setting.getBoolean("ZZOrderByAsc", "YES");
            switch (objEventArgs.UDEF_CODE)
            {
                case "FIRST":
                    {
                        criteriaRetrieve.OrderBy("CUS_CODE", bOrderByAsc);
                        break;
                    }
                case "LAST":
                    {
                        // Sorting against the browse order makes the last record in browse order
                        // the first row returned.
                        criteriaRetrieve.OrderBy("CUS_CODE", !bOrderByAsc);
                        break;
                    }
                case "NEXT":
                    {
                        // If the client sent no P_DATA, NEXT steps from the key of the record on
                        // screen. Otherwise it steps from P_DATA. For example, with ascending order
                        // and P_DATA "C100", the query returns the first code greater than "C100".
                        if (_Entity.P_DATA == "")
                        {
                            StepCondition(objCondition, _Entity, bOrderByAsc);
                        }
                        else if (bOrderByAsc)
                        {
                            objCondition.GreaterThan("CUS_CODE", _Entity.P_DATA);
                        }
                        else
                        {
                            objCondition.LessThan("CUS_CODE", _Entity.P_DATA);
                        }
                        criteriaRetrieve.OrderBy("CUS_CODE", bOrderByAsc);
                        break;
                    }
                case "PREV":
                    {
                        // PREV always steps from the key on screen and ignores P_DATA. With
                        // ascending order it asks for smaller keys sorted descending, so the
                        // nearest earlier record comes first.
                        StepCondition(objCondition, _Entity, !bOrderByAsc);
                        criteriaRetrieve.OrderBy("CUS_CODE", !bOrderByAsc);
                        break;
                    }
                case "CANCEL":
                    {
                        criteriaRetrieve.OrderBy("CUS_CODE", bOrderByAsc);
                        break;
                    }
                case "LOOKUP":
                    {
                        ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                        ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
                        // LOOKUP_COLUMN_NAME is a ";"-separated list; after the ";" is added,
                        // "CUS_CODE;ITEM_NO" becomes "CUS_CODE;ITEM_NO;" and splits into three
                        // entries, the last one empty. Each entry is passed to Expression with
                        // LOOKUP_DATA.
                        string cColumn_List = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                        string cLookup_Data = objEventArgs.Data["LOOKUP_DATA"];
                        cColumn_List += ";";
                        string[] cColumns = cColumn_List.Split(';');
                        for (int i = 0; i < cColumns.Length; i++)
                        {
                            string columnName = cColumns[i];
                            // With more than one entry in Data, each column's expression goes into
                            // its own nested condition, which are alternatives as in
                            // StepCondition; otherwise it goes straight onto the root.
                            if (objEventArgs.Data.Count > 1)
                            {
                                Condition condition = objCondition.NewCondition();
                                condition.Expression(columnName, cLookup_Data);
                            }
                            else
                            {
                                objCondition.Expression(columnName, cLookup_Data);
                            }
                        }
                        criteriaRetrieve.OrderBy("CUS_CODE", bOrderByAsc);
                        break;
                    }
                case "ACTIVETAB":
                    {
                        // ACTIVETAB filters only on ITEM_NO and CUS_ITEM here; the CUS_CODE match
                        // is added after the switch.
                        if (_Entity.ITEM_NO != "")
                        {
                            objCondition.Equals("ITEM_NO", _Entity.ITEM_NO);
                        }
                        if (_Entity.CUS_ITEM != "")
                        {
                            objCondition.Equals("CUS_ITEM", _Entity.CUS_ITEM);
                        }
                        criteriaRetrieve.OrderBy("CUS_CODE", bOrderByAsc);
                        break;
                    }
                default:
                    {
                        // The default mode matches exactly on each key field that is not empty.
                        if (_Entity.CUS_CODE != "")
                        {
                            objCondition.Equals("CUS_CODE", _Entity.CUS_CODE);
                        }
                        if (_Entity.ITEM_NO != "")
                        {
                            objCondition.Equals("ITEM_NO", _Entity.ITEM_NO);
                        }
                        if (_Entity.CUS_ITEM != "")
                        {
                            objCondition.Equals("CUS_ITEM", _Entity.CUS_ITEM);
                        }
                        criteriaRetrieve.OrderBy("CUS_CODE", bOrderByAsc);
                        break;
                    }
            }
            // Data rights are added in every mode, using whatever TABLE_NAME _DataPermission holds
            // at this point.
            _DataPermission.AccessCondition(objCondition);
            // Runs after the switch for every mode, so a non-empty CUS_CODE also narrows FIRST,
            // LAST, LOOKUP and ACTIVETAB to that customer.
            if (!Util.IsNullOrEmpty(_Entity.CUS_CODE))
            {
                objCondition.Equals("CUS_CODE", _Entity.CUS_CODE);
            }
            List<CUSITEMEntity> entities = base.Trans.RetrieveEntitys<CUSITEMEntity>(criteriaRetrieve);
            ZZTrace.Debug(ZFILE_NAME, "...123456...[" + entities.Count);
            // An empty NEXT means the end was passed, and an empty PREV means the start was
            // passed; both return before any field is overwritten, so the record on screen stays
            // as it was.
            if (entities.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataEOF", "DataEOF"));
                return _Entity;
            }
            if (entities.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataBOF", "DataBOF"));
                return _Entity;
            }
            if (entities.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataBlank", "DataBlank"));
                return _Entity;
            }
            if (entities.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
                return _Entity;
            }
            if (entities.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
            {
                return _Entity;
            }
            // Any other mode with no rows leaves the entity as it is; CANCEL still marks it
            // Verified.
            if (entities.Count == 0)
            {
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                return _Entity;
            }
            // Even when Top allows more rows, only the first is used, which is the nearest one in
            // the chosen order.
            CUSITEMEntity cusItemEntity = entities[0];
            // Turns on the trace flag on every successful retrieve; nothing in this class turns it
            // off.
            ZZTrace.IXLELIN_DEBUG_LOG = true;
            _Entity.CUS_CODE = cusItemEntity.CUS_CODE;
            _Entity.ITEM_NO = cusItemEntity.ITEM_NO;
            _Entity.CUS_ITEM = cusItemEntity.CUS_ITEM;
            _Entity.ITEM_NAME1 = cusItemEntity.ITEM_NAME1;
            _Entity.ITEM_NAME2 = cusItemEntity.ITEM_NAME2;
            _Entity.UOM_CODE = cusItemEntity.UOM_CODE;
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(cusItemEntity.ZADD_DATE);
            _Entity.UZADD_USER = cusItemEntity.ZADD_USER;
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(cusItemEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = cusItemEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = cusItemEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = cusItemEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = cusItemEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = cusItemEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = cusItemEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = cusItemEntity.ZSECURITY_CODE6;
            // Marks the entity as matching a stored record.
            _Entity.DATA_STATUS_CODE = "Verified";
            return _Entity;
        }

        /// <summary>
        /// Adds the records after (bAfter) or before the one on screen in the order of its key
        /// CUS_CODE, ITEM_NO, CUS_ITEM, which is the browse order: one nested condition for each
        /// key column, of which one must hold. With the customer held, the step stays inside it.
        /// </summary>
        private void StepCondition(Condition objCondition, UID02119BE _Entity, bool bAfter)
        {
            string[] cColumns = new string[] { "CUS_CODE", "ITEM_NO", "CUS_ITEM" };
            string[] cValues = new string[] { _Entity.CUS_CODE, _Entity.ITEM_NO, _Entity.CUS_ITEM };
            // With the key C1, A, X and bAfter set, the nested conditions are: CUS_CODE > C1;
            // CUS_CODE = C1 and ITEM_NO > A; CUS_CODE = C1, ITEM_NO = A and CUS_ITEM > X.
            for (int i = 0; i < cColumns.Length; i++)
            {
                Condition objStep = objCondition.NewCondition();
                for (int j = 0; j < i; j++)
                {
                    objStep.Equals(cColumns[j], cValues[j]);
                }
                if (bAfter)
                {
                    objStep.GreaterThan(cColumns[i], cValues[i]);
                }
                else
                {
                    objStep.LessThan(cColumns[i], cValues[i]);
                }
            }
        }

        /// <summary>
        /// Checks the ADDNEW right, then Verify, then rejects a key that already exists, and then
        /// saves a new CUSITEM row stamped with the creator and the user's security codes. Verify
        /// runs before the existence check, so the check uses the trimmed keys and the stored item
        /// code. Unlike Update and Delete, it does not reject empty keys itself.
        /// </summary>
        public UID02119BE AddNew(UID02119BE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02119B", base.ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02119B", "NotAddnewRight", ""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "ADDNEW";
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }
            CUSITEMEntity cusItemEntity = new CUSITEMEntity();
            ZZHDKeyLib keyLib = new ZZHDKeyLib();
            keyLib.Trans = base.Trans;

            cusItemEntity.CUS_CODE = _Entity.CUS_CODE;
            cusItemEntity.ITEM_NO = _Entity.ITEM_NO;
            cusItemEntity.CUS_ITEM = _Entity.CUS_ITEM;
            // Loads by the three key fields set above; Verified afterwards means the row exists,
            // which gives DataExist.
            base.Trans.RetrieveEntity(cusItemEntity);
            if (cusItemEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataExist", _Entity.CUS_CODE));
                return _Entity;
            }
            // Only the add fields are stamped; the change fields keep what a new entity holds and
            // are copied back as they are.
            cusItemEntity.ZADD_DATE = DateTime.Now;
            cusItemEntity.ZADD_USER = base.ZZLOGON_ID;
            // Verify left the table name at PARTBLM or UOMTBLM, so it is reset and the rights
            // worked out again; otherwise ACCESS_AUTH would not give the user's CUSITEM security
            // codes.
            _DataPermission.TABLE_NAME = "CUSITEM";
            _DataPermission.DataAccessRight();
            cusItemEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            cusItemEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            cusItemEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            cusItemEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            cusItemEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            cusItemEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            cusItemEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(cusItemEntity.ZADD_DATE);
            _Entity.UZADD_USER = cusItemEntity.ZADD_USER;
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(cusItemEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = cusItemEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = cusItemEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = cusItemEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = cusItemEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = cusItemEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = cusItemEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = cusItemEntity.ZSECURITY_CODE6;
            // The key and data fields are assigned right before the save, so the saved row carries
            // the values from the entity.
            cusItemEntity.CUS_CODE = _Entity.CUS_CODE;
            cusItemEntity.ITEM_NO = _Entity.ITEM_NO;
            cusItemEntity.CUS_ITEM = _Entity.CUS_ITEM;
            cusItemEntity.ITEM_NAME1 = _Entity.ITEM_NAME1;
            cusItemEntity.ITEM_NAME2 = _Entity.ITEM_NAME2;
            cusItemEntity.UOM_CODE = _Entity.UOM_CODE;
            base.Trans.SaveChanges(cusItemEntity);
            _Entity.DATA_STATUS_CODE = "Verified";
            return _Entity;
        }

        /// <summary>
        /// Checks the UPDATE right, then reports every empty key before running Verify, so one call
        /// can return several DataMiss errors plus Verify's errors. Any exception stops it before
        /// the database is touched. The row is found by its full key under the user's update
        /// rights, so the key itself cannot be changed here.
        /// </summary>
        public UID02119BE Update(UID02119BE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02119B", base.ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02119B", "NotUpdateRight", ""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "UPDATE";
            if (_Entity.CUS_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataMiss", ""));
            }
            if (_Entity.ITEM_NO == "")
            {
                _Entity.Exceptions.Add(new LogisticException("ITEM_NO", "DataMiss", ""));
            }
            if (_Entity.CUS_ITEM == "")
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_ITEM", "DataMiss", ""));
            }
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }
            // Verify changes the table name to PARTBLM or UOMTBLM; the update filter applies the
            // user's rights on CUSITEM.
            _DataPermission.TABLE_NAME = "CUSITEM";
            objRetrieveEntity = new CriteriaRetrieve(typeof(CUSITEMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("CUS_CODE", _Entity.CUS_CODE);
            objCondition.Equals("ITEM_NO", _Entity.ITEM_NO);
            objCondition.Equals("CUS_ITEM", _Entity.CUS_ITEM);
            // Adds the user's update rights for CUSITEM, so a row the user may not change is
            // reported as DataNotFd.
            _DataPermission.UpdateCondition(objCondition);
            EntityObject entityObject = base.Trans.RetrieveEntity(objRetrieveEntity);
            if (entityObject != null)
            {
                CUSITEMEntity cusItemEntity = (CUSITEMEntity)entityObject;
                if (cusItemEntity.Verified)
                {
                    // Only the change audit and the data fields are written; the add audit and the
                    // security codes keep their stored values, which are then copied back to the
                    // entity.
                    cusItemEntity.ZCHG_DATE = DateTime.Now;
                    cusItemEntity.ZCHG_USER = base.ZZLOGON_ID;
                    cusItemEntity.CUS_CODE = _Entity.CUS_CODE;
                    cusItemEntity.ITEM_NO = _Entity.ITEM_NO;
                    cusItemEntity.CUS_ITEM = _Entity.CUS_ITEM;
                    cusItemEntity.ITEM_NAME1 = _Entity.ITEM_NAME1;
                    cusItemEntity.ITEM_NAME2 = _Entity.ITEM_NAME2;
                    cusItemEntity.UOM_CODE = _Entity.UOM_CODE;
                    base.Trans.SaveChanges(cusItemEntity);
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(cusItemEntity.ZADD_DATE);
                    _Entity.UZADD_USER = cusItemEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(cusItemEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = cusItemEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = cusItemEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = cusItemEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = cusItemEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = cusItemEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = cusItemEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = cusItemEntity.ZSECURITY_CODE6;
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataNotFd", ""));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataNotFd", ""));
            }
            return _Entity;
        }

        /// <summary>
        /// Checks the DELETE right and stops at the first empty key field. The keys are used as
        /// given, with no trim and no Verify. The row is found by its full key under the user's
        /// delete rights. Success is shown only by an empty Exceptions list, because
        /// DATA_STATUS_CODE is not changed.
        /// </summary>
        public UID02119BE Delete(UID02119BE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02119B", base.ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02119B", "NotDeleteRight", ""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "DELETE";
            if (_Entity.CUS_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataMiss", ""));
                return _Entity;
            }
            if (_Entity.ITEM_NO == "")
            {
                _Entity.Exceptions.Add(new LogisticException("ITEM_NO", "DataMiss", ""));
                return _Entity;
            }
            if (_Entity.CUS_ITEM == "")
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_ITEM", "DataMiss", ""));
                return _Entity;
            }
            objRetrieveEntity = new CriteriaRetrieve(typeof(CUSITEMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("CUS_CODE", _Entity.CUS_CODE);
            objCondition.Equals("ITEM_NO", _Entity.ITEM_NO);
            objCondition.Equals("CUS_ITEM", _Entity.CUS_ITEM);
            _DataPermission.DeleteCondition(objCondition);
            EntityObject entityObject = base.Trans.RetrieveEntity(objRetrieveEntity);
            if (entityObject != null)
            {
                // A returned row that is not Verified is treated as missing, and nothing is
                // deleted.
                if (entityObject.Verified)
                {
                    base.Trans.DeleteEntity(entityObject);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("CUS_CODE", "DataNotFd", ""));
            }
            return _Entity;
        }

        /// <summary>
        /// Returns the entity unchanged and reads nothing from cMethod.
        /// </summary>
        public UID02119BE UserDefine(XEventArgs cMethod, UID02119BE _Entity)
        {
            return _Entity;
        }
    }
}
