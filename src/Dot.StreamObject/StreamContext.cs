using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    /// <summary>
    /// The SQLite database file DbName (relative to the application's folder). A Writeable context
    /// works on one connection in a transaction that Commit ends and starts anew; any other opens a
    /// connection for each call, so it holds neither a transaction nor a connection between calls.
    /// </summary>
    public class StreamContext
    {
        private string _DbName;
        /// <summary>
        /// Null until Writeable is set true; while it is null, ExecuteReader opens a fresh
        /// connection for each statement and leaves its closing to the reader.
        /// </summary>
        private SqliteConnection _Connection = null;
        private SqliteTransaction _Transaction = null;
        private bool _Writeable = false;

        /// <summary>
        /// Values of statements built elsewhere (ZZQLite) that QueryRows binds by name.
        /// </summary>
        internal Dictionary<string, object> _Parameters = new Dictionary<string, object>();

        public StreamContext(string DbName)
        {
            _DbName = DbName;
        }

        public bool Writeable
        {
            get { return _Writeable; }
            set
            {
                _Writeable = value;
                // Only the first switch to true opens the connection and transaction. Setting it
                // true again keeps them, and setting it false changes only the flag, leaving both
                // open until Close.
                if (_Writeable && _Transaction == null)
                {
                    _Connection = Open();
                    _Transaction = _Connection.BeginTransaction();
                }
            }
        }

        public void Commit()
        {
            if (_Transaction != null)
            {
                _Transaction.Commit();
                // A new transaction starts at once, so a writeable context always has one open
                // between calls and later statements still join it.
                _Transaction = _Connection.BeginTransaction();
            }
        }

        public void RollBack()
        {
            if (_Transaction != null)
            {
                _Transaction.Rollback();
                // As in Commit, a new transaction is begun at once so the shared connection keeps
                // one for the statements that follow.
                _Transaction = _Connection.BeginTransaction();
            }
        }

        /// <summary>
        /// Ends the context; what was not committed is rolled back.
        /// </summary>
        public void Close()
        {
            if (_Transaction != null)
            {
                // Disposing the transaction without a commit is what rolls back the uncommitted
                // work, so it must come before the connection closes.
                _Transaction.Dispose();
                _Transaction = null;
                _Connection.Close();
            }
        }

        private SqliteConnection Open()
        {
            // The file is looked up from the application's base directory, not the working
            // directory; Path.Combine returns DbName unchanged if it is already an absolute path.
            SqliteConnection objConnection = new SqliteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _DbName));
            objConnection.Open();
            using (SqliteCommand objCommand = objConnection.CreateCommand())
            {
                // Makes SQLite wait up to 30000 ms for a lock held by another connection before it
                // reports the database as busy. This matters because contexts that are not
                // writeable open many separate connections.
                objCommand.CommandText = "PRAGMA busy_timeout = 30000";
                objCommand.ExecuteNonQuery();
            }
            return objConnection;
        }

        /// <summary>
        /// The statement's rows; its values are @p0, @p1, ... and the named ones. Outside a
        /// transaction the reader has a connection of its own, closed with it.
        /// </summary>
        internal SqliteDataReader ExecuteReader(string cSql, IList<object> objValues, IDictionary<string, object> objNamed = null)
        {
            // A null _Transaction is allowed here: the command then runs on its own connection
            // outside any explicit transaction.
            SqliteCommand objCommand = new SqliteCommand(cSql, _Connection ?? Open(), _Transaction);
            for (int i = 0; i < objValues.Count; i++)
            {
                // Positional values bind as @p0, @p1, ... in list order; a null becomes DBNull so
                // the column gets SQL NULL.
                objCommand.Parameters.AddWithValue("@p" + i, objValues[i] ?? DBNull.Value);
            }
            foreach (KeyValuePair<string, object> objValue in objNamed ?? new Dictionary<string, object>())
            {
                objCommand.Parameters.AddWithValue(objValue.Key, objValue.Value);
            }
            // CloseConnection ties the per-call connection to the reader, so closing or disposing
            // the reader also closes that connection; the shared connection must stay open, so it
            // gets Default.
            return objCommand.ExecuteReader(_Connection == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
        }

        internal void ExecuteNonQuery(string cSql, IList<object> objValues)
        {
            // The statement runs through the reader path to get the same parameter binding and
            // connection handling; closing the reader at once releases a per-call connection.
            ExecuteReader(cSql, objValues).Close();
        }

        public List<EntityObject> RetrieveEntitys(CriteriaRetrieve objCriteria)
        {
            Type objType = objCriteria.EntityType;
            List<PropertyInfo> lstColumns = Columns(objType);
            List<object> lstValues = new List<object>();
            // The selected columns and the reader's fields share the order of lstColumns, so field
            // i is read into property i below; the table name is taken from the first mapped
            // property.
            string cSql = "SELECT " + string.Join(", ", lstColumns.Select(p => Condition.Column(Mapping(p).ColumnName)))
                + " FROM " + Condition.Column(Mapping(lstColumns[0]).TableName);
            // ToSql adds to lstValues the values its text refers to; an empty string means there
            // is no condition and no WHERE.
            string cWhere = objCriteria.NewCondition().ToSql(lstValues);
            if (cWhere != "")
            {
                cSql += " WHERE " + cWhere;
            }
            List<string> lstKeys = KeyColumns(objType);
            if (objCriteria._OrderBy.Count > 0)
            {
                // Ties are ordered by the rest of the table's key, in the direction of the first
                // order column.
                string cDirection = objCriteria._OrderBy[0].EndsWith(" ASC") ? " ASC" : " DESC";
                // Order entries are used as written. A key column is left out when an entry begins
                // with that key as Condition.Column writes it, followed by a space. With order X
                // ASC and keys A, B the clause becomes X ASC, A ASC, B ASC. An entry not ending in
                // ASC makes the tie columns DESC.
                cSql += " ORDER BY " + string.Join(", ", objCriteria._OrderBy.Concat(lstKeys.Select(k => Condition.Column(k))
                    .Where(k => !objCriteria._OrderBy.Any(o => o.StartsWith(k + " "))).Select(k => k + cDirection)));
            }
            if (objCriteria.Top > 0)
            {
                // A Top of 0 or less adds no LIMIT.
                cSql += " LIMIT " + objCriteria.Top;
            }
            List<EntityObject> lstEntitys = new List<EntityObject>();
            using (SqliteDataReader objReader = ExecuteReader(cSql, lstValues))
            {
                while (objReader.Read())
                {
                    EntityObject objEntity = (EntityObject)Activator.CreateInstance(objType);
                    for (int i = 0; i < lstColumns.Count; i++)
                    {
                        object oValue = objReader.GetValue(i);
                        // A NULL column leaves the property at the value a new entity starts with.
                        if (oValue != DBNull.Value)
                        {
                            Type objPropertyType = lstColumns[i].PropertyType;
                            // Dates stored as text are parsed. Any other value is converted to the
                            // property's type, such as a SQLite integer to an int.
                            lstColumns[i].SetValue(objEntity, objPropertyType == typeof(DateTime) && oValue is string
                                ? DateTime.Parse((string)oValue) : Convert.ChangeType(oValue, objPropertyType));
                        }
                    }
                    objEntity.Verified = true;
                    // The key values are kept as read, so a later SaveChanges updates this row
                    // even if key properties change in between.
                    objEntity._ReadKeys = Keys(objEntity, lstKeys);
                    lstEntitys.Add(objEntity);
                }
            }
            return lstEntitys;
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve objCriteria) where T : EntityObject
        {
            // Each entity is created from CriteriaRetrieve.EntityType, so the cast throws unless T
            // is that type or a base of it.
            return RetrieveEntitys(objCriteria).Cast<T>().ToList();
        }

        /// <summary>
        /// The first entity the criteria finds, or null.
        /// </summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve objCriteria)
        {
            return RetrieveEntitys(objCriteria).FirstOrDefault();
        }

        /// <summary>
        /// Reloads the entity by the key set on it; Verified tells whether it was found.
        /// </summary>
        public void RetrieveEntity(EntityObject objEntity)
        {
            CriteriaRetrieve objCriteria = new CriteriaRetrieve(objEntity.GetType());
            // The condition uses the current values of the properties mapped to the table's
            // primary key columns.
            KeyCondition(objCriteria.NewCondition(), Keys(objEntity));
            EntityObject objFound = RetrieveEntity(objCriteria);
            if (objFound != null)
            {
                foreach (PropertyInfo objProperty in Columns(objEntity.GetType()))
                {
                    objProperty.SetValue(objEntity, objProperty.GetValue(objFound));
                }
                objEntity._ReadKeys = objFound._ReadKeys;
            }
            // When nothing is found the properties are left as they were, and only Verified turns
            // false.
            objEntity.Verified = objFound != null;
        }

        /// <summary>
        /// Inserts a new entity, or updates a read one by the key it was read with.
        /// </summary>
        public void SaveChanges(EntityObject objEntity)
        {
            List<PropertyInfo> lstColumns = Columns(objEntity.GetType());
            List<object> lstValues = new List<object>();
            List<string> lstNames = new List<string>();
            foreach (PropertyInfo objProperty in lstColumns)
            {
                object oValue = objProperty.GetValue(objEntity);
                // DateTime.MinValue, the value of a date never set, is written as NULL.
                lstValues.Add(oValue is DateTime && (DateTime)oValue == DateTime.MinValue ? null : oValue);
                lstNames.Add(Condition.Column(Mapping(objProperty).ColumnName));
            }
            string cTable = Condition.Column(Mapping(lstColumns[0]).TableName);
            string cSql;
            if (!objEntity.Verified)
            {
                // Parameters @p0, @p1, ... follow lstNames, so value i goes to column i.
                cSql = "INSERT INTO " + cTable + " (" + string.Join(", ", lstNames) + ") VALUES ("
                    + string.Join(", ", lstNames.Select((n, i) => "@p" + i)) + ")";
            }
            else
            {
                // lstValues already holds the n column values when ToSql adds the values of the
                // key condition, so those come after the SET values. The WHERE uses _ReadKeys, the
                // key as it was read or last saved.
                cSql = "UPDATE " + cTable + " SET " + string.Join(", ", lstNames.Select((n, i) => n + " = @p" + i))
                    + " WHERE " + KeyCondition(new Condition(), objEntity._ReadKeys).ToSql(lstValues);
            }
            ExecuteNonQuery(cSql, lstValues);
            objEntity.Verified = true;
            // The keys are taken again from the saved values, so the next save updates the row
            // under its new key.
            objEntity._ReadKeys = Keys(objEntity);
        }

        public void DeleteEntity(EntityObject objEntity)
        {
            List<object> lstValues = new List<object>();
            string cSql = "DELETE FROM " + Condition.Column(Mapping(Columns(objEntity.GetType())[0]).TableName)
                + " WHERE " + KeyCondition(new Condition(), objEntity._ReadKeys ?? Keys(objEntity)).ToSql(lstValues);
            ExecuteNonQuery(cSql, lstValues);
            // With Verified false, a later SaveChanges inserts the row again.
            objEntity.Verified = false;
        }

        private static Condition KeyCondition(Condition objCondition, Dictionary<string, object> objKeys)
        {
            foreach (KeyValuePair<string, object> objKey in objKeys)
            {
                // Each key column becomes one equality test on the condition.
                objCondition.Equals(objKey.Key, objKey.Value);
            }
            return objCondition;
        }

        /// <summary>
        /// The primary key columns of the entity's table, as the table declares them.
        /// </summary>
        private List<string> KeyColumns(Type objType)
        {
            List<object> lstValues = new List<object> { Mapping(Columns(objType)[0]).TableName };
            List<string> lstKeys = new List<string>();
            // pk gives each column's position within a composite key, so the list follows the
            // declared key order; a table without a primary key yields an empty list. This query
            // runs on every call.
            using (SqliteDataReader objReader = ExecuteReader("SELECT name FROM pragma_table_info(@p0) WHERE pk > 0 ORDER BY pk", lstValues))
            {
                while (objReader.Read())
                {
                    lstKeys.Add(objReader.GetString(0));
                }
            }
            return lstKeys;
        }

        private Dictionary<string, object> Keys(EntityObject objEntity)
        {
            return Keys(objEntity, KeyColumns(objEntity.GetType()));
        }

        /// <summary>
        /// The entity's values of the key columns.
        /// </summary>
        private static Dictionary<string, object> Keys(EntityObject objEntity, List<string> lstKeys)
        {
            List<PropertyInfo> lstColumns = Columns(objEntity.GetType());
            // Each key column is matched to the first property whose ColumnName equals it; First
            // throws when no property maps a key column.
            return lstKeys.ToDictionary(k => k, k => lstColumns.First(p => Mapping(p).ColumnName == k).GetValue(objEntity));
        }

        private static List<PropertyInfo> Columns(Type objType)
        {
            // Only public properties that carry AttributeMapping count as columns.
            return objType.GetProperties().Where(p => Mapping(p) != null).ToList();
        }

        private static AttributeMapping Mapping(PropertyInfo objProperty)
        {
            return (AttributeMapping)Attribute.GetCustomAttribute(objProperty, typeof(AttributeMapping));
        }
    }

    /// <summary>
    /// Reads the rows of CommandText one by one, at most Top of them (0 is no limit).
    /// </summary>
    public class QueryRows
    {
        private StreamContext _Trans;
        private string _CommandText = "";
        private int _Top = 0;
        private int _Read = 0;
        private bool _EOF = true;
        private SqliteDataReader _Reader = null;

        public QueryRows(StreamContext objTrans)
        {
            _Trans = objTrans;
        }

        public string CommandText
        {
            get { return _CommandText; }
            set { _CommandText = value; }
        }

        public int Top
        {
            get { return _Top; }
            set { _Top = value; }
        }

        public bool EOF
        {
            get { return _EOF; }
        }

        public object this[int iIndex]
        {
            // Valid only while EOF is false; reads column iIndex of the current row.
            get { return _Reader.GetValue(iIndex); }
        }

        public void Open()
        {
            Dictionary<string, object> objNamed = new Dictionary<string, object>();
            foreach (Match objMatch in Regex.Matches(_CommandText, "@q\\d+"))
            {
                // Each @q name in the text takes its value from the context's _Parameters. Because
                // \d+ matches greedily, @q12 is one name, not @q1. A name missing from _Parameters
                // throws.
                objNamed[objMatch.Value] = _Trans._Parameters[objMatch.Value];
            }
            _Reader = _Trans.ExecuteReader(_CommandText, new List<object>(), objNamed);
            _Read = 0;
            // The first row is read at once, so EOF and the indexer are ready as soon as Open
            // returns.
            MoveNext();
        }

        public void MoveNext()
        {
            // _Read counts the reads tried, including the one made by Open. With Top 2, Open reads
            // row 1 (_Read becomes 1) and MoveNext reads row 2 (_Read becomes 2). The next
            // MoveNext sets EOF without reading.
            _EOF = (_Top > 0 && _Read >= _Top) || !_Reader.Read();
            _Read++;
        }

        public void Close()
        {
            if (_Reader != null)
            {
                // Outside a transaction this also closes the connection that ExecuteReader opened
                // for the reader.
                _Reader.Close();
            }
        }
    }
}
