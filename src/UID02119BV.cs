/*
 * Builds and renders a web screen for customer item records: editable fields for customer code,
 * item number, customer item, two names and unit of measure, plus user-defined fields, audit
 * captions and a paged grid with a lookup filter. OnInit must run first, because it reads the
 * screen status, creates the shared StreamContext that nearly every helper receives, and registers
 * all controls with the form and window. setValue copies control text into the UID02119BE entity,
 * and getValue copies the entity back into the controls and panel keys. Render builds the
 * toolbars, filters the grid by customer code and lookup text, and writes the window's HTML.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using Dot.StreamObject;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    public class UID02119BV
    {
        private const string ZFILE_NAME = "UID02119BV";
        private const string IXLELIN_EDITION = "MIN";


        /// <summary>
        /// Form that collects every control registered in OnInit; it is created there and later
        /// handed to oWindow.
        /// </summary>
        private XForm oXForm;

        /// <summary>
        /// 自定義欄位
        /// </summary>
        private List<AComponent> _ZZCDFElect = new List<AComponent>();
        /// <summary>
        /// Handed to oWindow just before rendering, so items added here before Render reach the
        /// window.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        /// <summary>
        /// 畫面物件
        /// </summary>
        private WebPanels objWebPanels = new WebPanels();
        /// <summary>
        /// 傳遞參數
        /// </summary>
        private XEventArgs objXEventArgs = new XEventArgs();
        /// <summary>
        /// 權限功能
        /// </summary>
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        /// <summary>
        /// 畫面狀態資料
        /// </summary>
        private XStatus _STATUS_DATA = new XStatus();
        /// <summary>
        /// 欄位模式
        /// </summary>
		private string _ATVT_CODE = "";
        /// <summary>
        /// 功能識別
        /// </summary>
		private string UID_CODE = "UID02119B";
		/// <summary>
		/// Set by OnInit from ZZGeneral.DbName() and passed to the StreamContext, captions, lookup,
		/// form, grid panel and window.
		/// </summary>
		private string _DbName = "";
		/// <summary>
		/// Default for the DATA_STATUS_CODE property; Render passes the entity's own
		/// DATA_STATUS_CODE to the toolbars, not this field.
		/// </summary>
		private string _DATA_STATUS_CODE = "NONE";
        /// <summary>
        /// 帶入字典檔的語系
        /// </summary>
		private string _LOGON_LANG = "";
        /// <summary>
        /// 空間識別
        /// </summary>
		private string _ZZLiveBlock = "";
        /// <summary>
        /// 功能列模式
        /// </summary>
		private string _ZZEventOpts = "";
        /// <summary>
        /// 輸出狀態
        /// </summary>
		private string _ZZVIEW_STATUS_CODE = "";
        /// <summary>
        /// 輸出狀態
        /// </summary>
		private string _ZZVIEW_STAGEU_CODE = "";
		/// <summary>
		/// The three event fields are filled from the screen status in OnInit; only ZZEventArgs is
		/// used again, when Render passes it to the grid panel.
		/// </summary>
		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
        /// <summary>
        /// 登入者ID
        /// </summary>
		private string _ZZLOGON_ID = "";
        /// <summary>
        /// Receives the live block and StreamContext in OnInit, after which it converts the values
        /// exchanged between controls and entity.
        /// </summary>
        private XConvert _Convert = new XConvert();
        /// <summary>
        /// Replaced by a fresh instance in OnInit, which sets its database and loads captions
        /// before any Caption call.
        /// </summary>
        private ZZCaptions _Captions = new ZZCaptions();

        /// <summary>
        /// Null until OnInit creates it, so no method that passes it on should run before OnInit.
        /// </summary>
        private StreamContext Trans;

        /// <summary>
        /// Record bound to the form; setValue fills it from the controls and getValue pushes it
        /// back.
        /// </summary>
        private UID02119BE _UID02119BEntity = new UID02119BE();
        /// <summary>
        /// Free-text lookup value; Render uses its Text with the option list to filter the grid.
        /// </summary>
        private WebLookup _WebLookup = new WebLookup();
        /// <summary>
        /// Option list naming the column or columns the lookup text is matched against.
        /// </summary>
        private WebOption _WebOption = new WebOption();

        private Window oWindow = new Window();

        private WebBTNS objWebBTNS = new WebBTNS();

        private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		/// <summary>
		/// Editable fields for the record; ITEM_NO and UOM_CODE each pair with a browser control
		/// for picking values.
		/// </summary>
		private WebTextBox objCUSITEM_CUS_CODE = new WebTextBox();
		private WebTextBox objCUSITEM_ITEM_NO = new WebTextBox();
		private WebBrowser objCUSITEM_ITEM_NOBrw = new WebBrowser();
		private WebTextBox objCUSITEM_CUS_ITEM = new WebTextBox();
		private WebTextBox objCUSITEM_ITEM_NAME1 = new WebTextBox();
		private WebTextBox objCUSITEM_ITEM_NAME2 = new WebTextBox();
		private WebTextBox objCUSITEM_UOM_CODE = new WebTextBox();
		private WebBrowser objCUSITEM_UOM_CODEBrw = new WebBrowser();
		/// <summary>
		/// Read-only captions for security codes, audit data, stage and screen code; most are added
		/// to the form only when the user has the SECURITY_CODE right.
		/// </summary>
		private WebCaption objCUSITEM_USECURITY_CODE1 = new WebCaption();
		private WebCaption objCUSITEM_USECURITY_CODE2 = new WebCaption();
		private WebCaption objCUSITEM_USECURITY_CODE3 = new WebCaption();
		private WebCaption objCUSITEM_USECURITY_CODE4 = new WebCaption();
		private WebCaption objCUSITEM_USECURITY_CODE5 = new WebCaption();
		private WebCaption objCUSITEM_USECURITY_CODE6 = new WebCaption();
		private WebCaption objCUSITEM_UZADD_DATE = new WebCaption();
		private WebCaption objCUSITEM_UZADD_USER = new WebCaption();
		private WebCaption objCUSITEM_UZCHG_DATE = new WebCaption();
		private WebCaption objCUSITEM_UZCHG_USER = new WebCaption();
		private WebCaption objCUSITEM_USECURITY_RIGHT = new WebCaption();
		private WebCaption objCUSITEM_USTAGE_CODE = new WebCaption();
		/// <summary>
		/// Hidden field registered with the form in OnInit with status HIDDEN.
		/// </summary>
		private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
		private WebCaption objCUSITEM_XUID_CODE = new WebCaption();

        public void setValue()
        {
			// set intance value for every visiable component
            _UID02119BEntity.CUS_CODE				    = _Convert.ToString(objCUSITEM_CUS_CODE.Text);
			// An empty IsPostBack status marks a first load, and only then can request values
			// override the typed text. Example: on first load with lnk_CUSITEM_CUS_CODE set to
			// C001, CUS_CODE becomes C001 even if the box is empty.
			if (_STATUS_DATA["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_CUSITEM_CUS_CODE") != "")
				{
					_UID02119BEntity.CUS_CODE				= ZZGeneral.XRequest("lnk_CUSITEM_CUS_CODE");
				}
			}
            // Same first-load override as for CUS_CODE, read from lnk_CUSITEM_ITEM_NO.
            _UID02119BEntity.ITEM_NO				    = _Convert.ToString(objCUSITEM_ITEM_NO.Text);
			if (_STATUS_DATA["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_CUSITEM_ITEM_NO") != "")
				{
					_UID02119BEntity.ITEM_NO				= ZZGeneral.XRequest("lnk_CUSITEM_ITEM_NO");
				}
			}
            // Same first-load override, read from lnk_CUSITEM_CUS_ITEM.
            _UID02119BEntity.CUS_ITEM				    = _Convert.ToString(objCUSITEM_CUS_ITEM.Text);
			if (_STATUS_DATA["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_CUSITEM_CUS_ITEM") != "")
				{
					_UID02119BEntity.CUS_ITEM				= ZZGeneral.XRequest("lnk_CUSITEM_CUS_ITEM");
				}
			}
            // The name and unit fields are taken from the controls alone, with no request
            // override.
            _UID02119BEntity.ITEM_NAME1				    = _Convert.ToString(objCUSITEM_ITEM_NAME1.Text);
            _UID02119BEntity.ITEM_NAME2				    = _Convert.ToString(objCUSITEM_ITEM_NAME2.Text);
            _UID02119BEntity.UOM_CODE				    = _Convert.ToString(objCUSITEM_UOM_CODE.Text);
			
	    }//public void setValue(

        public void getValue()
        {
			
			// get Visiable web-form value
            objWebPanels["UID02119B","XCUS_CODE"					] = _Convert.ToString(_UID02119BEntity.CUS_CODE					);
            objWebPanels["UID02119B","XITEM_NO"						] = _Convert.ToString(_UID02119BEntity.ITEM_NO					);
            objWebPanels["UID02119B","XCUS_ITEM"					] = _Convert.ToString(_UID02119BEntity.CUS_ITEM					);
            objCUSITEM_CUS_CODE.Text				    = _Convert.ToString(_UID02119BEntity.CUS_CODE				 );
            objCUSITEM_ITEM_NO.Text				    = _Convert.ToString(_UID02119BEntity.ITEM_NO				 );
            objCUSITEM_CUS_ITEM.Text				    = _Convert.ToString(_UID02119BEntity.CUS_ITEM				 );
            objCUSITEM_ITEM_NAME1.Text				    = _Convert.ToString(_UID02119BEntity.ITEM_NAME1				 );
            objCUSITEM_ITEM_NAME2.Text				    = _Convert.ToString(_UID02119BEntity.ITEM_NAME2				 );
            objCUSITEM_UOM_CODE.Text				    = _Convert.ToString(_UID02119BEntity.UOM_CODE				 );
            // The caption values are copied as is, with no conversion, whether or not the captions
            // were added to the form.
            objCUSITEM_USECURITY_CODE1.Text			    = _UID02119BEntity.USECURITY_CODE1					   ;
            objCUSITEM_USECURITY_CODE2.Text			    = _UID02119BEntity.USECURITY_CODE2					   ;
            objCUSITEM_USECURITY_CODE3.Text			    = _UID02119BEntity.USECURITY_CODE3					   ;
            objCUSITEM_USECURITY_CODE4.Text			    = _UID02119BEntity.USECURITY_CODE4					   ;
            objCUSITEM_USECURITY_CODE5.Text			    = _UID02119BEntity.USECURITY_CODE5					   ;
            objCUSITEM_USECURITY_CODE6.Text			    = _UID02119BEntity.USECURITY_CODE6					   ;
            objCUSITEM_USECURITY_RIGHT.Text			    = _UID02119BEntity.USECURITY_RIGHT.ToString()					   ;
            objCUSITEM_UZADD_DATE.Text				    = _UID02119BEntity.UZADD_DATE						 ;
            objCUSITEM_UZADD_USER.Text				    = _UID02119BEntity.UZADD_USER						 ;
            objCUSITEM_UZCHG_DATE.Text				    = _UID02119BEntity.UZCHG_DATE						 ;
            objCUSITEM_UZCHG_USER.Text				    = _UID02119BEntity.UZCHG_USER						 ;

        }//public void getValue()

        /// <summary>
        /// 初始化頁面，建構頁面基本架構
        /// </summary>
        /// <param name="objHttpContext"></param>
        public void OnInit(HttpContext objHttpContext)
        {
			// step 1. STATUS_DATA	
            UID_CODE = "UID02119B";

			// DbName must be set before the StreamContext is created below, since that context is
			// built from it.
			DbName = ZZGeneral.DbName();
			// The status object has to be initialised from the request before any key below is
			// read from it.
			_STATUS_DATA.OnInit(objHttpContext);

            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02119B";

			// These values come from the screen status and seed the properties used for the rest
			// of the request; Render writes the two view codes back.
			ZZEventOpts				= _STATUS_DATA["ZZEventOpts"				];
			ZZLiveBlock				= _STATUS_DATA["ZZLiveBlock"				];
			LOGON_LANG				= _STATUS_DATA["LOGON_LANG"				];
			ZZEventStatus			= _STATUS_DATA["ZZEventStatus"			];
			ZZEventStage			= _STATUS_DATA["ZZEventStage"			];
			ZZEventArgs				= _STATUS_DATA["ZZEventArgs"				];
			ZZVIEW_STATUS_CODE		= _STATUS_DATA["ZZVIEW_STATUS_CODE"	];
			ZZVIEW_STAGEU_CODE		= _STATUS_DATA["ZZVIEW_STAGEU_CODE"	];

			// Single StreamContext shared by the converter, permissions, panels, settings, lookup,
			// options, dependencies, user-defined fields and window.
			Trans   = new StreamContext(this.DbName);

			Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME,"...123456...---" + ZZLiveBlock);
			XLiveManagement _LiveManagement = XLiveManagement.getInstance();
			_LiveManagement.DbName = this.DbName;
			// The logon ID and, when needed, the language are read from the live-management entry
			// keyed by ZZLiveBlock.
			ZZLOGON_ID					= _LiveManagement[ZZLiveBlock].getValue("LOGON_ID");

			// The language from the screen status wins; the live block value is used only when the
			// status supplied an empty one.
			if (LOGON_LANG == "")
			{
				LOGON_LANG = _LiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			}

			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;

			_Captions = new ZZCaptions();
			_Captions.DbName = this.DbName;
			_DocsPermission.Trans			 = Trans;

			// step 4. OBJ_PANEL_DATA	
            dbTab _dbTab        = new dbTab();
            _dbTab.UID_CODE  = UID_CODE;
            _dbTab.Trans = Trans;
            _dbTab.Create();
            objWebPanels        = _dbTab.Panels;

    		oWindow.AddPanels(objWebPanels);
			oWindow.Trans					  = Trans;
	        oWindow.ZZLiveBlock				  = ZZLiveBlock;
            oWindow.LOGON_LANG				  = LOGON_LANG;
			Ixlelin.Framework.ZZSetting ZZSettings = new Ixlelin.Framework.ZZSetting();

			ZZSettings.Trans				= Trans;

			// step 5. XItems	

			_Captions.LoadCaption();

			_WebOption.Name						 = "Txt_Quick_Field";
			_WebOption.STATUS_CODE				 = "VIEW";
			_WebOption.VIEW_STATUS_CODE			 = "VIEW";
			// Setting ZZLOOKUP_ANY_COLUMN defaults to YES; when true, an any-column entry comes
			// first in the option list and the option's status and stage codes are set to HIDDEN.
			bool bLookupAnyColumn = ZZSettings.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
			if (bLookupAnyColumn)
			{
                _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
                _WebOption.STATUS_CODE = "HIDDEN";
                _WebOption.VIEW_STAGEU_CODE = "HIDDEN";
			}
            // Option keys are table.column names; Render passes the chosen key to the grid as the
            // column to match.
            _WebOption.Add("CUSITEM.CUS_CODE", _Captions.Caption(UID_CODE, "lbl_CUS_CODE"));
            _WebOption.Add("CUSITEM.ITEM_NO", _Captions.Caption(UID_CODE, "lbl_ITEM_NO"));
            _WebOption.Add("CUSITEM.CUS_ITEM", _Captions.Caption(UID_CODE, "lbl_CUS_ITEM"));
            _WebOption.Add("CUSITEM.ITEM_NAME1", _Captions.Caption(UID_CODE, "lbl_ITEM_NAME1"));
            _WebOption.Add("CUSITEM.ITEM_NAME2", _Captions.Caption(UID_CODE, "lbl_ITEM_NAME2"));
            _WebOption.Add("CUSITEM.UOM_CODE", _Captions.Caption(UID_CODE, "lbl_UOM_CODE"));
            // The lookup uses query code QDD02119B and is tied to the option list, so its Text and
            // the option's Text together form the grid filter.
            _WebLookup.UGET_CODE					= "QDD02119B";
            _WebLookup.Trans = Trans;
			_WebLookup.DbName = this.DbName;
			_WebLookup.XWebOption   = _WebOption;

			oWindow.AddLookUp(_WebLookup);

			// _XOption is configured but not registered with the window here; _XDepend and _ZZCDF
			// are processed further down.
			XOption _XOption  = new XOption();
			_XOption.UID_CODE = UID_CODE;
			_XOption.Trans		  =	Trans;
			Ixlelin.Framework.XDepend _XDepend = new XDepend();
			_XDepend.UID_CODE = UID_CODE;
			_XDepend.Trans          = Trans;

		    ZZCDF _ZZCDF					= new ZZCDF();
			_ZZCDF.UID_CODE					= UID_CODE;
            _ZZCDF.Trans            = Trans;

            oXForm			= new XForm();
            oXForm.UID_CODE	= UID_CODE;
            oXForm.DbName = DbName;

            // Each field sets name, length, status codes, caption, span, order index and layout
            // flags, then joins the form. Index values rise by field: 102000, 103000, 104000,
            // 105000, 106000, then 109000 for the unit.
            objCUSITEM_CUS_CODE.Name					= "Txt_CUSITEM_CUS_CODE";
			objCUSITEM_CUS_CODE.OnBlurEvents			= "";
			objCUSITEM_CUS_CODE.Length					= 8;
			objCUSITEM_CUS_CODE.Height					= 0;
			objCUSITEM_CUS_CODE.Decimal_Point			= 0;
			objCUSITEM_CUS_CODE.STATUS_CODE				= "";
			objCUSITEM_CUS_CODE.Compulsory				= false;
			objCUSITEM_CUS_CODE.Caption					= _Captions.Caption(UID_CODE,"lbl_CUS_CODE");
			objCUSITEM_CUS_CODE.COLSPAN					= 1;
			objCUSITEM_CUS_CODE.ROWSPAN					= 1;
			objCUSITEM_CUS_CODE.Index					= 102000  ;
			objCUSITEM_CUS_CODE.NEW_LINE				= true;
			objCUSITEM_CUS_CODE.NEW_CELL				= true;
            objCUSITEM_CUS_CODE.LINE_REVEAL				= false;
            oXForm.AddObject(objCUSITEM_CUS_CODE);
            objCUSITEM_ITEM_NO.Name					= "Txt_CUSITEM_ITEM_NO";
			objCUSITEM_ITEM_NO.OnBlurEvents			= "";
			objCUSITEM_ITEM_NO.Length					= 18;
			objCUSITEM_ITEM_NO.Height					= 0;
			objCUSITEM_ITEM_NO.Decimal_Point			= 0;
			// ITEM_NO and CUS_ITEM carry only ADDNEW in their status, while the name and unit
			// fields carry ADDNEW,UPDATE; CUS_CODE has an empty status.
			objCUSITEM_ITEM_NO.STATUS_CODE				= "ADDNEW";
			objCUSITEM_ITEM_NO.Compulsory				= false;
			objCUSITEM_ITEM_NO.Caption					= _Captions.Caption(UID_CODE,"lbl_ITEM_NO");
			objCUSITEM_ITEM_NO.COLSPAN					= 1;
			objCUSITEM_ITEM_NO.ROWSPAN					= 1;
			objCUSITEM_ITEM_NO.Index					= 103000  ;
			objCUSITEM_ITEM_NO.NEW_LINE					= true;
			objCUSITEM_ITEM_NO.NEW_CELL					= true;
            objCUSITEM_ITEM_NO.LINE_REVEAL				= false;
            oXForm.AddObject(objCUSITEM_ITEM_NO);
            // The browser's UGET_CODE and active field PARTBLM.ITEM_NO link this box to an item
            // picker. The OnBlurEvents set here replaces the empty one above and calls RefreshData
            // for ITEM_NO when focus leaves the box.
            objCUSITEM_ITEM_NO.Browser = objCUSITEM_ITEM_NOBrw;
            objCUSITEM_ITEM_NOBrw.UGET_CODE = "ITEM_NO";
            objCUSITEM_ITEM_NOBrw.Data_Viewer = "";
            objCUSITEM_ITEM_NOBrw.ACTIVE_FIELD = "PARTBLM.ITEM_NO";
            objCUSITEM_ITEM_NO.OnBlurEvents			= "RefreshData('ITEM_NO','XREF','Txt_CUSITEM_ITEM_NO');";
            objCUSITEM_ITEM_NO.UGET_CODE  = "ITEM_NO";
            objCUSITEM_CUS_ITEM.Name					= "Txt_CUSITEM_CUS_ITEM";
			objCUSITEM_CUS_ITEM.OnBlurEvents			= "";
			objCUSITEM_CUS_ITEM.Length					= 18;
			objCUSITEM_CUS_ITEM.Height					= 0;
			objCUSITEM_CUS_ITEM.Decimal_Point			= 0;
			objCUSITEM_CUS_ITEM.STATUS_CODE				= "ADDNEW";
			objCUSITEM_CUS_ITEM.Compulsory				= false;
			objCUSITEM_CUS_ITEM.Caption					= _Captions.Caption(UID_CODE,"lbl_CUS_ITEM");
			objCUSITEM_CUS_ITEM.COLSPAN					= 1;
			objCUSITEM_CUS_ITEM.ROWSPAN					= 1;
			objCUSITEM_CUS_ITEM.Index					= 104000  ;
			objCUSITEM_CUS_ITEM.NEW_LINE				= true;
			objCUSITEM_CUS_ITEM.NEW_CELL				= true;
            objCUSITEM_CUS_ITEM.LINE_REVEAL				= false;
            oXForm.AddObject(objCUSITEM_CUS_ITEM);
            objCUSITEM_ITEM_NAME1.Name					= "Txt_CUSITEM_ITEM_NAME1";
			objCUSITEM_ITEM_NAME1.OnBlurEvents			= "";
			objCUSITEM_ITEM_NAME1.Length					= 40;
			objCUSITEM_ITEM_NAME1.Height					= 0;
			objCUSITEM_ITEM_NAME1.Decimal_Point			= 0;
			objCUSITEM_ITEM_NAME1.STATUS_CODE				= "ADDNEW,UPDATE";
			objCUSITEM_ITEM_NAME1.Compulsory				= false;
			objCUSITEM_ITEM_NAME1.Caption					= _Captions.Caption(UID_CODE,"lbl_ITEM_NAME1");
			objCUSITEM_ITEM_NAME1.COLSPAN					= 1;
			objCUSITEM_ITEM_NAME1.ROWSPAN					= 1;
			objCUSITEM_ITEM_NAME1.Index					= 105000  ;
			objCUSITEM_ITEM_NAME1.NEW_LINE				= true;
			objCUSITEM_ITEM_NAME1.NEW_CELL				= true;
            objCUSITEM_ITEM_NAME1.LINE_REVEAL				= false;
            oXForm.AddObject(objCUSITEM_ITEM_NAME1);
            objCUSITEM_ITEM_NAME2.Name					= "Txt_CUSITEM_ITEM_NAME2";
			objCUSITEM_ITEM_NAME2.OnBlurEvents			= "";
			objCUSITEM_ITEM_NAME2.Length					= 40;
			objCUSITEM_ITEM_NAME2.Height					= 0;
			objCUSITEM_ITEM_NAME2.Decimal_Point			= 0;
			objCUSITEM_ITEM_NAME2.STATUS_CODE				= "ADDNEW,UPDATE";
			objCUSITEM_ITEM_NAME2.Compulsory				= false;
			objCUSITEM_ITEM_NAME2.Caption					= _Captions.Caption(UID_CODE,"lbl_ITEM_NAME2");
			objCUSITEM_ITEM_NAME2.COLSPAN					= 1;
			objCUSITEM_ITEM_NAME2.ROWSPAN					= 1;
			objCUSITEM_ITEM_NAME2.Index					= 106000  ;
			objCUSITEM_ITEM_NAME2.NEW_LINE				= true;
			objCUSITEM_ITEM_NAME2.NEW_CELL				= true;
            objCUSITEM_ITEM_NAME2.LINE_REVEAL				= false;
            oXForm.AddObject(objCUSITEM_ITEM_NAME2);
            objCUSITEM_UOM_CODE.Name					= "Txt_CUSITEM_UOM_CODE";
			objCUSITEM_UOM_CODE.OnBlurEvents			= "";
			objCUSITEM_UOM_CODE.Length					= 6;
			objCUSITEM_UOM_CODE.Height					= 0;
			objCUSITEM_UOM_CODE.Decimal_Point			= 0;
			objCUSITEM_UOM_CODE.STATUS_CODE				= "ADDNEW,UPDATE";
			objCUSITEM_UOM_CODE.Compulsory				= false;
			objCUSITEM_UOM_CODE.Caption					= _Captions.Caption(UID_CODE,"lbl_UOM_CODE");
			objCUSITEM_UOM_CODE.COLSPAN					= 1;
			objCUSITEM_UOM_CODE.ROWSPAN					= 1;
			objCUSITEM_UOM_CODE.Index					= 109000  ;
			objCUSITEM_UOM_CODE.NEW_LINE				= true;
			objCUSITEM_UOM_CODE.NEW_CELL				= true;
            objCUSITEM_UOM_CODE.LINE_REVEAL				= false;
            oXForm.AddObject(objCUSITEM_UOM_CODE);
            // Same browser and blur setup as ITEM_NO, tied to UOMTBLM.UOM_CODE.
            objCUSITEM_UOM_CODE.Browser = objCUSITEM_UOM_CODEBrw;
            objCUSITEM_UOM_CODEBrw.UGET_CODE = "UOM_CODE";
            objCUSITEM_UOM_CODEBrw.Data_Viewer = "";
            objCUSITEM_UOM_CODEBrw.ACTIVE_FIELD = "UOMTBLM.UOM_CODE";
            objCUSITEM_UOM_CODE.OnBlurEvents			= "RefreshData('UOM_CODE','XREF','Txt_CUSITEM_UOM_CODE');";
            objCUSITEM_UOM_CODE.UGET_CODE  = "UOM_CODE";
            // Process loads the user-defined field rows; one control is then built per row, its
            // type chosen by CDF_TP_CODE.
            _ZZCDF.Process();
            AComponent c;
            foreach (VContexts content0 in _ZZCDF.ZZCDFS)
            {
                // D gives a date box, L a check box and N a float box; any other code, including
                // empty, gives a text box.
                if (content0.getValue("CDF_TP_CODE") == "D")
                {
                    c    = new WebDateBox();
                }
                else if (content0.getValue("CDF_TP_CODE") == "L")
                {
                    c    = new WebCheckBox();
                }
                else if (content0.getValue("CDF_TP_CODE") == "N")
                {
                    c    = new WebFloatBox();
                }
                else
                {
                    c    = new WebTextBox();
                }
                // Name is Txt_CDF_ plus the field code, so CDF_CODE X1 becomes Txt_CDF_X1.
                c.Name          = "Txt_CDF_" + content0.getValue("CDF_CODE");
                c.Length        = content0.getInteger("CDF_LENGTH");
                c.Height        = 1;
                c.Decimal_Point = content0.getInteger("DECIMAL_POINT");
                c.STATUS_CODE   = content0.getValue("STATUS_CODE");
                // A field is compulsory exactly when its column is not nullable.
                c.Compulsory    = !content0.getBoolean("COLUMN_NULLABLE");
                // A non-empty LABEL_ID is looked up in the captions; otherwise CDF_NAME01 is shown
                // as is.
                if (content0.getValue("LABEL_ID") != "")
                {
                    c.Caption = _Captions.Caption(
                        UID_CODE,
                        content0.getValue("LABEL_ID"));
                }
                else
                {
                    c.Caption = content0.getValue("CDF_NAME01");
                }
                c.COLSPAN    = 1;
                c.ROWSPAN    = 1;
                // ORDINAL from the row sets the control's position index, in the same numbering as
                // the fixed fields.
                c.Index      = content0.getInteger("ORDINAL");
                c.NEW_LINE   = true;
                c.NEW_CELL   = true;
                c.LINE_REVEAL = false;
                _ZZCDFElect.Add(c);
                oXForm.AddObject(c);
            }
		// The security, audit and stage captions are added with AuthObject only if the logged-on
		// user passes the SECURITY_CODE check; otherwise none of them join the form.
		if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
		{
            objCUSITEM_USECURITY_CODE1.NEW_LINE							= true;
            objCUSITEM_USECURITY_CODE1.Name							= "Txt_CUSITEM_USECURITY_CODE1";
            objCUSITEM_USECURITY_CODE1.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE1");
            oXForm.AuthObject(objCUSITEM_USECURITY_CODE1);
            objCUSITEM_USECURITY_CODE2.Name							= "Txt_CUSITEM_USECURITY_CODE2";
            objCUSITEM_USECURITY_CODE2.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE2");
            oXForm.AuthObject(objCUSITEM_USECURITY_CODE2);
            objCUSITEM_USECURITY_CODE3.NEW_LINE							= true;
            objCUSITEM_USECURITY_CODE3.Name							= "Txt_CUSITEM_USECURITY_CODE3";
            objCUSITEM_USECURITY_CODE3.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE3");
            oXForm.AuthObject(objCUSITEM_USECURITY_CODE3);
            objCUSITEM_USECURITY_CODE4.Name							= "Txt_CUSITEM_USECURITY_CODE4";
            objCUSITEM_USECURITY_CODE4.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE4");
            oXForm.AuthObject(objCUSITEM_USECURITY_CODE4);
            objCUSITEM_USECURITY_CODE5.NEW_LINE							= true;
            objCUSITEM_USECURITY_CODE5.Name							= "Txt_CUSITEM_USECURITY_CODE5";
            objCUSITEM_USECURITY_CODE5.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE5");
            oXForm.AuthObject(objCUSITEM_USECURITY_CODE5);
            objCUSITEM_USECURITY_CODE6.Name							= "Txt_CUSITEM_USECURITY_CODE6";
            objCUSITEM_USECURITY_CODE6.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE6");
            oXForm.AuthObject(objCUSITEM_USECURITY_CODE6);
            objCUSITEM_USECURITY_RIGHT.NEW_LINE						= true;
            objCUSITEM_USECURITY_RIGHT.Name							= "Txt_CUSITEM_USECURITY_RIGHT";
            objCUSITEM_USECURITY_RIGHT.Caption							= _Captions.Caption(UID_CODE,"lbl_USECURITY_RIGHT");
            oXForm.AuthObject(objCUSITEM_USECURITY_RIGHT);
            objCUSITEM_USTAGE_CODE.NEW_LINE								= false;
            objCUSITEM_USTAGE_CODE.Name								= "Txt_CUSITEM_USTAGE_CODE";
            objCUSITEM_USTAGE_CODE.Caption								= _Captions.Caption(UID_CODE,"lbl_USTAGE_CODE");
            oXForm.AuthObject(objCUSITEM_USTAGE_CODE);
            objCUSITEM_UZADD_DATE.NEW_LINE							= true;
            objCUSITEM_UZADD_DATE.Name								= "Txt_CUSITEM_UZADD_DATE";
            objCUSITEM_UZADD_DATE.Caption								= _Captions.Caption(UID_CODE,"lbl_UZADD_DATE");
            oXForm.AuthObject(objCUSITEM_UZADD_DATE);
            objCUSITEM_UZADD_USER.Name								= "Txt_CUSITEM_UZADD_USER";
            objCUSITEM_UZADD_USER.Caption								= _Captions.Caption(UID_CODE,"lbl_UZADD_USER");
            oXForm.AuthObject(objCUSITEM_UZADD_USER);
            objCUSITEM_UZCHG_DATE.NEW_LINE							= true;
            objCUSITEM_UZCHG_DATE.Name								= "Txt_CUSITEM_UZCHG_DATE";
            objCUSITEM_UZCHG_DATE.Caption								= _Captions.Caption(UID_CODE,"lbl_UZCHG_DATE");
            oXForm.AuthObject(objCUSITEM_UZCHG_DATE);
            objCUSITEM_UZCHG_USER.Name								= "Txt_CUSITEM_UZCHG_USER";
            objCUSITEM_UZCHG_USER.Caption								= _Captions.Caption(UID_CODE,"lbl_UZCHG_USER");
            oXForm.AuthObject(objCUSITEM_UZCHG_USER);
        }
            objDATA_VFS_UXDIR_CODE.Name						= "Txt_DATA_VFS_UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption						= _Captions.Caption(UID_CODE,"lbl_UXDIR_CODE");
            objDATA_VFS_UXDIR_CODE.NEW_CELL						= true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE						= true;
            // Index 102002 places this hidden field numerically between CUS_CODE at 102000 and
            // ITEM_NO at 103000.
            objDATA_VFS_UXDIR_CODE.Index							= 102002  ;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE					= "HIDDEN";
            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
            objCUSITEM_XUID_CODE.NEW_LINE						= true;
            objCUSITEM_XUID_CODE.Name						= "Txt_CUSITEM_XUID_CODE";
            objCUSITEM_XUID_CODE.Caption						= _Captions.Caption(UID_CODE,"lbl_XUID_CODE");
            // The screen code caption always shows UID02119B and is added regardless of the
            // permission check.
            objCUSITEM_XUID_CODE.Text							= "UID02119B";
            oXForm.AuthObject(objCUSITEM_XUID_CODE);
            // Dependencies are processed only after all controls exist and are then attached to
            // the form, before the form joins the window.
            _XDepend.Process();
            oXForm.AddXDepend(_XDepend.Depends);

            oWindow.AddWebForm(oXForm);

			// step c. _WebCellsPanel												
			_WebCellsPanel.ZZMUKI_EDITION		= IXLELIN_EDITION;
			_WebCellsPanel.Name				  = "Wxf";
			_WebCellsPanel.UID_CODE           = UID_CODE;
			_WebCellsPanel.USQL_CODE		  = "QID02119B";
			_WebCellsPanel.STATUS_CODE		  = "VIEW";
			_WebCellsPanel.IsRender			  = true;
			_WebCellsPanel.DbName			  = DbName;
			// The grid shows 15 rows per page and runs its own OnInit with the same HTTP context
			// before it is added to the window.
			_WebCellsPanel.PageSize		  = 15;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;
			// With USQL_CODE set to QID02119B just above, this test passes, so the grid is added.
			if (_WebCellsPanel.USQL_CODE != "")
				oWindow.AddWxfPanel(_WebCellsPanel);
			// step e. oWindow												
			oWindow.DbName					  = DbName;
            // The window is initialised last, after panels, lookup, form and grid are all
            // attached.
            oWindow.OnInit(objHttpContext);
        }//public void OnInit(

        /// <summary>
        /// 開啟HTML
        /// </summary>
        /// <param name="objTextWriter"></param>
        public void Render(HtmlTextWriter objTextWriter)
        {
            // Publishes the grid's view status and the current stage into the UID02119B panel
            // before the toolbars are built.
            objWebPanels.setValue("UID02119B","view_status",_WebCellsPanel.VIEW_STATUS);
            objWebPanels["UID02119B","stage"] = ZZVIEW_STAGEU_CODE;

            // The BASIC toolbar is built from the entity's data status and is the toolbar added to
            // the window; two more button sets, FUNS and PRINT, are built from the same status.
            dbToolbar _dbToolbar = new dbToolbar();
            _dbToolbar.BTNS_CODE = "BASIC;";
            _dbToolbar.UID_CODE            = UID_CODE;
            _dbToolbar.Trans = Trans;
            _dbToolbar.DATA_STATUS_CODE = _UID02119BEntity.DATA_STATUS_CODE;
            _dbToolbar.Process();
            objWebBTNS = _dbToolbar.XWebBTNS;
            ZZBTNS _ZZBTNFun = new ZZBTNS();
            _ZZBTNFun.BTNS_CODE = "UID02119B_FUNS;Basic_VFS";
            _ZZBTNFun.UID_CODE = UID_CODE;
            _ZZBTNFun.BTN_CLASS_CODE = "FUNS";
            _ZZBTNFun.Trans = Trans;
            _ZZBTNFun.DATA_STATUS_CODE = _UID02119BEntity.DATA_STATUS_CODE;
            _ZZBTNFun.Process();
            ZZBTNS _ZZBTN = new ZZBTNS();
            _ZZBTN.BTNS_CODE = "ADVANCE;UID02119B";
            _ZZBTN.UID_CODE = UID_CODE;
            _ZZBTN.BTN_CLASS_CODE = "PRINT";
            _ZZBTN.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _ZZBTN.Trans = Trans;
            _ZZBTN.DATA_STATUS_CODE = _UID02119BEntity.DATA_STATUS_CODE;
            _ZZBTN.Process();
            oWindow.AddToolBar(objWebBTNS);

            // Shows the current stage and writes both view codes back into the screen status,
            // which the window receives as WindowsStatus below.
            objCUSITEM_USTAGE_CODE.Text	          = ZZVIEW_STAGEU_CODE;
			_STATUS_DATA["ZZVIEW_STATUS_CODE"]	  = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
            oWindow.VIEW_STATUS_CODE              = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE				= ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.Trans				= Trans;
            _WebCellsPanel.VIEW_STATUS_CODE		= ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE		= ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.ZZEventArgs			= ZZEventArgs;

            // The grid uses the entity's PK_DATA as its pointer value.
            _WebCellsPanel.Pointer_Value = _UID02119BEntity.PK_DATA;

			if (_WebCellsPanel.USQL_CODE != "")
			{
				// Rows are limited to the customer code stored under key XBPN_CODE of panel
				// UID02119A, which may differ from this screen's own panel.
				_WebCellsPanel.AddSimpleWhereClause("CUSITEM", "CUS_CODE", objWebPanels["UID02119A", "XBPN_CODE"]);
				// A lookup filter is added only when both the chosen option and the lookup text
				// are non-empty.
				if (_WebOption.Text != "" && _WebLookup.Text != "")
				{
                    // Builds a semicolon-led list of all six columns, e.g.
                    // ";CUSITEM.CUS_CODE;CUSITEM.ITEM_NO;..." for the any-column case.
                    string cColumn_List = "";
                    cColumn_List += ";CUSITEM.CUS_CODE";
                    cColumn_List += ";CUSITEM.ITEM_NO";
                    cColumn_List += ";CUSITEM.CUS_ITEM";
                    cColumn_List += ";CUSITEM.ITEM_NAME1";
                    cColumn_List += ";CUSITEM.ITEM_NAME2";
                    cColumn_List += ";CUSITEM.UOM_CODE";
					Dot.StreamObject.ZZTrace.Error(ZFILE_NAME,"lookup_xxxxxx" + _WebOption.Text);
					// An option text that already contains a semicolon is used directly as the
					// column list for an any-column search.
					if (_WebOption.Text.IndexOf(";") >= 0)
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN",_WebOption.Text,_WebLookup.Text);
					}
					else
					{
						// The plain any-column key expands to the six-column list; any other key
						// is one column. Example: option CUSITEM.ITEM_NO with lookup A1 adds ("",
						// "CUSITEM.ITEM_NO", "A1").
						if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
						{
							_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", cColumn_List, _WebLookup.Text);
						}
						else
						{
							_WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
						}
					}
				}
			}
            // The grid is processed only after all its filters are set, and before the window
            // renders it.
            _WebCellsPanel.Process();
			oWindow.WindowsStatus				= _STATUS_DATA;
			oWindow.UID_CODE                  = UID_CODE;
            oWindow.Template			      = "";
            oWindow.Trans							= Trans;
			oWindow.Exceptions					= Exceptions;
			oWindow.Render(objTextWriter);
        }//public void Render(

        /// <summary>
        /// 取得實體類別
        /// </summary>
        public UID02119BE Entity
        {
            // Entity exposes the record that setValue fills and getValue reads; replacing it
            // changes what the next getValue shows and what Render passes to the toolbars and
            // grid.
            get
            {
                return _UID02119BEntity;
            }
            set
            {
                _UID02119BEntity = value;
            }
        }//public UID02119BE Entity(
        /// <summary>
        /// Lookup text that Render matches against the chosen option when filtering the grid.
        /// </summary>
        public string ZZLookup
        {
            get
            {
                return _WebLookup.Text;
            }
            set
            {
                _WebLookup.Text = value;
            }
        }
        /// <summary>
        /// Option text that Render reads to pick one column, a semicolon list, or the any-column
        /// search.
        /// </summary>
        public string ZZWebOption
        {
            get
            {
                return _WebOption.Text;
            }
            set
            {
                _WebOption.Text = value;
            }
        }//public string ZZWebOption(
		/// <summary>
		/// The setter replaces the panels, but OnInit overwrites them with the panels built by
		/// dbTab.
		/// </summary>
		public WebPanels ZZPanels
		{
			get
			{
				return objWebPanels;
			}
			set
			{
				objWebPanels = value;
			}
		}//public WebPanels ZZPanels(
		/// <summary>
		/// OnInit overwrites this value from ZZGeneral.DbName() before using it.
		/// </summary>
		public string DbName
		{
			get
			{
				return _DbName;
			}
			set
			{
				_DbName = value;
			}
		}//public string DbName(
		/// <summary>
		/// OnInit overwrites this from the screen status; it keys the live-management entry and is
		/// passed to the converter and window.
		/// </summary>
		public string ZZLiveBlock
		{
			get
			{
				return _ZZLiveBlock;
			}
			set
			{
				_ZZLiveBlock = value;
			}
		}//public string ZZLiveBlock(
		/// <summary>
		/// OnInit sets this from the live block; it is the user ID checked for the SECURITY_CODE
		/// right.
		/// </summary>
		public string ZZLOGON_ID
		{
			get
			{
				return _ZZLOGON_ID;
			}
			set
			{
				_ZZLOGON_ID = value;
			}
		}//public string ZZLOGON_ID(
		public string ZZEventOpts
		{
			get
			{
				return _ZZEventOpts;
			}
			set
			{
				_ZZEventOpts = value;
			}
		}//public string ZZEventOpts(
		/// <summary>
		/// OnInit reads this from the screen status and Render writes it back, so a value set
		/// between the two calls is what gets stored.
		/// </summary>
		public string ZZVIEW_STATUS_CODE
		{
			get
			{
				return _ZZVIEW_STATUS_CODE;
			}
			set
			{
				_ZZVIEW_STATUS_CODE = value;
			}
		}//public string ZZVIEW_STATUS_CODE(
		/// <summary>
		/// Same round trip as the view status; Render also passes it to the PRINT buttons, the
		/// stage caption, the window and the grid.
		/// </summary>
		public string ZZVIEW_STAGEU_CODE
		{
			get
			{
				return _ZZVIEW_STAGEU_CODE;
			}
			set
			{
				_ZZVIEW_STAGEU_CODE = value;
			}
		}//public string ZZVIEW_STAGEU_CODE(
		public string ZZEventStatus
		{
			get
			{
				return _ZZEventStatus;
			}
			set
			{
				_ZZEventStatus = value;
			}
		}//public string ZZEventStatus(
		public string ZZEventStage
		{
			get
			{
				return _ZZEventStage;
			}
			set
			{
				_ZZEventStage = value;
			}
		}//public string ZZEventStage(
		public string ZZEventArgs
		{
			get
			{
				return _ZZEventArgs;
			}
			set
			{
				_ZZEventArgs = value;
			}
		}//public string ZZEventArgs(
		public string LOGON_LANG
		{
			get
			{
				return _LOGON_LANG;
			}
			set
			{
				_LOGON_LANG = value;
			}
		}//public string LOGON_LANG(
		public string ATVT_CODE
		{
			get
			{
				return _ATVT_CODE;
			}
			set
			{
				_ATVT_CODE = value;
			}
		}//public string ATVT_CODE(
		public string DATA_STATUS_CODE
		{
			get
			{
				return _DATA_STATUS_CODE;
			}
			set
			{
				_DATA_STATUS_CODE = value;
			}
		}//public string DATA_STATUS_CODE(
    }//public class UID02119BV
}//namespace Ixlelin.UserPanel
