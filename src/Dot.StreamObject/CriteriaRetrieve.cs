using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dot.StreamObject
{
    /// <summary>
    /// What RetrieveEntitys reads: the entity type, its condition, order and row limit (Top 0 is
    /// no limit).
    /// </summary>
    public class CriteriaRetrieve
    {
        private Type _EntityType;
        private int _Top = 0;
        private Condition _Condition = new Condition();
        internal List<string> _OrderBy = new List<string>();

        public CriteriaRetrieve(Type objEntityType)
        {
            _EntityType = objEntityType;
        }

        internal Type EntityType
        {
            get { return _EntityType; }
        }

        public int Top
        {
            get { return _Top; }
            set { _Top = value; }
        }

        /// <summary>
        /// The criteria's root condition.
        /// </summary>
        public Condition NewCondition()
        {
            return _Condition;
        }

        public void OrderBy(string cColumn, bool bAscending)
        {
            _OrderBy.Add(Condition.Column(cColumn) + (bAscending ? " ASC" : " DESC"));
        }
    }

    /// <summary>
    /// The terms of one condition all hold; the nested conditions of one parent hold if any one
    /// does. A column may carry a "TABLE." prefix; an empty column adds nothing.
    /// </summary>
    public class Condition
    {
        private List<string> _Terms = new List<string>();
        private List<object> _Values = new List<object>();
        private List<Condition> _Conditions = new List<Condition>();

        public void Equals(string cColumn, object oValue)
        {
            Add("{0} = {1}", cColumn, oValue);
        }

        public void GreaterThan(string cColumn, object oValue)
        {
            Add("{0} > {1}", cColumn, oValue);
        }

        public void LessThan(string cColumn, object oValue)
        {
            Add("{0} < {1}", cColumn, oValue);
        }

        /// <summary>
        /// The column holds the text anywhere, in any case.
        /// </summary>
        public void Expression(string cColumn, string cText)
        {
            Add("{0} LIKE {1} ESCAPE '\\'", cColumn, Like(cText));
        }

        /// <summary>
        /// The LIKE pattern (escaped with '\') that finds the text anywhere.
        /// </summary>
        internal static string Like(string cText)
        {
            return "%" + cText.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
        }

        public Condition NewCondition()
        {
            Condition objCondition = new Condition();
            _Conditions.Add(objCondition);
            return objCondition;
        }

        private void Add(string cFormat, string cColumn, object oValue)
        {
            if (Util.IsNullOrEmpty(cColumn))
            {
                return;
            }
            _Terms.Add(string.Format(cFormat, Column(cColumn), "{0}"));
            _Values.Add(oValue);
        }

        /// <summary>
        /// The SQL of this condition, its values appended to objValues as @p0, @p1, ...
        /// </summary>
        internal string ToSql(List<object> objValues)
        {
            List<string> lstAnd = new List<string>();
            for (int i = 0; i < _Terms.Count; i++)
            {
                lstAnd.Add(string.Format(_Terms[i], "@p" + objValues.Count));
                objValues.Add(_Values[i]);
            }
            List<string> lstOr = new List<string>();
            foreach (Condition objCondition in _Conditions)
            {
                string cSql = objCondition.ToSql(objValues);
                if (cSql != "")
                {
                    lstOr.Add("(" + cSql + ")");
                }
            }
            if (lstOr.Count > 0)
            {
                lstAnd.Add("(" + string.Join(" OR ", lstOr) + ")");
            }
            return string.Join(" AND ", lstAnd);
        }

        internal static string Column(string cColumn)
        {
            string cName = cColumn.Substring(cColumn.LastIndexOf('.') + 1);
            if (!Regex.IsMatch(cName, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Not a column: " + cColumn);
            }
            return "\"" + cName + "\"";
        }
    }
}
