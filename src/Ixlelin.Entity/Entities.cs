/*
 * Maps the tables CUSITEM, PARTBLM and UOMTBLM to entity classes, which StreamContext reads and
 * writes through the AttributeMapping on each property. Every property of a class names the same
 * table, and StreamContext takes the table from the first one. Which properties form the key is
 * read from the table itself, not from these classes. The classes hold values only and keep no
 * rules of their own.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// Table CUSITEM: the customer's own item code for one of our items; key CUS_CODE, ITEM_NO, CUS_ITEM.
    /// </summary>
    public class CUSITEMEntity : EntityObject
    {
        /// <summary>
        /// Strings start empty, so a NULL column read from the table leaves them empty rather than
        /// null.
        /// </summary>
        private string _CUS_CODE = "";
        private string _ITEM_NO = "";
        private string _CUS_ITEM = "";
        private string _ITEM_NAME1 = "";
        private string _ITEM_NAME2 = "";
        private string _UOM_CODE = "";
        /// <summary>
        /// If never set, this stays DateTime.MinValue, which SaveChanges writes as NULL; on a read,
        /// text dates are parsed into it.
        /// </summary>
        private DateTime _ZADD_DATE;
        private string _ZADD_USER = "";
        private DateTime _ZCHG_DATE;
        private string _ZCHG_USER = "";
        private string _ZSECURITY_CODE1 = "";
        private string _ZSECURITY_CODE2 = "";
        private string _ZSECURITY_CODE3 = "";
        private string _ZSECURITY_CODE4 = "";
        private string _ZSECURITY_CODE5 = "";
        private string _ZSECURITY_CODE6 = "";
        /// <summary>
        /// Read from the column through Convert.ChangeType, so an integer stored in SQLite arrives
        /// as an int.
        /// </summary>
        private int _ZSECURITY_RIGHT;

        /// <summary>
        /// ColumnName must match the table's column exactly, because the table's key columns are
        /// matched to properties by this name.
        /// </summary>
        [AttributeMapping(TableName = "CUSITEM", ColumnName = "CUS_CODE")]
        public string CUS_CODE
        {
            get { return _CUS_CODE; }
            set { _CUS_CODE = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ITEM_NO")]
        public string ITEM_NO
        {
            get { return _ITEM_NO; }
            set { _ITEM_NO = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "CUS_ITEM")]
        public string CUS_ITEM
        {
            get { return _CUS_ITEM; }
            set { _CUS_ITEM = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ITEM_NAME1")]
        public string ITEM_NAME1
        {
            get { return _ITEM_NAME1; }
            set { _ITEM_NAME1 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ITEM_NAME2")]
        public string ITEM_NAME2
        {
            get { return _ITEM_NAME2; }
            set { _ITEM_NAME2 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "UOM_CODE")]
        public string UOM_CODE
        {
            get { return _UOM_CODE; }
            set { _UOM_CODE = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            get { return _ZADD_DATE; }
            set { _ZADD_DATE = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            get { return _ZADD_USER; }
            set { _ZADD_USER = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            get { return _ZCHG_DATE; }
            set { _ZCHG_DATE = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            get { return _ZCHG_USER; }
            set { _ZCHG_USER = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            get { return _ZSECURITY_CODE1; }
            set { _ZSECURITY_CODE1 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            get { return _ZSECURITY_CODE2; }
            set { _ZSECURITY_CODE2 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            get { return _ZSECURITY_CODE3; }
            set { _ZSECURITY_CODE3 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            get { return _ZSECURITY_CODE4; }
            set { _ZSECURITY_CODE4 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            get { return _ZSECURITY_CODE5; }
            set { _ZSECURITY_CODE5 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            get { return _ZSECURITY_CODE6; }
            set { _ZSECURITY_CODE6 = value; }
        }

        [AttributeMapping(TableName = "CUSITEM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            get { return _ZSECURITY_RIGHT; }
            set { _ZSECURITY_RIGHT = value; }
        }
    }

    /// <summary>
    /// Table PARTBLM, the item master; key ITEM_NO.
    /// </summary>
    public class PARTBLMEntity : EntityObject
    {
        /// <summary>
        /// With only its key column, a PARTBLMEntity retrieved by key can only show, through
        /// Verified, whether that item exists.
        /// </summary>
        private string _ITEM_NO = "";

        [AttributeMapping(TableName = "PARTBLM", ColumnName = "ITEM_NO")]
        public string ITEM_NO
        {
            get { return _ITEM_NO; }
            set { _ITEM_NO = value; }
        }
    }

    /// <summary>
    /// Table UOMTBLM, the units of measure; key UOM_CODE.
    /// </summary>
    public class UOMTBLMEntity : EntityObject
    {
        /// <summary>
        /// Like PARTBLMEntity, this holds only the key, so retrieving it by key shows only, through
        /// Verified, whether the unit exists.
        /// </summary>
        private string _UOM_CODE = "";

        [AttributeMapping(TableName = "UOMTBLM", ColumnName = "UOM_CODE")]
        public string UOM_CODE
        {
            get { return _UOM_CODE; }
            set { _UOM_CODE = value; }
        }
    }
}
