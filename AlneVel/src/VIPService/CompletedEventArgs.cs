namespace AlneVel.VIPService {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_APIMARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_APIMARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_APINIGHTMARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_APINIGHTMARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_API_POSITION_DETAILCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_API_POSITION_DETAILCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_API_POSITION_DETAIL_TESTCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_API_POSITION_DETAIL_TESTCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_AUTOMARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_AUTOMARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_AUTONIGHTMARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_AUTONIGHTMARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_CAVERIFYCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_CAVERIFYCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_CAVERIFY_WebCA202207CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_CAVERIFY_WebCA202207CompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_CAVERIFY_WebCACompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_CAVERIFY_WebCACompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_COLLECTION_SETCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_COLLECTION_SETCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_CheckDBCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_CheckDBCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_DelCollectionSetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_DelCollectionSetCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_GetConfigurationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_GetConfigurationCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_I140KINFOCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_I140KINFOCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_INCOMEDETAILCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_INCOMEDETAILCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_INICompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_INICompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_LOGINIPCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_LOGINIPCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_MARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_MARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_MARKETHIGHLOWCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_MARKETHIGHLOWCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_MARKETINFOCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_MARKETINFOCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_MATCH_REPLYCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_MATCH_REPLYCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_NIGHTMARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_NIGHTMARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_ORGIMALMARGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_ORGIMALMARGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_POSITIONCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_POSITIONCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_POSITION_DETAILCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_POSITION_DETAILCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_QueryCertCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_QueryCertCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_SSO_LOGINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_SSO_LOGINCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_SSO_LOGIN_APCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_SSO_LOGIN_APCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_TradeSETCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_TradeSETCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_USERINICompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_USERINICompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_adjOptStratgies_execOptionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_adjOptStratgies_execOptionsCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_adjOptStratgies_execOptions_GetDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_adjOptStratgies_execOptions_GetDataCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_adjOptStratgies_getOptionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_adjOptStratgies_getOptionsCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getFBMNFECompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getFBMNFECompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getI140CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getI140CompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getLOGIN_TIMECompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getLOGIN_TIMECompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getMatchReplyByAPICompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getMatchReplyByAPICompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getMatchReplyByPageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getMatchReplyByPageCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getOrderReplyByAPICompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getOrderReplyByAPICompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getOrderReplyByPageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getOrderReplyByPageCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_getOrderReplyByWorkingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_getOrderReplyByWorkingCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_saveLogOutCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_saveLogOutCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_setInfoTradeNew202205SetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_setInfoTradeNew202205SetCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_setInfoTradeNewSetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_setInfoTradeNewSetCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_setInfoTradeSetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_setInfoTradeSetCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public partial class WS_setInfoTrade_USER_PRODUCT_SETCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WS_setInfoTrade_USER_PRODUCT_SETCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
}
