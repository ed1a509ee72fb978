using System.Data;
using Microsoft.Win32;
 
using System.Diagnostics;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
 

using System.Data.SqlClient;

using System.Timers;

using Newtonsoft.Json.Linq; 
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using System.Runtime;

using System.IO.Compression; 
using System.Security.Cryptography;

namespace RENVORIO.SOLNOBEXTrans
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "TradeLogicSoap", Namespace = "http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    public partial class TradeLogic : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        private System.Threading.SendOrPostCallback GetPFCFWSOperationCompleted;
        private System.Threading.SendOrPostCallback WS_INIwithStockIDOperationCompleted;
        private System.Threading.SendOrPostCallback WS_INIwithForeignByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_INIwithForeignOperationCompleted;
        private System.Threading.SendOrPostCallback WS_INIwithForeignByAPOperationCompleted;
        private System.Threading.SendOrPostCallback WS_INIwithInternalByAPOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetAuthDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetSerialZip_AuthDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetSerialZip_NowFlowGroupProductOperationCompleted;
        private System.Threading.SendOrPostCallback GetNowFlowGroupProductOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyDataChangeOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetCntsizeAllOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetUserSettingOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetManagementOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getUserInfoWithEncodedPWDOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getUserInfoOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getCollectionSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getConnectionListOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getConnectionListByLoginOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getConnectionsOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMenuListWithVersionOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getRWDWebListOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMessageOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setCollectionOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setManageOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getQueryDataSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getQueryDataOperationCompleted;
        private System.Threading.SendOrPostCallback runExecuteNonQueryOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getAutByGroupDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOptionDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getFutureDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchReplyDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchDetailReplyDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getCollection_ConfigsOperationCompleted;
        private System.Threading.SendOrPostCallback WS_deleteCollectionSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setCollectionSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_ClosePriceOperationCompleted;
        private System.Threading.SendOrPostCallback WS_OptionClosePriceByPeriodOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getClosePriceByPorductIdOperationCompleted;
        private System.Threading.SendOrPostCallback WS_MatchPriceOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setSystemSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setInfoTradeSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setStrategySetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getStrategySetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getInfoTradeSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getPositionOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getPositionDetailOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getProductSetDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getProductSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getProductSetByProgCodeOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setProductSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setProductSetByProgCodeOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getWebservicesOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setProductFeeSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_deleteProductFeeSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getProductFeeSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getHistoryFBSCUSinfoOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getNewOrderReplyDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getNewMatchReplyDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getNewMatchDetailReplyDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchDetailByMatchQtyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getNewPositionOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getNewPositionDetailOperationCompleted;
        private System.Threading.SendOrPostCallback WS_FunDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_UIusersetDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_HKDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setUIusersetDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setInfoTradeSetByVersionOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setGroupAccountOperationCompleted;
        private System.Threading.SendOrPostCallback WS_deleteGroupAccountOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getGroupAccountOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyByStatusOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyByStatusNewOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchReplyByPageOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyByStatusNewForSpeedyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchReplyByPageForSpeedyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchReplyByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getOrderReplyByAPIForSpeedyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getMatchReplyByAPIForSpeedyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getConnGroupSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetSerialZipINIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetForeignSerialZipINIByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetForeignSerialZipINIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetForeignSerialZipINIByAPOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetInternalSerialZipINIByAPOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getHistoryMatchQtyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getTodayMatchQtyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_ATDataSetOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getHistoryMatchReplyOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getAS400AccountWebServiceUrlOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setA106LiquidationOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getDelDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_setDelLimitControlOperationCompleted;
        private System.Threading.SendOrPostCallback WS_ModifyPasswordOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getFLOW_GROUPOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetSerialZipFLOW_GROUPOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetMonitorInfoOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetSerialZipProductFlowGroupOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getProductFlowGroupOperationCompleted;
        private System.Threading.SendOrPostCallback WS_OPENGW_LOGIN_ENCODEOperationCompleted;
        private System.Threading.SendOrPostCallback WS_OPENGW_LOGIN_ENCODE_newOperationCompleted;
        private System.Threading.SendOrPostCallback WS_OPENGW_LOGINOperationCompleted;
        private System.Threading.SendOrPostCallback WS_OPENGW_LOGIN_newOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getForeignWorkingReplyByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getForeignOrderReplyByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getForeignMatchReplyByAPIOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getForeignSYMBOLDATAOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getLiquidityIndicatorDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getProductDataByFlowGroupOperationCompleted;
        private System.Threading.SendOrPostCallback WS_SetClinetConfigDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_GetClinetConfigDataOperationCompleted;
        private System.Threading.SendOrPostCallback WS_MessageBusConfigOperationCompleted;
        private System.Threading.SendOrPostCallback WS_SVCConfigOperationCompleted;
        private System.Threading.SendOrPostCallback WS_LoginCheckOperationCompleted;
        private System.Threading.SendOrPostCallback WS_APIINFOOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public TradeLogic()
        {
            this.Url = global::RENVORIO.Properties.Settings.Default.SOLNOBEXTradeBRANEREX_SOLNOBEXTrans_TradeLogic;
            if ((this.IsLocalFileSystemWebService(this.Url) == true))
            {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true)
                            && (this.useDefaultCredentialsSetExplicitly == false))
                            && (this.IsLocalFileSystemWebService(value) == false)))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public event GetPFCFWSCompletedEventHandler GetPFCFWSCompleted;
        public event WS_INIwithStockIDCompletedEventHandler WS_INIwithStockIDCompleted;
        public event WS_INIwithForeignByAPICompletedEventHandler WS_INIwithForeignByAPICompleted;
        public event WS_INIwithForeignCompletedEventHandler WS_INIwithForeignCompleted;
        public event WS_INIwithForeignByAPCompletedEventHandler WS_INIwithForeignByAPCompleted;
        public event WS_INIwithInternalByAPCompletedEventHandler WS_INIwithInternalByAPCompleted;
        public event WS_GetAuthDataCompletedEventHandler WS_GetAuthDataCompleted;
        public event WS_GetSerialZip_AuthDataCompletedEventHandler WS_GetSerialZip_AuthDataCompleted;
        public event WS_GetSerialZip_NowFlowGroupProductCompletedEventHandler WS_GetSerialZip_NowFlowGroupProductCompleted;
        public event GetNowFlowGroupProductCompletedEventHandler GetNowFlowGroupProductCompleted;
        public event WS_getOrderReplyDataChangeCompletedEventHandler WS_getOrderReplyDataChangeCompleted;
        public event WS_GetCntsizeAllCompletedEventHandler WS_GetCntsizeAllCompleted;
        public event WS_GetUserSettingCompletedEventHandler WS_GetUserSettingCompleted;
        public event WS_GetManagementCompletedEventHandler WS_GetManagementCompleted;
        public event WS_getUserInfoWithEncodedPWDCompletedEventHandler WS_getUserInfoWithEncodedPWDCompleted;
        public event WS_getUserInfoCompletedEventHandler WS_getUserInfoCompleted;
        public event WS_getCollectionSetCompletedEventHandler WS_getCollectionSetCompleted;
        public event WS_getConnectionListCompletedEventHandler WS_getConnectionListCompleted;
        public event WS_getConnectionListByLoginCompletedEventHandler WS_getConnectionListByLoginCompleted;
        public event WS_getConnectionsCompletedEventHandler WS_getConnectionsCompleted;
        public event WS_getMenuListWithVersionCompletedEventHandler WS_getMenuListWithVersionCompleted;
        public event WS_getRWDWebListCompletedEventHandler WS_getRWDWebListCompleted;
        public event WS_getMessageCompletedEventHandler WS_getMessageCompleted;
        public event WS_setCollectionCompletedEventHandler WS_setCollectionCompleted;
        public event WS_setManageCompletedEventHandler WS_setManageCompleted;
        public event WS_getQueryDataSetCompletedEventHandler WS_getQueryDataSetCompleted;
        public event WS_getQueryDataCompletedEventHandler WS_getQueryDataCompleted;
        public event runExecuteNonQueryCompletedEventHandler runExecuteNonQueryCompleted;
        public event WS_getAutByGroupDataCompletedEventHandler WS_getAutByGroupDataCompleted;
        public event WS_getOptionDataCompletedEventHandler WS_getOptionDataCompleted;
        public event WS_getFutureDataCompletedEventHandler WS_getFutureDataCompleted;
        public event WS_getOrderReplyDataCompletedEventHandler WS_getOrderReplyDataCompleted;
        public event WS_getMatchReplyDataCompletedEventHandler WS_getMatchReplyDataCompleted;
        public event WS_getMatchDetailReplyDataCompletedEventHandler WS_getMatchDetailReplyDataCompleted;
        public event WS_getCollection_ConfigsCompletedEventHandler WS_getCollection_ConfigsCompleted;
        public event WS_deleteCollectionSetCompletedEventHandler WS_deleteCollectionSetCompleted;
        public event WS_setCollectionSetCompletedEventHandler WS_setCollectionSetCompleted;
        public event WS_ClosePriceCompletedEventHandler WS_ClosePriceCompleted;
        public event WS_OptionClosePriceByPeriodCompletedEventHandler WS_OptionClosePriceByPeriodCompleted;
        public event WS_getClosePriceByPorductIdCompletedEventHandler WS_getClosePriceByPorductIdCompleted;
        public event WS_MatchPriceCompletedEventHandler WS_MatchPriceCompleted;
        public event WS_setSystemSetCompletedEventHandler WS_setSystemSetCompleted;
        public event WS_setInfoTradeSetCompletedEventHandler WS_setInfoTradeSetCompleted;
        public event WS_setStrategySetCompletedEventHandler WS_setStrategySetCompleted;
        public event WS_getStrategySetCompletedEventHandler WS_getStrategySetCompleted;
        public event WS_getInfoTradeSetCompletedEventHandler WS_getInfoTradeSetCompleted;
        public event WS_getPositionCompletedEventHandler WS_getPositionCompleted;
        public event WS_getPositionDetailCompletedEventHandler WS_getPositionDetailCompleted;
        public event WS_getProductSetDataCompletedEventHandler WS_getProductSetDataCompleted;
        public event WS_getProductSetCompletedEventHandler WS_getProductSetCompleted;
        public event WS_getProductSetByProgCodeCompletedEventHandler WS_getProductSetByProgCodeCompleted;
        public event WS_setProductSetCompletedEventHandler WS_setProductSetCompleted;
        public event WS_setProductSetByProgCodeCompletedEventHandler WS_setProductSetByProgCodeCompleted;
        public event WS_getWebservicesCompletedEventHandler WS_getWebservicesCompleted;
        public event WS_setProductFeeSetCompletedEventHandler WS_setProductFeeSetCompleted;
        public event WS_deleteProductFeeSetCompletedEventHandler WS_deleteProductFeeSetCompleted;
        public event WS_getProductFeeSetCompletedEventHandler WS_getProductFeeSetCompleted;
        public event WS_getHistoryFBSCUSinfoCompletedEventHandler WS_getHistoryFBSCUSinfoCompleted;
        public event WS_getNewOrderReplyDataCompletedEventHandler WS_getNewOrderReplyDataCompleted;
        public event WS_getNewMatchReplyDataCompletedEventHandler WS_getNewMatchReplyDataCompleted;
        public event WS_getNewMatchDetailReplyDataCompletedEventHandler WS_getNewMatchDetailReplyDataCompleted;
        public event WS_getMatchDetailByMatchQtyCompletedEventHandler WS_getMatchDetailByMatchQtyCompleted;
        public event WS_getNewPositionCompletedEventHandler WS_getNewPositionCompleted;
        public event WS_getNewPositionDetailCompletedEventHandler WS_getNewPositionDetailCompleted;
        public event WS_FunDataCompletedEventHandler WS_FunDataCompleted;
        public event WS_UIusersetDataCompletedEventHandler WS_UIusersetDataCompleted;
        public event WS_HKDataCompletedEventHandler WS_HKDataCompleted;
        public event WS_setUIusersetDataCompletedEventHandler WS_setUIusersetDataCompleted;
        public event WS_setInfoTradeSetByVersionCompletedEventHandler WS_setInfoTradeSetByVersionCompleted;
        public event WS_setGroupAccountCompletedEventHandler WS_setGroupAccountCompleted;
        public event WS_deleteGroupAccountCompletedEventHandler WS_deleteGroupAccountCompleted;
        public event WS_getGroupAccountCompletedEventHandler WS_getGroupAccountCompleted;
        public event WS_getOrderReplyByStatusCompletedEventHandler WS_getOrderReplyByStatusCompleted;
        public event WS_getOrderReplyByStatusNewCompletedEventHandler WS_getOrderReplyByStatusNewCompleted;
        public event WS_getMatchReplyByPageCompletedEventHandler WS_getMatchReplyByPageCompleted;
        public event WS_getOrderReplyByStatusNewForSpeedyCompletedEventHandler WS_getOrderReplyByStatusNewForSpeedyCompleted;
        public event WS_getMatchReplyByPageForSpeedyCompletedEventHandler WS_getMatchReplyByPageForSpeedyCompleted;
        public event WS_getOrderReplyByAPICompletedEventHandler WS_getOrderReplyByAPICompleted;
        public event WS_getMatchReplyByAPICompletedEventHandler WS_getMatchReplyByAPICompleted;
        public event WS_getOrderReplyByAPIForSpeedyCompletedEventHandler WS_getOrderReplyByAPIForSpeedyCompleted;
        public event WS_getMatchReplyByAPIForSpeedyCompletedEventHandler WS_getMatchReplyByAPIForSpeedyCompleted;
        public event WS_getConnGroupSetCompletedEventHandler WS_getConnGroupSetCompleted;
        public event WS_GetSerialZipINICompletedEventHandler WS_GetSerialZipINICompleted;
        public event WS_GetForeignSerialZipINIByAPICompletedEventHandler WS_GetForeignSerialZipINIByAPICompleted;
        public event WS_GetForeignSerialZipINICompletedEventHandler WS_GetForeignSerialZipINICompleted;
        public event WS_GetForeignSerialZipINIByAPCompletedEventHandler WS_GetForeignSerialZipINIByAPCompleted;
        public event WS_GetInternalSerialZipINIByAPCompletedEventHandler WS_GetInternalSerialZipINIByAPCompleted;
        public event WS_getHistoryMatchQtyCompletedEventHandler WS_getHistoryMatchQtyCompleted;
        public event WS_getTodayMatchQtyCompletedEventHandler WS_getTodayMatchQtyCompleted;
        public event WS_ATDataSetCompletedEventHandler WS_ATDataSetCompleted;
        public event WS_getHistoryMatchReplyCompletedEventHandler WS_getHistoryMatchReplyCompleted;
        public event WS_getAS400AccountWebServiceUrlCompletedEventHandler WS_getAS400AccountWebServiceUrlCompleted;
        public event WS_setA106LiquidationCompletedEventHandler WS_setA106LiquidationCompleted;
        public event WS_getDelDataCompletedEventHandler WS_getDelDataCompleted;
        public event WS_setDelLimitControlCompletedEventHandler WS_setDelLimitControlCompleted;
        public event WS_ModifyPasswordCompletedEventHandler WS_ModifyPasswordCompleted;
        public event WS_getFLOW_GROUPCompletedEventHandler WS_getFLOW_GROUPCompleted;
        public event WS_GetSerialZipFLOW_GROUPCompletedEventHandler WS_GetSerialZipFLOW_GROUPCompleted;
        public event WS_GetMonitorInfoCompletedEventHandler WS_GetMonitorInfoCompleted;
        public event WS_GetSerialZipProductFlowGroupCompletedEventHandler WS_GetSerialZipProductFlowGroupCompleted;
        public event WS_getProductFlowGroupCompletedEventHandler WS_getProductFlowGroupCompleted;
        public event WS_OPENGW_LOGIN_ENCODECompletedEventHandler WS_OPENGW_LOGIN_ENCODECompleted;
        public event WS_OPENGW_LOGIN_ENCODE_newCompletedEventHandler WS_OPENGW_LOGIN_ENCODE_newCompleted;
        public event WS_OPENGW_LOGINCompletedEventHandler WS_OPENGW_LOGINCompleted;
        public event WS_OPENGW_LOGIN_newCompletedEventHandler WS_OPENGW_LOGIN_newCompleted;
        public event WS_getForeignWorkingReplyByAPICompletedEventHandler WS_getForeignWorkingReplyByAPICompleted;
        public event WS_getForeignOrderReplyByAPICompletedEventHandler WS_getForeignOrderReplyByAPICompleted;
        public event WS_getForeignMatchReplyByAPICompletedEventHandler WS_getForeignMatchReplyByAPICompleted;
        public event WS_getForeignSYMBOLDATACompletedEventHandler WS_getForeignSYMBOLDATACompleted;
        public event WS_getLiquidityIndicatorDataCompletedEventHandler WS_getLiquidityIndicatorDataCompleted;
        public event WS_getProductDataByFlowGroupCompletedEventHandler WS_getProductDataByFlowGroupCompleted;
        public event WS_SetClinetConfigDataCompletedEventHandler WS_SetClinetConfigDataCompleted;
        public event WS_GetClinetConfigDataCompletedEventHandler WS_GetClinetConfigDataCompleted;
        public event WS_MessageBusConfigCompletedEventHandler WS_MessageBusConfigCompleted;
        public event WS_SVCConfigCompletedEventHandler WS_SVCConfigCompleted;
        public event WS_LoginCheckCompletedEventHandler WS_LoginCheckCompleted;
        public event WS_APIINFOCompletedEventHandler WS_APIINFOCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPFCFWS", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] GetPFCFWS(string SEQ, string FUNCTION, string SYSTEMCODE, string[] DATA)
        {
            object[] results = this.Invoke("GetPFCFWS", new object[] {
                        SEQ,
                        FUNCTION,
                        SYSTEMCODE,
                        DATA});
            return ((byte[])(results[0]));
        }

        public void GetPFCFWSAsync(string SEQ, string FUNCTION, string SYSTEMCODE, string[] DATA)
        {
            this.GetPFCFWSAsync(SEQ, FUNCTION, SYSTEMCODE, DATA, null);
        }

        public void GetPFCFWSAsync(string SEQ, string FUNCTION, string SYSTEMCODE, string[] DATA, object userState)
        {
            if ((this.GetPFCFWSOperationCompleted == null))
            {
                this.GetPFCFWSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPFCFWSOperationCompleted);
            }
            this.InvokeAsync("GetPFCFWS", new object[] {
                        SEQ,
                        FUNCTION,
                        SYSTEMCODE,
                        DATA}, this.GetPFCFWSOperationCompleted, userState);
        }

        private void OnGetPFCFWSOperationCompleted(object arg)
        {
            if ((this.GetPFCFWSCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPFCFWSCompleted(this, new GetPFCFWSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_INIwithStockID", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_INIwithStockID()
        {
            object[] results = this.Invoke("WS_INIwithStockID", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }

        public void WS_INIwithStockIDAsync()
        {
            this.WS_INIwithStockIDAsync(null);
        }

        public void WS_INIwithStockIDAsync(object userState)
        {
            if ((this.WS_INIwithStockIDOperationCompleted == null))
            {
                this.WS_INIwithStockIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWS_INIwithStockIDOperationCompleted);
            }
            this.InvokeAsync("WS_INIwithStockID", new object[0], this.WS_INIwithStockIDOperationCompleted, userState);
        }

        private void OnWS_INIwithStockIDOperationCompleted(object arg)
        {
            if ((this.WS_INIwithStockIDCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WS_INIwithStockIDCompleted(this, new WS_INIwithStockIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_INIwithForeignByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_INIwithForeignByAPI(string BROKERID, string ACTNO)
        {
            object[] results = this.Invoke("WS_INIwithForeignByAPI", new object[] {
                        BROKERID,
                        ACTNO});
            return ((System.Data.DataSet)(results[0]));
        }

        public void WS_INIwithForeignByAPIAsync(string BROKERID, string ACTNO)
        {
            this.WS_INIwithForeignByAPIAsync(BROKERID, ACTNO, null);
        }

        public void WS_INIwithForeignByAPIAsync(string BROKERID, string ACTNO, object userState)
        {
            if ((this.WS_INIwithForeignByAPIOperationCompleted == null))
            {
                this.WS_INIwithForeignByAPIOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWS_INIwithForeignByAPIOperationCompleted);
            }
            this.InvokeAsync("WS_INIwithForeignByAPI", new object[] {
                        BROKERID,
                        ACTNO}, this.WS_INIwithForeignByAPIOperationCompleted, userState);
        }

        private void OnWS_INIwithForeignByAPIOperationCompleted(object arg)
        {
            if ((this.WS_INIwithForeignByAPICompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WS_INIwithForeignByAPICompleted(this, new WS_INIwithForeignByAPICompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_INIwithForeign", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_INIwithForeign()
        {
            object[] results = this.Invoke("WS_INIwithForeign", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }

        public void WS_INIwithForeignAsync()
        {
            this.WS_INIwithForeignAsync(null);
        }

        public void WS_INIwithForeignAsync(object userState)
        {
            if ((this.WS_INIwithForeignOperationCompleted == null))
            {
                this.WS_INIwithForeignOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWS_INIwithForeignOperationCompleted);
            }
            this.InvokeAsync("WS_INIwithForeign", new object[0], this.WS_INIwithForeignOperationCompleted, userState);
        }

        private void OnWS_INIwithForeignOperationCompleted(object arg)
        {
            if ((this.WS_INIwithForeignCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WS_INIwithForeignCompleted(this, new WS_INIwithForeignCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_INIwithForeignByAP", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_INIwithForeignByAP(string BROKERID, string ACTNO)
        {
            object[] results = this.Invoke("WS_INIwithForeignByAP", new object[] {
                        BROKERID,
                        ACTNO});
            return ((System.Data.DataSet)(results[0]));
        }
    }
}
