/*
 * Runs the request cycle for screens and assembles their page. BaseAction is the IHttpHandler:
 * ProcessRequest calls OnInit, Process and Render in that order, writing through one
 * HtmlTextWriter over the response. Process routes the posted event name to handlers that
 * subclasses override. XStatus and WebPanels hold small key and value sets taken from the request
 * and written back as hidden fields, so they return with the next post; dbTab refills panel values
 * from the request. Window renders the whole form, or answers a background script call with
 * refreshed values or a browse list, and its script posts every event back through that same form.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// The request handler that ASP.NET calls: OnInit with the request, Process, which dispatches
    /// the event ZZEventArgs to its handler, then Render over the response.
    /// </summary>
    public class BaseAction : IHttpHandler
    {
        private StreamContext _Trans = null;
        private string _DbName = "";
        private string _ZZEventArgs = "";
        private string _ZZVIEW_STATUS_CODE = "";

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

        public string ZZEventArgs
        {
            get { return _ZZEventArgs; }
            set { _ZZEventArgs = value; }
        }

        public string ZZVIEW_STATUS_CODE
        {
            get { return _ZZVIEW_STATUS_CODE; }
            set { _ZZVIEW_STATUS_CODE = value; }
        }

        public bool IsReusable
        {
            // Returning false has ASP.NET create a new handler for each request, so the fields
            // above never carry over between requests.
            get { return false; }
        }

        public void ProcessRequest(HttpContext objHttpContext)
        {
            // Order matters: values loaded in OnInit feed the event handlers, whose results Render
            // then writes.
            OnInit(objHttpContext);
            Process();
            // The writer wraps the response's output, and Flush sends on what Render wrote to it.
            HtmlTextWriter objTextWriter = new HtmlTextWriter(objHttpContext.Response.Output);
            Render(objTextWriter);
            objTextWriter.Flush();
        }

        public virtual void OnInit(HttpContext objHttpContext)
        {
        }

        public virtual void Process()
        {
            // An empty event does nothing. Navigation, cancel, lookup, pick, tab and retrieve
            // events all reach OnRetrieve with their name, and any name not listed reaches
            // OnUserDef with action USERDEF and the name as its code.
            switch (ZZEventArgs)
            {
                case "":
                    break;
                case "FIRST":
                case "LAST":
                case "NEXT":
                case "PREV":
                case "CANCEL":
                case "LOOKUP":
                case "PICKUP":
                case "ACTIVETAB":
                case "RETRIEVE":
                    OnRetrieve(ZZEventArgs);
                    break;
                case "DEFAULT":
                    OnDefault();
                    break;
                case "ADDNEW":
                    OnAddNew();
                    break;
                case "UPDATE":
                    OnUpdate();
                    break;
                case "DELETE":
                    OnDelete();
                    break;
                default:
                    OnUserDef("USERDEF", ZZEventArgs);
                    break;
            }
        }

        public virtual void Render(HtmlTextWriter objTextWriter)
        {
        }

        public virtual void OnRetrieve(string cDefined_Code)
        {
        }

        public virtual void OnDefault()
        {
        }

        public virtual void OnAddNew()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnDelete()
        {
        }

        public virtual void OnUserDef(string cAction_Code, string cDefined_Code)
        {
        }
    }

    /// <summary>
    /// The page's status data: the request's values whose keys start with "ZZ", LOGON_LANG and
    /// IsPostBack, from the query string or the form (the form's win).
    /// </summary>
    public class XStatus
    {
        internal VContexts _Values = new VContexts();

        public void OnInit(HttpContext objHttpContext)
        {
            // Only keys starting with ZZ, plus LOGON_LANG and IsPostBack, are kept, so field
            // values and panel values stay out of the status.
            Load(_Values, objHttpContext.Request, k => k.StartsWith("ZZ") || k == "LOGON_LANG" || k == "IsPostBack");
        }

        /// <summary>
        /// Puts the request's values whose keys fnKey takes into objValues, the form's after the
        /// query string's.
        /// </summary>
        internal static void Load(VContexts objValues, HttpRequest objRequest, Func<string, bool> fnKey)
        {
            // The form is read after the query string, so a key present in both ends with the
            // form's value.
            foreach (NameValueCollection objRequestValues in new NameValueCollection[] { objRequest.QueryString, objRequest.Form })
            {
                // AllKeys holds null for a part with no name, such as a bare "x" in the query
                // string; such keys are dropped before fnKey sees them.
                foreach (string cKey in objRequestValues.AllKeys.Where(k => k != null && fnKey(k)))
                {
                    // When a key is repeated within one collection, the indexer returns its values
                    // joined with commas.
                    objValues[cKey] = objRequestValues[cKey];
                }
            }
        }

        public string this[string cKey]
        {
            get { return _Values.getValue(cKey); }
            // Null is stored as "", so every key reads back as a string.
            set { _Values[cKey] = value ?? ""; }
        }
    }

    /// <summary>
    /// Values kept by screen and key, carried from request to request as "UID.key" fields;
    /// another screen (UID02119A's XBPN_CODE) hands its values on the same way.
    /// </summary>
    public class WebPanels
    {
        internal VContexts _Values = new VContexts();

        public string this[string cUID_CODE, string cKey]
        {
            // Entries are keyed screen, dot, key; for example this["UID01", "FILTER"] is stored
            // under "UID01.FILTER", and that name also becomes the hidden field's name.
            get { return _Values.getValue(cUID_CODE + "." + cKey); }
            set { _Values[cUID_CODE + "." + cKey] = value ?? ""; }
        }

        public void setValue(string cUID_CODE, string cKey, VContexts objValues)
        {
            // Packs a whole value set into one entry as a URL-encoded query string; {A:"1 2",
            // B:"x&y"} becomes A=1+2&B=x%26y, and getVContexts reverses it.
            this[cUID_CODE, cKey] = string.Join("&", objValues.Select(p => HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value)));
        }

        public VContexts getVContexts(string cUID_CODE, string cKey)
        {
            // ParseQueryString decodes the pairs; an entry never set reads as "" and gives an
            // empty set.
            NameValueCollection objValues = HttpUtility.ParseQueryString(this[cUID_CODE, cKey]);
            VContexts objContexts = new VContexts();
            // A part without "=" comes back under a null key and is skipped.
            foreach (string cName in objValues.AllKeys.Where(k => k != null))
            {
                objContexts[cName] = objValues[cName];
            }
            return objContexts;
        }
    }

    /// <summary>
    /// Create takes the panel values ("UID.key") that the request carries.
    /// </summary>
    public class dbTab : BScreen
    {
        private WebPanels _Panels = new WebPanels();

        public WebPanels Panels
        {
            get { return _Panels; }
            set { _Panels = value; }
        }

        public void Create()
        {
            // A fresh WebPanels replaces the old one, so values set before Create are lost.
            Panels = new WebPanels();
            // Takes every request key with a dot after its first character, the form WebPanels
            // uses; "A.B" is taken, while ".B" and "AB" are not.
            XStatus.Load(Panels._Values, HttpContext.Current.Request, k => k.IndexOf('.') > 0);
        }
    }

    /// <summary>
    /// The page: one form that posts to itself with the toolbar, the lookup, the fields, the
    /// messages, the list and the status data. A request with ZZRefreshData or ZZBrowse is answered
    /// with the dependent values or the browse list instead.
    /// </summary>
    public class Window : BScreen
    {
        private string _DbName = "";
        private string _LOGON_LANG = "";
        private string _Template = "";
        private string _VIEW_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        /// <summary>
        /// Status values go back out as hidden fields; when ZZRefreshData or ZZBrowse is set,
        /// Render answers the script instead of drawing the page.
        /// </summary>
        private XStatus _WindowsStatus = new XStatus();
        /// <summary>
        /// Drawn as a list under the fields, each line made from captions of the field and the
        /// message code followed by Refx.
        /// </summary>
        private List<LogisticException> _Exceptions = new List<LogisticException>();

        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        public string LOGON_LANG
        {
            get { return _LOGON_LANG; }
            set { _LOGON_LANG = value; }
        }

        public string Template
        {
            get { return _Template; }
            set { _Template = value; }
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

        public XStatus WindowsStatus
        {
            get { return _WindowsStatus; }
            set { _WindowsStatus = value; }
        }

        public List<LogisticException> Exceptions
        {
            get { return _Exceptions; }
            set { _Exceptions = value; }
        }

        private WebPanels _Panels = new WebPanels();
        /// <summary>
        /// Stays null unless AddLookUp is called, and then no lookup bar is drawn.
        /// </summary>
        private WebLookup _LookUp = null;
        private XForm _WebForm = new XForm();
        /// <summary>
        /// Stays null unless AddWxfPanel is called, and then no list is drawn.
        /// </summary>
        private WebCellsPanel _WxfPanel = null;
        private WebBTNS _ToolBar = new WebBTNS();

        /// <summary>
        /// ZZEvent fills the event fields and submits. ZZPage sets a list's page field and submits.
        /// ZZAsk posts the whole form in the background with extra values and ZZEventArgs emptied,
        /// so no event name is sent again. RefreshData copies each value of the returned JSON
        /// object into the field of the same name. ZZBrowse shows the returned list, and ZZPick
        /// writes the chosen value back, then focuses and blurs the field so its blur handlers run.
        /// </summary>
        private const string SCRIPT = @"
function ZZEvent(a,s,o){var f=document.forms[0];f.ZZEventArgs.value=a;f.ZZEventStatus.value=s;f.ZZEventOpts.value=o||'';f.submit();}
function ZZPage(n,p){var f=document.forms[0];f[n+'_PAGE'].value=p;f.submit();}
function ZZAsk(v,done){var f=document.forms[0],d=new URLSearchParams(new FormData(f));for(var k in v)d.set(k,v[k]);d.set('ZZEventArgs','');
var x=new XMLHttpRequest();x.open('POST',f.action);x.onload=function(){done(x.responseText);};x.send(d);}
function RefreshData(u,k,n){var f=document.forms[0];ZZAsk({ZZRefreshData:u,ZZRefreshKind:k,ZZRefreshValue:f[n].value},function(t){
var d=JSON.parse(t);for(var c in d)if(f[c])f[c].value=d[c];});}
function ZZBrowse(u,n){ZZAsk({ZZBrowse:u},function(t){var b=document.getElementById('ZZBrowser');b.innerHTML=t;b.style.display='block';b.setAttribute('data-field',n);});}
function ZZPick(v){var b=document.getElementById('ZZBrowser'),e=document.forms[0][b.getAttribute('data-field')];b.style.display='none';e.value=v;e.focus();e.blur();}
";

        /// <summary>
        /// The selector tr[onclick] gives pickable rows a pointer cursor, and tr.current highlights
        /// the row WebCellsPanel marks as current.
        /// </summary>
        private const string STYLE = "body{font-family:sans-serif}table.list{border-collapse:collapse}table.list td,table.list th{border:1px solid #999;padding:2px 6px}"
            + "tr.current{background:#ffd}table.list tr[onclick]{cursor:pointer}.errors{color:#b00}"
            + "#ZZBrowser{display:none;position:absolute;top:40px;left:40px;background:#fff;border:1px solid #333;padding:8px}";

        public void AddPanels(WebPanels objPanels)
        {
            _Panels = objPanels;
        }

        public void AddLookUp(WebLookup objLookUp)
        {
            _LookUp = objLookUp;
        }

        public void AddWebForm(XForm objWebForm)
        {
            _WebForm = objWebForm;
        }

        public void AddWxfPanel(WebCellsPanel objWxfPanel)
        {
            _WxfPanel = objWxfPanel;
        }

        public void AddToolBar(WebBTNS objToolBar)
        {
            _ToolBar = objToolBar;
        }

        /// <summary>
        /// Loads the posted values into the controls by their names.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            HttpRequest objRequest = objHttpContext.Request;
            // Only controls with a posted value are set; a control missing from the post keeps the
            // Text it had.
            foreach (AComponent objComponent in _WebForm.Components.Where(c => objRequest[c.Name] != null))
            {
                objComponent.Text = objRequest[objComponent.Name];
            }
            if (_LookUp != null)
            {
                // The quick-lookup text and the option box come back under their own names, and
                // read as "" when absent.
                _LookUp.Text = objRequest["Txt_Quick_Data"] ?? "";
                _LookUp.XWebOption.Text = objRequest[_LookUp.XWebOption.Name] ?? "";
            }
        }

        public void Render(HtmlTextWriter objTextWriter)
        {
            // A background call from RefreshData gets only the text RefreshData returns, which the
            // script parses as JSON, instead of a page.
            if (WindowsStatus["ZZRefreshData"] != "")
            {
                objTextWriter.Write(_WebForm.RefreshData(Trans, WindowsStatus["ZZRefreshData"], WindowsStatus["ZZRefreshKind"], WindowsStatus["ZZRefreshValue"]));
                return;
            }
            // A background call from ZZBrowse gets only the browse markup, which the script puts
            // in the ZZBrowser box.
            if (WindowsStatus["ZZBrowse"] != "")
            {
                _WebForm.Browse(objTextWriter, Trans, WindowsStatus["ZZBrowse"]);
                return;
            }
            // An empty view status counts as VIEW, the same rule WebCellsPanel follows.
            string cStatus = VIEW_STATUS_CODE == "" ? "VIEW" : VIEW_STATUS_CODE;
            ZZCaptions objCaptions = new ZZCaptions();
            objCaptions.DbName = DbName;
            objCaptions.LoadCaption();
            // The form posts to UID_CODE + ".aspx", so every event and background call returns to
            // this screen.
            objTextWriter.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + HttpUtility.HtmlEncode(objCaptions.Caption(UID_CODE, UID_CODE))
                + "</title><style>" + STYLE + "</style><script>" + SCRIPT + "</script></head><body><form method=\"post\" action=\"" + UID_CODE + ".aspx\">");
            objTextWriter.Write("<div class=\"toolbar\">");
            // Only buttons whose SHOW_STATUS admits the current view status are drawn; each sends
            // its EVENT_ARGS and EVENT_STATUS through ZZEvent.
            foreach (VContexts objButton in _ToolBar.Where(b => AComponent.HasStatus(b.getValue("SHOW_STATUS"), cStatus)))
            {
                objTextWriter.Write("<button type=\"button\" id=\"btn_" + HttpUtility.HtmlAttributeEncode(objButton.getValue("BTN_CODE")) + "\" onclick=\"ZZEvent('"
                    + HttpUtility.HtmlAttributeEncode(objButton.getValue("EVENT_ARGS")) + "','" + HttpUtility.HtmlAttributeEncode(objButton.getValue("EVENT_STATUS")) + "')\">"
                    + HttpUtility.HtmlEncode(objCaptions.Caption(UID_CODE, objButton.getValue("CAPTION"))) + "</button>");
            }
            objTextWriter.Write("</div>");
            if (_LookUp != null)
            {
                objTextWriter.Write("<div class=\"lookup\">");
                _LookUp.XWebOption.Render(objTextWriter);
                objTextWriter.Write("<input type=\"text\" name=\"Txt_Quick_Data\" value=\"" + HttpUtility.HtmlAttributeEncode(_LookUp.Text)
                    + "\"><button type=\"button\" id=\"btn_LOOKUP\" onclick=\"ZZEvent('LOOKUP','VIEW')\">"
                    + HttpUtility.HtmlEncode(objCaptions.Caption(UID_CODE, "lbl_LOOKUP")) + "</button></div>");
            }
            // The fields are drawn for the current view status.
            _WebForm.Render(objTextWriter, cStatus);
            objTextWriter.Write("<ul class=\"errors\">");
            foreach (LogisticException objException in Exceptions)
            {
                objTextWriter.Write("<li>" + HttpUtility.HtmlEncode(objCaptions.Caption(UID_CODE, "lbl_" + objException.Name) + ": "
                    + objCaptions.Caption(UID_CODE, objException.Logistic) + " " + objException.Refx) + "</li>");
            }
            objTextWriter.Write("</ul>");
            // The list is drawn only when one was added, and it also needs IsRender set to draw
            // anything.
            if (_WxfPanel != null)
            {
                _WxfPanel.Render(objTextWriter, objCaptions);
            }
            // IsPostBack is marked for the next post, and the one-time event fields are emptied so
            // the hidden fields below carry no event; the script fills them again on the next
            // click.
            WindowsStatus["IsPostBack"] = "1";
            foreach (string cKey in new string[] { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" })
            {
                WindowsStatus[cKey] = "";
            }
            // Every status value, then every panel value, goes out as a hidden field, so the next
            // post brings them back to XStatus and dbTab.
            foreach (KeyValuePair<string, string> objValue in WindowsStatus._Values.Concat(_Panels._Values))
            {
                objTextWriter.Write("<input type=\"hidden\" name=\"" + HttpUtility.HtmlAttributeEncode(objValue.Key) + "\" value=\""
                    + HttpUtility.HtmlAttributeEncode(objValue.Value) + "\">");
            }
            // ZZBrowser is the box that ZZBrowse fills and ZZPick hides.
            objTextWriter.Write("<div id=\"ZZBrowser\"></div></form></body></html>");
        }
    }
}
