/*
 * Drives one CUSITEM screen by connecting the UID02119BV view, which holds the entity and panel
 * state, to the UID02119BM model, which does retrieve, default, add, update, delete and
 * user-defined actions. OnInit initialises the view, copies its database name, event arguments and
 * status, then calls its setValue. Process opens a writeable StreamContext, hands it to the model
 * and runs base.Process inside a try that rolls back on errors and always closes. Each handler
 * passes the view's entity to the model, copies the result back only on success, and always gives
 * the result's exceptions to the view.
 */
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Dot.StreamObject;
using System;
using System.Web;
using System.Web.UI;

namespace Ixlelin.UserPanel
{
    public class UID02119BUI : BaseAction
    {
        private const string ZFILE_NAME = "UID02119BC";
        /// <summary>
        /// Reused across calls. OnRetrieve and OnUserDef each overwrite only the fields they set,
        /// so Data entries written by a LOOKUP stay in place for later calls on the same instance.
        /// </summary>
        private XEventArgs _XEventArgs = new XEventArgs();
        private UID02119BM _UID02119BM = new UID02119BM();

        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        private ZZCaptions _Captions = new ZZCaptions();
        private UID02119BV _UID02119BV = new UID02119BV();

        private const string IXLELIN_EDITION = "MIN";

        public UID02119BUI()
        {
        }

        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            UID02119BE oEntity = _UID02119BV.Entity;

            // For LOOKUP, the model gets the search text in LOOKUP_DATA and the column or columns
            // to search in LOOKUP_COLUMN_NAME. The same choice is saved in the view's panels so
            // ACTIVETAB can restore it.
            if (cDefined_Code == "LOOKUP")
            {
                if (_UID02119BV.ZZWebOption != "")
                {
                    if (_UID02119BV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02119BV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02119BV.ZZWebOption;
                        _UID02119BV.ZZPanels["UID02119B", "lookup"] = _UID02119BV.ZZLookup;
                        _UID02119BV.ZZPanels["UID02119B", "column"] = _UID02119BV.ZZWebOption;
                    }
                    else
                    {
                        // Each entry is prefixed by ';', so the list begins with a separator:
                        // ";CUSITEM.CUS_CODE;CUSITEM.ITEM_NO;...;CUSITEM.UOM_CODE", six
                        // table-qualified columns. The panel stores the marker ZZLOOKUP_ANY_COLUMN
                        // rather than this list, so restoring it leads back into this branch.
                        string cColumn_List = "";
                        cColumn_List += ";CUSITEM.CUS_CODE";
                        cColumn_List += ";CUSITEM.ITEM_NO";
                        cColumn_List += ";CUSITEM.CUS_ITEM";
                        cColumn_List += ";CUSITEM.ITEM_NAME1";
                        cColumn_List += ";CUSITEM.ITEM_NAME2";
                        cColumn_List += ";CUSITEM.UOM_CODE";
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02119BV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cColumn_List;
                        _UID02119BV.ZZPanels["UID02119B", "lookup"] = _UID02119BV.ZZLookup;
                        _UID02119BV.ZZPanels["UID02119B", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else
                {
                    // With no option chosen, the search falls back to the CUS_CODE column alone.
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02119BV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "CUS_CODE";
                    _UID02119BV.ZZPanels["UID02119B", "lookup"] = _UID02119BV.ZZLookup;
                    // The empty option is stored, so ACTIVETAB restores it and this fallback runs
                    // again.
                    _UID02119BV.ZZPanels["UID02119B", "column"] = _UID02119BV.ZZWebOption;
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // ZZEventOpts is read in the layout PK_DATA produces: '|' between parts, '='
                // between name and value, and each part base64-encoded. This lets the three key
                // fields come back under their own names.
                var oSpliter = new Spliter(_UID02119BV.ZZEventOpts);
                oSpliter.Separator = '|';
                oSpliter.Separatorb = '=';
                oSpliter.DecodeBase64 = true;
                oSpliter.Split();

                oEntity.CUS_CODE = oSpliter["CUS_CODE"];
                oEntity.ITEM_NO = oSpliter["ITEM_NO"];
                oEntity.CUS_ITEM = oSpliter["CUS_ITEM"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // Restores the lookup text, column option, stage and the panel's view status saved
                // under UID02119B, so returning to this tab repeats the last search settings.
                _UID02119BV.ZZLookup = _UID02119BV.ZZPanels["UID02119B", "lookup"];
                _UID02119BV.ZZWebOption = _UID02119BV.ZZPanels["UID02119B", "column"];
                _UID02119BV.ZZEventStage = _UID02119BV.ZZPanels["UID02119B", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02119BV.ZZPanels.getVContexts("UID02119B", "view_status");

                //# This is for redirect of other menu for relationship to this menu.
                oEntity.CUS_CODE = _UID02119BV.ZZPanels["UID02119A", "XBPN_CODE"];
            }

            // # This for relationship from other menu.
            oEntity.CUS_CODE = _UID02119BV.ZZPanels["UID02119A", "XBPN_CODE"];

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");
            // Whatever the event code, CUS_CODE has by now been replaced with the UID02119A panel
            // value, so a CUS_CODE set by PICKUP does not reach Retrieves.
            UID02119BE oResult = _UID02119BM.Retrieves(_XEventArgs, oEntity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oResult.DATA_STATUS_CODE);
            foreach (LogisticException err in oResult.Exceptions)
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + err.Name + " - " + err.Logistic + " - " + err.Refx);

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oResult.Exceptions.Count);

            ZZTrace.Debug(ZFILE_NAME, oResult.CUS_CODE);
            ZZTrace.Debug(ZFILE_NAME, oResult.ITEM_NO);
            ZZTrace.Debug(ZFILE_NAME, oResult.CUS_ITEM);

            // Both branches apply the same rule. The view takes the result, the event status and
            // the stage only when the model marks the result "Verified"; otherwise it keeps its
            // previous entity.
            if (cDefined_Code == "LOOKUP")
            {
                if (oResult.DATA_STATUS_CODE == "Verified")
                {
                    _UID02119BV.Entity = oResult;
                    _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                    _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;
                }
            }
            else
            {
                if (oResult.DATA_STATUS_CODE == "Verified")
                {
                    _UID02119BV.Entity = oResult;
                    _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                    _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;
                }
            }

            // Copied on every path, so the view shows the model's exceptions even when the result
            // was not accepted.
            _UID02119BV.Exceptions = oResult.Exceptions;
        }

        public override void OnDefault()
        {
            UID02119BE oResult = _UID02119BM.Default(_UID02119BV.Entity);
            // OnDefault, OnUpdate and OnAddNew share this pattern: commit only when the model
            // returned no exceptions, then show the result. If there is any exception, nothing is
            // committed here and the view keeps its old entity.
            if (oResult.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02119BV.Entity = oResult;
                _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;
            }
            _UID02119BV.Exceptions = oResult.Exceptions;
        }

        public override void OnUpdate()
        {
            UID02119BE oResult = _UID02119BM.Update(_UID02119BV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oResult.DATA_STATUS_CODE);
            foreach (LogisticException err in oResult.Exceptions)
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + err.Name + " - " + err.Logistic + " - " + err.Refx);

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oResult.Exceptions.Count);

            if (oResult.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02119BV.Entity = oResult;
                _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;
            }
            _UID02119BV.Exceptions = oResult.Exceptions;
        }

        public override void OnAddNew()
        {
            UID02119BE oResult = _UID02119BM.AddNew(_UID02119BV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oResult.DATA_STATUS_CODE);
            foreach (LogisticException err in oResult.Exceptions)
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + err.Name + " - " + err.Logistic + " - " + err.Refx);

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oResult.Exceptions.Count);

            if (oResult.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02119BV.Entity = oResult;
                _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;
            }
            _UID02119BV.Exceptions = oResult.Exceptions;
        }

        public override void OnDelete()
        {
            UID02119BE oResult = _UID02119BM.Delete(_UID02119BV.Entity);
            if (oResult.Exceptions.Count == 0)
            {
                Trans.Commit();
                // "NEXT" matches none of OnRetrieve's named branches. It retrieves with the view's
                // entity and the panel's CUS_CODE, and sets the view's exceptions to the
                // retrieve's.
                OnRetrieve("NEXT");
                _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;
            }
            // Runs after that retrieve, so the view ends up with the delete's exceptions, which
            // are empty on this path.
            _UID02119BV.Exceptions = oResult.Exceptions;
        }

        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            // Carries the view status from before this action; the view status is replaced only on
            // success below.
            _XEventArgs.STATUS_CODE = _UID02119BV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02119B";

            UID02119BE oResult = _UID02119BM.UserDefine(_XEventArgs, _UID02119BV.Entity);
            // Unlike the other editing handlers, this one does not call Trans.Commit.
            if (oResult.Exceptions.Count == 0)
            {
                _UID02119BV.Entity = oResult;
                _UID02119BV.ZZVIEW_STATUS_CODE = _UID02119BV.ZZEventStatus;
                _UID02119BV.ZZVIEW_STAGEU_CODE = _UID02119BV.ZZEventStage;

                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }
            _UID02119BV.Exceptions = oResult.Exceptions;
        }

        public override void Process()
        {
            try
            {
                // The handlers commit through Trans, which is created here and also given to the
                // model, so it must be assigned before any handler runs.
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;

                _UID02119BM.Trans = Trans;
                _UID02119BM.ZZLiveBlock = _UID02119BV.ZZLiveBlock;
                _UID02119BM.Initialize();

                base.Process();

                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException err)
            {
                // Only a LogisticException is added to the view's exception list; other exceptions
                // are only logged.
                _UID02119BV.Exceptions.Add(err);

                ZZTrace.Error(ZFILE_NAME, err);

                try
                {
                    // Wrapped so that a failing rollback is logged rather than replacing the
                    // original error. If Trans is null, the resulting exception is caught here as
                    // well.
                    Trans.RollBack();
                }
                catch (Exception errt)
                {
                    ZZTrace.Error(ZFILE_NAME, errt);
                }
            }
            catch (Exception err)
            {
                ZZTrace.Error(ZFILE_NAME, err);

                try
                {
                    Trans.RollBack();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Close runs on every path where the StreamContext constructor succeeded; otherwise
                // Trans is still null.
                if (Trans != null)
                {
                    Trans.Close();
                }

                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }

        public override void OnInit(HttpContext objHttpContext)
        {
            // The view is initialised first because DbName, the event arguments, the view status
            // and the logon id are all read from it.
            _UID02119BV.OnInit(objHttpContext);

            DbName = _UID02119BV.DbName;
            ZZEventArgs = _UID02119BV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02119BV.ZZVIEW_STATUS_CODE;

            _UID02119BM.ZZLOGON_ID = _UID02119BV.ZZLOGON_ID;

            _UID02119BV.setValue();
        }

        public override void Render(HtmlTextWriter objTextWriter)
        {
            // Mirrors OnInit's setValue: the view's getValue is called before the view renders
            // itself.
            _UID02119BV.getValue();

            _UID02119BV.Render(objTextWriter);
        }
    }
}
