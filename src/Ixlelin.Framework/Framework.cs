using System;
using System.Collections.Generic;
using System.Linq;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    /// <summary>
    /// The screen's stored defaults (table ZZDEFAULT).
    /// </summary>
    public class ZZDefault : BScreen
    {
        /// <summary>
        /// The stored default of the column, else the current value.
        /// </summary>
        public string getDefault(string cColumn, string cCurrent)
        {
            List<VContexts> lstRows = ZZGeneral.Select(Trans,
                "SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, cColumn);
            return lstRows.Count > 0 ? lstRows[0].getValue("DEFAULT_VALUE") : cCurrent;
        }
    }

    /// <summary>
    /// Stored settings (table ZZSETTING).
    /// </summary>
    public class ZZSetting : BLogic
    {
        /// <summary>
        /// True when the stored value, else the default, is "YES".
        /// </summary>
        public bool getBoolean(string cCode, string cDefault)
        {
            List<VContexts> lstRows = ZZGeneral.Select(Trans,
                "SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", cCode);
            return (lstRows.Count > 0 ? lstRows[0].getValue("SETTING_VALUE") : cDefault).ToUpper() == "YES";
        }
    }

    /// <summary>
    /// Document rights (ACCESS, ADDNEW, UPDATE, DELETE, SECURITY_CODE) granted per screen and user
    /// (table ZZDOCS_RIGHT).
    /// </summary>
    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string cUID_CODE, string cLOGON_ID, string cRight)
        {
            return ZZGeneral.Select(Trans,
                "SELECT RIGHT_CODE FROM ZZDOCS_RIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2",
                cUID_CODE, cLOGON_ID, cRight).Count > 0;
        }
    }

    /// <summary>
    /// A user's data access to a table (table ZZDATA_ACCESS): a row is the user's when each of its
    /// ZSECURITY_CODE1..6 equals the user's SECURITY_CODE1..6 that is not empty; the user may change
    /// or delete it when its ZSECURITY_RIGHT is no more than the user's SECURITY_RIGHT. The conditions
    /// apply the access for TABLE_NAME, loaded anew when another table's is loaded.
    /// </summary>
    public class ZZDataPermission : BLogic
    {
        private string _TABLE_NAME = "";
        private string _ACCESS_TABLE = "";
        private VContexts _ACCESS_AUTH = new VContexts();

        public string TABLE_NAME
        {
            get { return _TABLE_NAME; }
            set { _TABLE_NAME = value; }
        }

        public VContexts ACCESS_AUTH
        {
            get { return _ACCESS_AUTH; }
        }

        /// <summary>
        /// Loads the user's data access for TABLE_NAME into ACCESS_AUTH.
        /// </summary>
        public void DataAccessRight()
        {
            List<VContexts> lstRows = ZZGeneral.Select(Trans,
                "SELECT * FROM ZZDATA_ACCESS WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME);
            _ACCESS_AUTH = lstRows.Count > 0 ? lstRows[0] : new VContexts();
            _ACCESS_TABLE = TABLE_NAME;
        }

        public void AccessCondition(Condition objCondition)
        {
            if (_ACCESS_TABLE != TABLE_NAME)
            {
                DataAccessRight();
            }
            for (int i = 1; i <= 6; i++)
            {
                string cCode = _ACCESS_AUTH.getValue("SECURITY_CODE" + i);
                if (cCode != "")
                {
                    objCondition.Equals("ZSECURITY_CODE" + i, cCode);
                }
            }
        }

        public void UpdateCondition(Condition objCondition)
        {
            AccessCondition(objCondition);
            objCondition.LessThan("ZSECURITY_RIGHT", _ACCESS_AUTH.getInteger("SECURITY_RIGHT") + 1);
        }

        public void DeleteCondition(Condition objCondition)
        {
            UpdateCondition(objCondition);
        }
    }

    /// <summary>
    /// A stored query (table ZZUSQL): Process loads its columns and tables into oZZQLite.
    /// </summary>
    public class ZZSQLStatement : BScreen
    {
        private int _Restrict = 0;
        private ZZQLite _oZZQLite = new ZZQLite();

        public int Restrict
        {
            get { return _Restrict; }
            set { _Restrict = value; }
        }

        public ZZQLite oZZQLite
        {
            get { return _oZZQLite; }
        }

        public void Process(string cUSQL_CODE)
        {
            List<VContexts> lstRows = ZZGeneral.Select(Trans, "SELECT * FROM ZZUSQL WHERE USQL_CODE = @p0", cUSQL_CODE);
            if (lstRows.Count == 0)
            {
                throw new ArgumentException("No stored query " + cUSQL_CODE);
            }
            _oZZQLite = new ZZQLite();
            _oZZQLite._Trans = Trans;
            _oZZQLite._From = lstRows[0].getValue("SQL_FROM");
            _oZZQLite._Order = lstRows[0].getValue("SQL_ORDER");
            _oZZQLite._Restrict = _Restrict;
            foreach (string cColumn in lstRows[0].getValue("SQL_COLUMNS").Split(';'))
            {
                string[] cParts = cColumn.Split('.');
                _oZZQLite.AttributeMappings.Add(new AttributeMapping { Name = cParts[1], TableName = cParts[0], ColumnName = cParts[1] });
            }
        }
    }

    /// <summary>
    /// A stored query's statement: its columns (in SELECT order) and the where clauses added to it.
    /// Its values are handed to QueryRows through the transaction, as named parameters.
    /// </summary>
    public class ZZQLite
    {
        private List<AttributeMapping> _AttributeMappings = new List<AttributeMapping>();
        private List<string> _Where = new List<string>();
        private string _SQLStatement = "";
        internal StreamContext _Trans;
        internal string _From = "";
        internal string _Order = "";
        internal int _Restrict = 0;

        public List<AttributeMapping> AttributeMappings
        {
            get { return _AttributeMappings; }
        }

        public string SQLStatement
        {
            get { return _SQLStatement; }
        }

        /// <summary>
        /// Finds the text in the column, or with kind ZZLOOKUP_ANY_COLUMN in any column of the ";"
        /// list; a column not in the query is passed over.
        /// </summary>
        public void AddXWhereClause(string cKind, string cColumns, string cText)
        {
            if (string.IsNullOrEmpty(cColumns) || string.IsNullOrEmpty(cText))
            {
                return;
            }
            string[] cList = cKind == "ZZLOOKUP_ANY_COLUMN" ? cColumns.Split(';') : new string[] { cColumns };
            List<string> lstOr = new List<string>();
            foreach (string cColumn in cList)
            {
                AttributeMapping aMapping = _AttributeMappings.FirstOrDefault(m => string.Equals(cColumn, m.TableName + "." + m.ColumnName,
                    StringComparison.OrdinalIgnoreCase) || string.Equals(cColumn, m.Name, StringComparison.OrdinalIgnoreCase));
                if (aMapping != null)
                {
                    lstOr.Add(Column(aMapping.TableName, aMapping.ColumnName) + " LIKE " + Parameter(Condition.Like(cText)) + " ESCAPE '\\'");
                }
            }
            if (lstOr.Count > 0)
            {
                _Where.Add("(" + string.Join(" OR ", lstOr) + ")");
            }
        }

        internal void AddSimpleWhereClause(string cTable, string cColumn, object oValue)
        {
            _Where.Add(Column(cTable, cColumn) + " = " + Parameter(oValue));
        }

        public void Make()
        {
            _SQLStatement = "SELECT " + string.Join(", ", _AttributeMappings.Select(m => Column(m.TableName, m.ColumnName)))
                + " FROM " + _From
                + (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "")
                + (_Order != "" ? " ORDER BY " + _Order : "")
                + (_Restrict > 0 ? " LIMIT " + _Restrict : "");
        }

        /// <summary>
        /// Makes the statement and reads its rows, the first iSkip of them passed over.
        /// </summary>
        internal List<object[]> Read(int iSkip)
        {
            Make();
            List<object[]> lstRows = new List<object[]>();
            QueryRows objRows = new QueryRows(_Trans);
            objRows.CommandText = _SQLStatement;
            objRows.Open();
            for (; !objRows.EOF; objRows.MoveNext())
            {
                if (iSkip-- <= 0)
                {
                    lstRows.Add(_AttributeMappings.Select((m, i) => objRows[i]).ToArray());
                }
            }
            objRows.Close();
            return lstRows;
        }

        private string Parameter(object oValue)
        {
            string cName = "@q" + _Trans._Parameters.Count;
            _Trans._Parameters[cName] = oValue;
            return cName;
        }

        private static string Column(string cTable, string cColumn)
        {
            return Condition.Column(cTable) + "." + Condition.Column(cColumn);
        }
    }

    /// <summary>
    /// The column dictionary: getDefault loads what the table declares of the column.
    /// </summary>
    public class ZZCOLUMN : BLogic
    {
        private bool _PK_COLUMN_BIT = false;

        public bool PK_COLUMN_BIT
        {
            get { return _PK_COLUMN_BIT; }
        }

        public void getDefault(string cTable, string cColumn)
        {
            List<VContexts> lstRows = ZZGeneral.Select(Trans,
                "SELECT pk FROM pragma_table_info(@p0) WHERE name = @p1", cTable, cColumn);
            _PK_COLUMN_BIT = lstRows.Count > 0 && lstRows[0].getInteger("pk") > 0;
        }
    }

    public class ZZHDKeyLib : BLogic
    {
    }

    public class XOption : BScreen
    {
    }

    /// <summary>
    /// The screen's stored dependencies (table ZZXDEPEND): leaving a field fills others.
    /// </summary>
    public class XDepend : BScreen
    {
        private List<VContexts> _Depends = new List<VContexts>();

        public List<VContexts> Depends
        {
            get { return _Depends; }
        }

        public void Process()
        {
            _Depends = ZZGeneral.Select(Trans, "SELECT * FROM ZZXDEPEND WHERE UID_CODE = @p0", UID_CODE);
        }
    }

    /// <summary>
    /// The screen's custom field definitions (table ZZCDF), in ORDINAL order.
    /// </summary>
    public class ZZCDF : BScreen
    {
        private List<VContexts> _ZZCDFS = new List<VContexts>();

        public List<VContexts> ZZCDFS
        {
            get { return _ZZCDFS; }
        }

        public void Process()
        {
            _ZZCDFS = ZZGeneral.Select(Trans, "SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    /// <summary>
    /// Captions by screen and label id (table ZZCAPTION); the label id itself when none is stored.
    /// </summary>
    public class ZZCaptions
    {
        private string _DbName = "";
        private Dictionary<string, string> _Captions = new Dictionary<string, string>();

        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        public void LoadCaption()
        {
            _Captions.Clear();
            foreach (VContexts objRow in ZZGeneral.Select(_DbName, "SELECT * FROM ZZCAPTION"))
            {
                _Captions[objRow.getValue("UID_CODE") + "|" + objRow.getValue("LABEL_ID")] = objRow.getValue("CAPTION");
            }
        }

        public string Caption(string cUID_CODE, string cLabel)
        {
            string cCaption;
            return _Captions.TryGetValue(cUID_CODE + "|" + cLabel, out cCaption) ? cCaption : cLabel;
        }
    }
}
