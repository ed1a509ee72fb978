namespace AlneVel.VIPService {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getOrderReplyByAPICompletedEventHandler(object sender, WS_getOrderReplyByAPICompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getMatchReplyByAPICompletedEventHandler(object sender, WS_getMatchReplyByAPICompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getOrderReplyByPageCompletedEventHandler(object sender, WS_getOrderReplyByPageCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getMatchReplyByPageCompletedEventHandler(object sender, WS_getMatchReplyByPageCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getOrderReplyByWorkingCompletedEventHandler(object sender, WS_getOrderReplyByWorkingCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_adjOptStratgies_execOptionsCompletedEventHandler(object sender, WS_adjOptStratgies_execOptionsCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_adjOptStratgies_getOptionsCompletedEventHandler(object sender, WS_adjOptStratgies_getOptionsCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_adjOptStratgies_execOptions_GetDataCompletedEventHandler(object sender, WS_adjOptStratgies_execOptions_GetDataCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_INICompletedEventHandler(object sender, WS_INICompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_CAVERIFYCompletedEventHandler(object sender, WS_CAVERIFYCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_CAVERIFY_WebCACompletedEventHandler(object sender, WS_CAVERIFY_WebCACompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_MARKETINFOCompletedEventHandler(object sender, WS_MARKETINFOCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_MARKETHIGHLOWCompletedEventHandler(object sender, WS_MARKETHIGHLOWCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_USERINICompletedEventHandler(object sender, WS_USERINICompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_AUTOMARGINCompletedEventHandler(object sender, WS_AUTOMARGINCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_ORGIMALMARGINCompletedEventHandler(object sender, WS_ORGIMALMARGINCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_AUTONIGHTMARGINCompletedEventHandler(object sender, WS_AUTONIGHTMARGINCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_NIGHTMARGINCompletedEventHandler(object sender, WS_NIGHTMARGINCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_MARGINCompletedEventHandler(object sender, WS_MARGINCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_I140KINFOCompletedEventHandler(object sender, WS_I140KINFOCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_GetConfigurationCompletedEventHandler(object sender, WS_GetConfigurationCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_POSITIONCompletedEventHandler(object sender, WS_POSITIONCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_POSITION_DETAILCompletedEventHandler(object sender, WS_POSITION_DETAILCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_INCOMEDETAILCompletedEventHandler(object sender, WS_INCOMEDETAILCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_SAVELOGCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_CheckDBCompletedEventHandler(object sender, WS_CheckDBCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_setInfoTradeNewSetCompletedEventHandler(object sender, WS_setInfoTradeNewSetCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_setInfoTradeSetCompletedEventHandler(object sender, WS_setInfoTradeSetCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_setInfoTradeNew202205SetCompletedEventHandler(object sender, WS_setInfoTradeNew202205SetCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_QueryCertCompletedEventHandler(object sender, WS_QueryCertCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_saveLogOutCompletedEventHandler(object sender, WS_saveLogOutCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_MATCH_REPLYCompletedEventHandler(object sender, WS_MATCH_REPLYCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getFBMNFECompletedEventHandler(object sender, WS_getFBMNFECompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getI140CompletedEventHandler(object sender, WS_getI140CompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_LOGINIPCompletedEventHandler(object sender, WS_LOGINIPCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_setInfoTrade_USER_PRODUCT_SETCompletedEventHandler(object sender, WS_setInfoTrade_USER_PRODUCT_SETCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_TradeSETCompletedEventHandler(object sender, WS_TradeSETCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_DelCollectionSetCompletedEventHandler(object sender, WS_DelCollectionSetCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_COLLECTION_SETCompletedEventHandler(object sender, WS_COLLECTION_SETCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_SSO_LOGINCompletedEventHandler(object sender, WS_SSO_LOGINCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_CAVERIFY_WebCA202207CompletedEventHandler(object sender, WS_CAVERIFY_WebCA202207CompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_SSO_LOGIN_APCompletedEventHandler(object sender, WS_SSO_LOGIN_APCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_getLOGIN_TIMECompletedEventHandler(object sender, WS_getLOGIN_TIMECompletedEventArgs e);
}
