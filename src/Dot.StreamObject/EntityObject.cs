using System;
using System.Collections.Generic;

namespace Dot.StreamObject
{
    /// <summary>
    /// Base of the table entities: every property marked with AttributeMapping is one column of
    /// the table that the mapping names.
    /// </summary>
    public class EntityObject
    {
        private bool _Verified = false;

        /// <summary>
        /// The key as it was read or written, so an update may rewrite the key fields.
        /// </summary>
        internal Dictionary<string, object> _ReadKeys = null;

        /// <summary>
        /// True once the object was read from or written to the database.
        /// </summary>
        public bool Verified
        {
            get { return _Verified; }
            set { _Verified = value; }
        }
    }

    /// <summary>
    /// Maps an entity property to a table column; a stored query also describes each of its
    /// columns with one (Name is then the column's name in the result).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        private string _Name = "";
        private string _TableName = "";
        private string _ColumnName = "";

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }
    }

    public class Util
    {
        public static bool IsNullOrEmpty(string cValue)
        {
            return string.IsNullOrEmpty(cValue);
        }
    }

    /// <summary>
    /// Writes the log to the standard error: errors always, debug lines while IXLELIN_DEBUG_LOG is on.
    /// </summary>
    public class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string cFile, string cText)
        {
            if (IXLELIN_DEBUG_LOG)
            {
                Console.Error.WriteLine(DateTime.Now.ToString("s") + " DEBUG " + cFile + " " + cText);
            }
        }

        public static void Error(string cFile, object oError)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("s") + " ERROR " + cFile + " " + oError);
        }
    }
}
