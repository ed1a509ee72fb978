namespace AlneVel.VIPService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_API_POSITION_DETAIL_TESTCompletedEventHandler(object sender, WS_API_POSITION_DETAIL_TESTCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_APIMARGINCompletedEventHandler(object sender, WS_APIMARGINCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_APINIGHTMARGINCompletedEventHandler(object sender, WS_APINIGHTMARGINCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    public delegate void WS_API_POSITION_DETAILCompletedEventHandler(object sender, WS_API_POSITION_DETAILCompletedEventArgs e);
}
