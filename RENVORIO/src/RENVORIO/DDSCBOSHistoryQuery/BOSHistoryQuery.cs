namespace RENVORIO.DDSCBOSHistoryQuery
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "BOSHistoryQuerySoap", Namespace = "http://tempuri.org/")]
    public partial class BOSHistoryQuery : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        private System.Threading.SendOrPostCallback WS_getReal_MarginOperationCompleted;
        private System.Threading.SendOrPostCallback WS_getReal_PositionOperationCompleted;

        /// <remarks/>
        public event WS_getReal_MarginCompletedEventHandler WS_getReal_MarginCompleted;

        /// <remarks/>
        public event WS_getReal_PositionCompletedEventHandler WS_getReal_PositionCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getReal_Margin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode WS_getReal_Margin(string COMPANY, string ACTNO, string CURRENCY)
        {
            object[] results = this.Invoke("WS_getReal_Margin", new object[] {
                        COMPANY,
                        ACTNO,
                        CURRENCY});
            return ((System.Xml.XmlNode)(results[0]));
        }

        /// <remarks/>
        public void WS_getReal_MarginAsync(string COMPANY, string ACTNO, string CURRENCY, object userState)
        {
            if ((this.WS_getReal_MarginOperationCompleted == null))
            {
                this.WS_getReal_MarginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWS_getReal_MarginOperationCompleted);
            }
            this.InvokeAsync("WS_getReal_Margin", new object[] {
                        COMPANY,
                        ACTNO,
                        CURRENCY}, this.WS_getReal_MarginOperationCompleted, userState);
        }

        private void OnWS_getReal_MarginOperationCompleted(object arg)
        {
            if ((this.WS_getReal_MarginCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WS_getReal_MarginCompleted(this, new WS_getReal_MarginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getReal_Position", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode WS_getReal_Position(string TYPE, string COMPANY, string ACTNO)
        {
            object[] results = this.Invoke("WS_getReal_Position", new object[] {
                        TYPE,
                        COMPANY,
                        ACTNO});
            return ((System.Xml.XmlNode)(results[0]));
        }

        /// <remarks/>
        public void WS_getReal_PositionAsync(string TYPE, string COMPANY, string ACTNO, object userState)
        {
            if ((this.WS_getReal_PositionOperationCompleted == null))
            {
                this.WS_getReal_PositionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWS_getReal_PositionOperationCompleted);
            }
            this.InvokeAsync("WS_getReal_Position", new object[] {
                        TYPE,
                        COMPANY,
                        ACTNO}, this.WS_getReal_PositionOperationCompleted, userState);
        }

        private void OnWS_getReal_PositionOperationCompleted(object arg)
        {
            if ((this.WS_getReal_PositionCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WS_getReal_PositionCompleted(this, new WS_getReal_PositionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getReal_TotalUnLiquidation", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode WS_getReal_TotalUnLiquidation(string COMPANY, string ACTNO, string TYPE, string CURRENCY, string COMNO)
        {
            object[] results = this.Invoke("WS_getReal_TotalUnLiquidation", new object[] {
                        COMPANY,
                        ACTNO,
                        TYPE,
                        CURRENCY,
                        COMNO});
            return ((System.Xml.XmlNode)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_get_Combine", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode WS_get_Combine(string TYPE, string COMPANY, string ACTNO, string COMNO1, string COMYM1, string STRIKEPRICE1, string CALLPUT1, string BS1, string QTY1, string COMNO2, string COMYM2, string STRIKEPRICE2, string CALLPUT2, string BS2, string QTY2)
        {
            object[] results = this.Invoke("WS_get_Combine", new object[] {
                        TYPE,
                        COMPANY,
                        ACTNO,
                        COMNO1,
                        COMYM1,
                        STRIKEPRICE1,
                        CALLPUT1,
                        BS1,
                        QTY1,
                        COMNO2,
                        COMYM2,
                        STRIKEPRICE2,
                        CALLPUT2,
                        BS2,
                        QTY2});
            return ((System.Xml.XmlNode)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getMOB_Net", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode WS_getMOB_Net(string COMPANY, string ACTNO, string[] KEYS)
        {
            object[] results = this.Invoke("WS_getMOB_Net", new object[] {
                        COMPANY,
                        ACTNO,
                        KEYS});
            return ((System.Xml.XmlNode)(results[0]));
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void WS_getReal_MarginCompletedEventHandler(object sender, WS_getReal_MarginCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void WS_getReal_PositionCompletedEventHandler(object sender, WS_getReal_PositionCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class WS_getReal_MarginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal WS_getReal_MarginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public System.Xml.XmlNode Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class WS_getReal_PositionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal WS_getReal_PositionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public System.Xml.XmlNode Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class WS_getReal_TotalUnLiquidationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal WS_getReal_TotalUnLiquidationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public System.Xml.XmlNode Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlNode)(this.results[0]));
            }
        }
    }
}
