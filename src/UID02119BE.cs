/*
 * Holds one CUSITEM row keyed by customer code, item number and customer item, along with a
 * status, an exception list, and security and audit fields that move with it between the view and
 * the model. Only the six column properties carry AttributeMapping to CUSITEM columns. PK_DATA
 * packs the three key fields into one string, and the UI's PICKUP branch splits that string back
 * into the same fields.
 */
using Ixlelin.Framework.Util;
using Dot.StreamObject;
using System;
using System.Collections.Generic;

namespace Ixlelin.UserPanel
{
    public class UID02119BE : EntityObject
    {
        /// <summary>
        /// Every string field starts as "" rather than null, so callers can concatenate or compare
        /// them without null checks until null is assigned.
        /// </summary>
        private string _CUS_CODE = "";
        private string _ITEM_NO = "";
        private string _CUS_ITEM = "";
        private string _ITEM_NAME1 = "";
        private string _ITEM_NAME2 = "";
        private string _UOM_CODE = "";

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

        /// <summary>
        /// This property is declared above its backing field, which C# allows. The field's
        /// initializer still runs when the object is built, so a new entity reports "Unproven". The
        /// UI accepts a retrieved entity only when the model has set this to "Verified".
        /// </summary>
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }

        /// <summary>
        /// A public field created empty with each instance. The UI reads its Count directly and
        /// treats zero entries as success, which is when it commits.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        private string _DATA_ATVT_CODE = "";
        private string _DATA_STATUS_CODE = "Unproven";
        private string _ATVT_CODE = "";
        private string _P_DATA = "";
        private Wxf _Wxf = new Wxf();

        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }

        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }

        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }

        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }

        /// <summary>
        /// Built fresh on every read. Each key is written as NAME=value and passed through
        /// ZZGeneral.Base64Encoder, and the three parts are joined by '|' in the order CUS_CODE,
        /// ITEM_NO, CUS_ITEM. For example, with CUS_CODE "C1", ITEM_NO "I9" and CUS_ITEM empty, the
        /// encoded inputs are "CUS_CODE=C1", "ITEM_NO=I9" and "CUS_ITEM=". The '|' separators sit
        /// outside the encoding, which matches the '|', '=' and base64 settings of the splitter in
        /// the UI's PICKUP branch.
        /// </summary>
        public string PK_DATA
        {
            get
            {
                return ZZGeneral.Base64Encoder("CUS_CODE=" + CUS_CODE)
                        + '|' + ZZGeneral.Base64Encoder("ITEM_NO=" + ITEM_NO)
                        + '|' + ZZGeneral.Base64Encoder("CUS_ITEM=" + CUS_ITEM)
                        ;
            }
        }

        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";
        /// <summary>
        /// Starts at 50 rather than 0, and a new entity keeps that value until it is set.
        /// </summary>
        private Int32 _USECURITY_RIGHT = 50;
        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";

        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }

        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }

        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }

        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }

        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }

        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }

        public int USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }

        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }

        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }

        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }

        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }

        public UID02119BE()
        {
        }
    }
}
