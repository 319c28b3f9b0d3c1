/*
 * Shared helpers for the framework. They cover a business error that carries a field, a message
 * code and a value, a string dictionary that reads missing values as "", an in-memory row builder,
 * and query helpers that turn SQLite reader rows into those dictionaries. There are also value
 * formatters and a splitter for the "name=value|..." key strings that list rows carry. The query
 * helpers close their reader before returning, and they also close their own context when they
 * opened it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;
using Dot.StreamObject;
using Mono.Data.Sqlite;

namespace Ixlelin.Framework.Util
{
    /// <summary>
    /// A business error: the field (Name), the message code (Logistic) and the value it is about
    /// (Refx).
    /// </summary>
    public class LogisticException : Exception
    {
        private string _Name = "";
        private string _Logistic = "";
        private string _Refx = "";

        public LogisticException(string cName, string cLogistic, string cRefx)
            : base(cName + " " + cLogistic + " " + cRefx)
        {
            _Name = cName;
            _Logistic = cLogistic;
            _Refx = cRefx;
        }

        public string Name
        {
            get { return _Name; }
        }

        public string Logistic
        {
            get { return _Logistic; }
        }

        public string Refx
        {
            get { return _Refx; }
        }
    }

    /// <summary>
    /// One row of values by name; a value not held reads as "".
    /// </summary>
    public class VContexts : Dictionary<string, string>
    {
        public string getValue(string cName)
        {
            string cValue;
            // A missing key and a null value both read as "".
            return TryGetValue(cName, out cValue) && cValue != null ? cValue : "";
        }

        public int getInteger(string cName)
        {
            int iValue;
            // A missing value, a non-number, or one outside the int range all give 0.
            return int.TryParse(getValue(cName), out iValue) ? iValue : 0;
        }

        public bool getBoolean(string cName)
        {
            // Only "yes", in any letter case, is true; "1" or "true" give false.
            return getValue(cName).ToUpper() == "YES";
        }
    }

    /// <summary>
    /// Rows of a query result: XDeclare names the columns, AddNew starts a row, Update keeps it.
    /// </summary>
    public class Wxf
    {
        private List<string> _Columns = new List<string>();
        private Dictionary<string, object> _Row = null;
        private List<Dictionary<string, object>> _Rows = new List<Dictionary<string, object>>();

        public void XDeclareStart()
        {
            // Clears both the columns and the rows, so each declaration starts from nothing.
            _Columns.Clear();
            _Rows.Clear();
        }

        public void XDeclare(AttributeMapping aMapping)
        {
            _Columns.Add(aMapping.Name);
        }

        public void XDeclareFinal()
        {
            // Must follow the XDeclare calls, which makes PK_DATA the last column.
            _Columns.Add("PK_DATA");
        }

        public void AddNew()
        {
            // Every declared column starts as "", so it can be read before it is set; reading an
            // undeclared name throws, while setting one adds it to this row only.
            _Row = new Dictionary<string, object>();
            foreach (string cColumn in _Columns)
            {
                _Row[cColumn] = "";
            }
        }

        public object this[string cName]
        {
            get { return _Row[cName]; }
            set { _Row[cName] = value; }
        }

        public string PK_DATA
        {
            get { return (string)_Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }

        /// <summary>
        /// Adds the current row object itself, so setting values after Update without calling
        /// AddNew first changes the row already added.
        /// </summary>
        public void Update()
        {
            _Rows.Add(_Row);
        }

        public List<Dictionary<string, object>> Rows
        {
            get { return _Rows; }
        }
    }

    public class ZZGeneral
    {
        public static string Base64Encoder(string cText)
        {
            // Base64 of the UTF-8 bytes; "A=1" becomes "QT0x".
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(cText));
        }

        /// <summary>
        /// The database file named by the setting DbName (web.config or App.config).
        /// </summary>
        public static string DbName()
        {
            // Gives "" when the setting is absent.
            return ConfigurationManager.AppSettings["DbName"] ?? "";
        }

        /// <summary>
        /// A value of the current request, "" when it has none.
        /// </summary>
        public static string XRequest(string cName)
        {
            // Needs a current request; a value missing from it gives "".
            return HttpContext.Current.Request[cName] ?? "";
        }

        /// <summary>
        /// The rows of a query whose values are @p0, @p1, ... in order.
        /// </summary>
        internal static List<VContexts> Select(StreamContext objTrans, string cSql, params object[] oValues)
        {
            List<VContexts> lstRows = new List<VContexts>();
            // The values are handed to the context as one array, which per the summary binds them
            // to @p0, @p1 and so on in order.
            using (SqliteDataReader objReader = objTrans.ExecuteReader(cSql, oValues))
            {
                while (objReader.Read())
                {
                    VContexts objRow = new VContexts();
                    for (int i = 0; i < objReader.FieldCount; i++)
                    {
                        // Each value is stored as a string under its column name, and a database
                        // null becomes "" through Convert.ToString; a repeated column name keeps
                        // the last value.
                        objRow[objReader.GetName(i)] = Convert.ToString(objReader.GetValue(i));
                    }
                    lstRows.Add(objRow);
                }
            }
            return lstRows;
        }

        /// <summary>
        /// Select on a context of its own over DbName.
        /// </summary>
        internal static List<VContexts> Select(string cDbName, string cSql, params object[] oValues)
        {
            StreamContext objTrans = new StreamContext(cDbName);
            try
            {
                // All rows are read into the list before the finally block closes the context, and
                // the context is closed even when the query throws.
                return Select(objTrans, cSql, oValues);
            }
            finally
            {
                objTrans.Close();
            }
        }
    }

    public class XConvert : Ixlelin.Framework.Business.BLogic
    {
        public string ToString(object oValue)
        {
            return oValue == null ? "" : oValue.ToString();
        }

        /// <summary>
        /// "" for a date never set.
        /// </summary>
        public string ToDateTimeString(DateTime dValue)
        {
            // DateTime.MinValue marks a date never set; any other date is written as
            // year/month/day with 24-hour time.
            return dValue == DateTime.MinValue ? "" : dValue.ToString("yyyy/MM/dd HH:mm:ss");
        }
    }

    /// <summary>
    /// Splits "a=1|b=2" into named values; with DecodeBase64 each pair is Base64 encoded.
    /// </summary>
    public class Spliter
    {
        private string _Text = "";
        private char _Separator = '|';
        private char _Separatorb = '=';
        private bool _DecodeBase64 = false;
        private VContexts _Values = new VContexts();

        public Spliter(string cText)
        {
            // A null text is taken as "", so Split then yields no values.
            _Text = cText ?? "";
        }

        public char Separator
        {
            get { return _Separator; }
            set { _Separator = value; }
        }

        public char Separatorb
        {
            get { return _Separatorb; }
            set { _Separatorb = value; }
        }

        public bool DecodeBase64
        {
            get { return _DecodeBase64; }
            set { _DecodeBase64 = value; }
        }

        public void Split()
        {
            _Values.Clear();
            // Empty parts are skipped, so "a=1||b=2" gives two values.
            foreach (string cPart in _Text.Split(new char[] { _Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                // With DecodeBase64 each part is decoded from UTF-8 Base64 before the name is
                // split off, and a part that is not valid Base64 throws FormatException.
                string cPair = _DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(cPart)) : cPart;
                int iAt = cPair.IndexOf(_Separatorb);
                // Only the first separator splits, so a value may itself contain "="; a part
                // without a name or without a separator is dropped, and a repeated name keeps the
                // last value.
                if (iAt > 0)
                {
                    _Values[cPair.Substring(0, iAt)] = cPair.Substring(iAt + 1);
                }
            }
        }

        public string this[string cName]
        {
            // A name not found reads as "".
            get { return _Values.getValue(cName); }
        }
    }
}
