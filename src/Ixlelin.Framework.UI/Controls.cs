/*
 * Renders the fields of an entry form as HTML and answers the form's browse and refresh requests.
 * Each component writes its own input. The view status passed down decides, through the
 * component's STATUS_CODE list, whether it is editable. XForm puts hidden fields first and the
 * others into a table of caption and value cells. A WebTextBox with a Browser adds a button that
 * opens the list XForm.Browse writes, whose rows hand back one column's value. RefreshData runs
 * the screen's stored dependency queries for a value and returns the columns of the first row as
 * JSON.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// A field of the form: editable only when the view status is in its STATUS_CODE list
    /// ("ADDNEW", "ADDNEW,UPDATE"); "HIDDEN" renders it hidden. Index orders the fields and
    /// NEW_LINE starts a row.
    /// </summary>
    public class AComponent
    {
        private string _Name = "";
        private string _Text = "";
        private string _Caption = "";
        private int _Length = 0;
        private int _Height = 0;
        private int _Decimal_Point = 0;
        /// <summary>
        /// A comma-separated list of the view statuses in which the field is editable; the single
        /// value HIDDEN makes it a hidden input instead.
        /// </summary>
        private string _STATUS_CODE = "";
        private bool _Compulsory = false;
        private int _COLSPAN = 1;
        private int _ROWSPAN = 1;
        private int _Index = 0;
        private bool _NEW_LINE = false;
        private bool _NEW_CELL = false;
        private bool _LINE_REVEAL = false;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public string Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }

        public int Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        public int Decimal_Point
        {
            get { return _Decimal_Point; }
            set { _Decimal_Point = value; }
        }

        public string STATUS_CODE
        {
            get { return _STATUS_CODE; }
            set { _STATUS_CODE = value; }
        }

        public bool Compulsory
        {
            get { return _Compulsory; }
            set { _Compulsory = value; }
        }

        public int COLSPAN
        {
            get { return _COLSPAN; }
            set { _COLSPAN = value; }
        }

        public int ROWSPAN
        {
            get { return _ROWSPAN; }
            set { _ROWSPAN = value; }
        }

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        public bool NEW_LINE
        {
            get { return _NEW_LINE; }
            set { _NEW_LINE = value; }
        }

        public bool NEW_CELL
        {
            get { return _NEW_CELL; }
            set { _NEW_CELL = value; }
        }

        public bool LINE_REVEAL
        {
            get { return _LINE_REVEAL; }
            set { _LINE_REVEAL = value; }
        }

        /// <summary>
        /// The input's type: "text", "date", "number", "checkbox" or "hidden".
        /// </summary>
        internal virtual string InputType
        {
            // Subclasses override this; a STATUS_CODE of exactly HIDDEN turns any of them into a
            // hidden input, and XForm also sorts fields by this value.
            get { return STATUS_CODE == "HIDDEN" ? "hidden" : "text"; }
        }

        internal static bool HasStatus(string cList, string cStatus)
        {
            // Commas around both sides make only whole entries match: 'ADDNEW,UPDATE' holds
            // 'UPDATE' (',ADDNEW,UPDATE,' contains ',UPDATE,'), but 'ADDNEW' does not hold 'ADD'.
            return ("," + cList + ",").Contains("," + cStatus + ",");
        }

        /// <summary>
        /// A field that is not editable is read-only, so its value still posts back.
        /// </summary>
        internal virtual void Render(HtmlTextWriter objTextWriter, string cStatus)
        {
            bool bEditable = HasStatus(STATUS_CODE, cStatus);
            // Name serves as both name and id, so it must be unique on the page; it is also the
            // key the value posts under.
            objTextWriter.Write("<input type=\"" + InputType + "\" name=\"" + HttpUtility.HtmlAttributeEncode(Name)
                + "\" id=\"" + HttpUtility.HtmlAttributeEncode(Name) + "\"");
            if (InputType == "checkbox")
            {
                // A checkbox posts YES only when checked, and a Text of YES checks it. The
                // readonly attribute does not apply to checkboxes, so a non-editable one is
                // disabled, and a disabled input posts nothing.
                objTextWriter.Write(" value=\"YES\"" + (Text == "YES" ? " checked" : "") + (bEditable ? "" : " disabled"));
            }
            else
            {
                // Length sets both the visible width and the maximum number of characters; 0 sets
                // neither. step any lets number inputs take decimals.
                objTextWriter.Write(" value=\"" + HttpUtility.HtmlAttributeEncode(Text) + "\"" + (Length > 0 ? " size=\"" + Length + "\" maxlength=\"" + Length + "\"" : "")
                    + (bEditable ? "" : " readonly") + (InputType == "number" ? " step=\"any\"" : ""));
            }
            // Subclasses add their event attributes here, before the tag is closed.
            RenderEvents(objTextWriter, bEditable);
            objTextWriter.Write(">");
        }

        /// <summary>
        /// The base class writes no events.
        /// </summary>
        internal virtual void RenderEvents(HtmlTextWriter objTextWriter, bool bEditable)
        {
        }
    }

    public class WebTextBox : AComponent
    {
        private string _OnBlurEvents = "";
        private WebBrowser _Browser = null;
        private string _UGET_CODE = "";

        public string OnBlurEvents
        {
            get { return _OnBlurEvents; }
            set { _OnBlurEvents = value; }
        }

        public WebBrowser Browser
        {
            get { return _Browser; }
            set { _Browser = value; }
        }

        public string UGET_CODE
        {
            get { return _UGET_CODE; }
            set { _UGET_CODE = value; }
        }

        /// <summary>
        /// While editable: the blur handler.
        /// </summary>
        internal override void RenderEvents(HtmlTextWriter objTextWriter, bool bEditable)
        {
            // The handler is attribute-encoded so quotes in the script do not end the attribute.
            if (bEditable && OnBlurEvents != "")
            {
                objTextWriter.Write(" onblur=\"" + HttpUtility.HtmlAttributeEncode(OnBlurEvents) + "\"");
            }
        }

        /// <summary>
        /// While editable, the Browser's button that opens its list follows the field.
        /// </summary>
        internal override void Render(HtmlTextWriter objTextWriter, string cStatus)
        {
            base.Render(objTextWriter, cStatus);
            // No button is written for a hidden field or outside the field's editable statuses, so
            // the list can only fill a field that can change.
            if (Browser != null && InputType != "hidden" && HasStatus(STATUS_CODE, cStatus))
            {
                // The click passes the Browser's UGET_CODE and the field's name to ZZBrowse; the
                // id, Brw_ plus Name, ties the button to its field.
                objTextWriter.Write("<button type=\"button\" id=\"Brw_" + HttpUtility.HtmlAttributeEncode(Name) + "\" onclick=\"ZZBrowse('"
                    + HttpUtility.HtmlAttributeEncode(Browser.UGET_CODE) + "','" + HttpUtility.HtmlAttributeEncode(Name) + "')\">...</button>");
            }
        }
    }

    /// <summary>
    /// Text only: shown, not posted.
    /// </summary>
    public class WebCaption : AComponent
    {
        internal override void Render(HtmlTextWriter objTextWriter, string cStatus)
        {
            // The status is ignored: no input is written, and Text is HTML-encoded.
            objTextWriter.Write("<span id=\"" + HttpUtility.HtmlAttributeEncode(Name) + "\">" + HttpUtility.HtmlEncode(Text) + "</span>");
        }
    }

    public class WebHideBox : AComponent
    {
        internal override string InputType
        {
            // Always hidden, whatever STATUS_CODE says, so XForm writes it before the table and
            // without a caption.
            get { return "hidden"; }
        }
    }

    public class WebDateBox : AComponent
    {
        internal override string InputType
        {
            get { return STATUS_CODE == "HIDDEN" ? "hidden" : "date"; }
        }
    }

    public class WebCheckBox : AComponent
    {
        internal override string InputType
        {
            get { return STATUS_CODE == "HIDDEN" ? "hidden" : "checkbox"; }
        }
    }

    public class WebFloatBox : AComponent
    {
        internal override string InputType
        {
            get { return STATUS_CODE == "HIDDEN" ? "hidden" : "number"; }
        }
    }

    /// <summary>
    /// A field's browse list: UGET_CODE names the stored query (table ZZUSQL) it lists, and the
    /// row picked puts its ACTIVE_FIELD ("TABLE.COLUMN") into the field.
    /// </summary>
    public class WebBrowser
    {
        private string _UGET_CODE = "";
        private string _Data_Viewer = "";
        private string _ACTIVE_FIELD = "";

        public string UGET_CODE
        {
            get { return _UGET_CODE; }
            set { _UGET_CODE = value; }
        }

        public string Data_Viewer
        {
            get { return _Data_Viewer; }
            set { _Data_Viewer = value; }
        }

        public string ACTIVE_FIELD
        {
            get { return _ACTIVE_FIELD; }
            set { _ACTIVE_FIELD = value; }
        }
    }

    /// <summary>
    /// The quick lookup's column choice; with no choice made the first option holds.
    /// </summary>
    public class WebOption
    {
        private string _Name = "";
        private string _STATUS_CODE = "";
        private string _VIEW_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        private string _Text = "";

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string STATUS_CODE
        {
            get { return _STATUS_CODE; }
            set { _STATUS_CODE = value; }
        }

        public string VIEW_STATUS_CODE
        {
            get { return _VIEW_STATUS_CODE; }
            set { _VIEW_STATUS_CODE = value; }
        }

        public string VIEW_STAGEU_CODE
        {
            get { return _VIEW_STAGEU_CODE; }
            set { _VIEW_STAGEU_CODE = value; }
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        /// <summary>
        /// Options keep the order they were added in; the first one is the default choice.
        /// </summary>
        private List<KeyValuePair<string, string>> _Options = new List<KeyValuePair<string, string>>();

        public void Add(string cValue, string cCaption)
        {
            _Options.Add(new KeyValuePair<string, string>(cValue, cCaption));
        }

        internal void Render(HtmlTextWriter objTextWriter)
        {
            // The value shown as selected is Text, or the first option's value when Text is empty.
            // With options (A, Code) and (B, Name) and no Text, A is selected. A Text that matches
            // no option marks none as selected.
            string cValue = Text == "" && _Options.Count > 0 ? _Options[0].Key : Text;
            if (STATUS_CODE == "HIDDEN")
            {
                // When HIDDEN, the chosen value still posts under Name, so the lookup keeps its
                // column.
                objTextWriter.Write("<input type=\"hidden\" name=\"" + HttpUtility.HtmlAttributeEncode(Name) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(cValue) + "\">");
                return;
            }
            objTextWriter.Write("<select name=\"" + HttpUtility.HtmlAttributeEncode(Name) + "\">");
            foreach (KeyValuePair<string, string> objOption in _Options)
            {
                objTextWriter.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(objOption.Key) + "\"" + (objOption.Key == cValue ? " selected" : "") + ">"
                    + HttpUtility.HtmlEncode(objOption.Value) + "</option>");
            }
            objTextWriter.Write("</select>");
        }
    }

    /// <summary>
    /// The quick lookup: its text (posted as Txt_Quick_Data) and column choice (XWebOption).
    /// </summary>
    public class WebLookup
    {
        private string _UGET_CODE = "";
        private StreamContext _Trans = null;
        private string _DbName = "";
        private WebOption _XWebOption = null;
        private string _Text = "";

        public string UGET_CODE
        {
            get { return _UGET_CODE; }
            set { _UGET_CODE = value; }
        }

        public StreamContext Trans
        {
            get { return _Trans; }
            set { _Trans = value; }
        }

        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        public WebOption XWebOption
        {
            get { return _XWebOption; }
            set { _XWebOption = value; }
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
    }

    /// <summary>
    /// The form's fields (AddObject, ordered by Index; AuthObject, after them in their order) and
    /// the screen's dependencies (AddXDepend), which RefreshData answers.
    /// </summary>
    public class XForm : BScreen
    {
        private string _DbName = "";

        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        internal List<AComponent> _Objects = new List<AComponent>();
        private List<AComponent> _AuthObjects = new List<AComponent>();
        /// <summary>
        /// Each entry is one stored dependency row, read through getValue for UGET_CODE,
        /// DEPEND_KIND and SQL_TEXT.
        /// </summary>
        private List<VContexts> _Depends = new List<VContexts>();

        public void AddObject(AComponent objComponent)
        {
            _Objects.Add(objComponent);
        }

        public void AuthObject(AComponent objComponent)
        {
            _AuthObjects.Add(objComponent);
        }

        public void AddXDepend(List<VContexts> objDepends)
        {
            // Replaces any list given before rather than adding to it.
            _Depends = objDepends;
        }

        internal IEnumerable<AComponent> Components
        {
            // OrderBy keeps the order of adding among equal Index values; AuthObject fields are
            // not sorted and always come last.
            get { return _Objects.OrderBy(c => c.Index).Concat(_AuthObjects); }
        }

        internal void Render(HtmlTextWriter objTextWriter, string cStatus)
        {
            // Hidden inputs go before the table so they take no cell but still post.
            foreach (AComponent objComponent in Components.Where(c => c.InputType == "hidden"))
            {
                objComponent.Render(objTextWriter, cStatus);
            }
            objTextWriter.Write("<table class=\"form\"><tr>");
            bool bFirst = true;
            foreach (AComponent objComponent in Components.Where(c => c.InputType != "hidden"))
            {
                // NEW_LINE on the first visible field would open an empty row, so it is ignored
                // there.
                if (objComponent.NEW_LINE && !bFirst)
                {
                    objTextWriter.Write("</tr><tr>");
                }
                bFirst = false;
                // Compulsory fields get an asterisk after the caption; each field fills one
                // caption cell and one value cell.
                objTextWriter.Write("<th>" + HttpUtility.HtmlEncode(objComponent.Caption) + (objComponent.Compulsory ? " *" : "") + "</th><td>");
                objComponent.Render(objTextWriter, cStatus);
                objTextWriter.Write("</td>");
            }
            objTextWriter.Write("</tr></table>");
        }

        /// <summary>
        /// The answer to RefreshData: the fields that the stored dependencies of cUGET_CODE fill
        /// from the value left in the field, as JSON; nothing when the value finds no row.
        /// </summary>
        internal string RefreshData(StreamContext objTrans, string cUGET_CODE, string cKind, string cValue)
        {
            List<string> lstFields = new List<string>();
            // Only the dependencies for this screen code and this kind run, each with cValue as
            // its argument.
            foreach (VContexts objDepend in _Depends.Where(d => d.getValue("UGET_CODE") == cUGET_CODE && d.getValue("DEPEND_KIND") == cKind))
            {
                // Only the first row counts. A dependency that finds no row adds nothing, and if
                // nothing is added at all the answer is {}.
                foreach (VContexts objRow in ZZGeneral.Select(objTrans, objDepend.getValue("SQL_TEXT"), cValue).Take(1))
                {
                    // Each column of the row becomes a JSON string member, with name and value
                    // escaped for JavaScript, such as "ITEM_NAME1":"Bolt".
                    lstFields.AddRange(objRow.Select(p => "\"" + HttpUtility.JavaScriptStringEncode(p.Key) + "\":\"" + HttpUtility.JavaScriptStringEncode(p.Value) + "\""));
                }
            }
            return "{" + string.Join(",", lstFields) + "}";
        }

        /// <summary>
        /// The list of the field whose Browser is cUGET_CODE: each row picks its ACTIVE_FIELD value.
        /// </summary>
        internal void Browse(HtmlTextWriter objTextWriter, StreamContext objTrans, string cUGET_CODE)
        {
            // Only fields added through AddObject are searched; First throws when no WebTextBox
            // has a Browser with this code.
            WebBrowser objBrowser = _Objects.OfType<WebTextBox>().First(c => c.Browser != null && c.Browser.UGET_CODE == cUGET_CODE).Browser;
            ZZSQLStatement objStatement = new ZZSQLStatement();
            objStatement.Trans = objTrans;
            objStatement.Process(cUGET_CODE);
            List<AttributeMapping> lstMappings = objStatement.oZZQLite.AttributeMappings;
            // ACTIVE_FIELD is compared with each result column's TABLE.COLUMN to find the column
            // whose value a picked row returns.
            int iActive = lstMappings.FindIndex(m => m.TableName + "." + m.ColumnName == objBrowser.ACTIVE_FIELD);
            List<object[]> lstRows = objStatement.oZZQLite.Read(0);
            // Each row i carries its ACTIVE_FIELD value in data-v, and a click on the row passes
            // that value to ZZPick.
            WebCellsPanel.Table(objTextWriter, lstMappings.Select(m => m.Name), lstRows,
                i => " data-v=\"" + HttpUtility.HtmlAttributeEncode(lstRows[i][iActive].ToString()) + "\" onclick=\"ZZPick(this.getAttribute('data-v'))\"");
        }
    }
}
