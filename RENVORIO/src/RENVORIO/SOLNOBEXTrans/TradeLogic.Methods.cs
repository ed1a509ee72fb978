/*
 * Synchronous SOAP client calls for a trade-logic web service. Each public method puts its
 * arguments, in declaration order, into an object array, passes that array with the operation name
 * to Invoke, and casts the first element of the returned array to its declared type. The
 * attributes set the SOAPAction and the request and response namespaces, use literal encoding, and
 * wrap the parameters in an element named after the operation, so parameter names and their order
 * are part of the wire contract. Results come back as strings, string arrays, DataSets, a
 * DataTable, or byte arrays decoded from base64 elements. Each call blocks until the reply is read
 * or Invoke throws, and a private helper checks whether a URL names a high port on localhost.
 */
namespace RENVORIO.SOLNOBEXTrans
{
    public partial class TradeLogic
    {
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_APIINFO", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string WS_APIINFO()
        {
            // With no arguments an empty array is sent. The reply's single return value lands in
            // results[0], and if that is null the string cast passes the null straight through to
            // the caller instead of throwing.
            object[] results = this.Invoke("WS_APIINFO", new object[0]);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_OPENGW_LOGIN_ENCODE", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_OPENGW_LOGIN_ENCODE(string IP, string COMPANY, string USERID, string PASSWORD)
        {
            // The four values go out as child elements named IP, COMPANY, USERID and PASSWORD, in
            // this order. Reordering the array or renaming a parameter changes the request the
            // service receives.
            object[] results = this.Invoke("WS_OPENGW_LOGIN_ENCODE", new object[] {
                        IP,
                        COMPANY,
                        USERID,
                        PASSWORD});
            // The cast throws InvalidCastException if the reply was deserialized as anything other
            // than a DataSet, while a null result comes back as null.
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_LoginCheck", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string WS_LoginCheck(string USERID, string PLATFORM, string VERSION)
        {
            // USERID, PLATFORM and VERSION are sent exactly as given, with no trimming or
            // validation on this side.
            object[] results = this.Invoke("WS_LoginCheck", new object[] {
                        USERID,
                        PLATFORM,
                        VERSION});
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getUserInfoWithEncodedPWD", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] WS_getUserInfoWithEncodedPWD(string USERID)
        {
            // The lone argument is still wrapped in an array, because Invoke takes every parameter
            // value through its object[] argument.
            object[] results = this.Invoke("WS_getUserInfoWithEncodedPWD", new object[] {
                        USERID});
            // The array's length and contents are whatever the service returns, and the array
            // itself may be null, so callers should check it before indexing.
            return ((string[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_MessageBusConfig", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string WS_MessageBusConfig()
        {
            // Takes no parameters, so the request body holds only the empty wrapper element for
            // the operation.
            object[] results = this.Invoke("WS_MessageBusConfig", new object[0]);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_GetForeignSerialZipINIByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] WS_GetForeignSerialZipINIByAPI(string BROKERID, string ACTNO)
        {
            // BROKERID is sent first and ACTNO second, matching the parameter order the service
            // expects.
            object[] results = this.Invoke("WS_GetForeignSerialZipINIByAPI", new object[] {
                        BROKERID,
                        ACTNO});
            // The return attribute marks the element as base64Binary, so the serializer has
            // already turned the text into raw bytes and no decoding is left for the caller.
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getConnectionListByLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] WS_getConnectionListByLogin(string USERID, string IP)
        {
            // This call has the same argument shape as WS_getConnectionList below. Only the
            // operation name and SOAPAction differ, so swapping the two sends the server a
            // different call.
            object[] results = this.Invoke("WS_getConnectionListByLogin", new object[] {
                        USERID,
                        IP});
            return ((string[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getConnectionList", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] WS_getConnectionList(string USERID, string IP)
        {
            // USERID and IP are forwarded unchanged, and the string array result is cast without
            // any length check.
            object[] results = this.Invoke("WS_getConnectionList", new object[] {
                        USERID,
                        IP});
            return ((string[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_GetCntsizeAll", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] WS_GetCntsizeAll()
        {
            // No arguments are sent, and the reply is cast to a string array that may be null.
            object[] results = this.Invoke("WS_GetCntsizeAll", new object[0]);
            return ((string[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_GetInternalSerialZipINIByAP", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] WS_GetInternalSerialZipINIByAP()
        {
            // With no arguments, the request is only the empty wrapper element. The base64 reply
            // is decoded to bytes before the cast.
            object[] results = this.Invoke("WS_GetInternalSerialZipINIByAP", new object[0]);
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_GetSerialZipFLOW_GROUP", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] WS_GetSerialZipFLOW_GROUP()
        {
            // Works the same way as the call above: an empty argument array and a byte array
            // decoded from the base64Binary return element.
            object[] results = this.Invoke("WS_GetSerialZipFLOW_GROUP", new object[0]);
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getOrderReplyByStatusNew", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getOrderReplyByStatusNew(string investorAcno, string status, string productId, string BS, string allMatch, string netWorkId)
        {
            // All six filters are typed string, including ones that look like flags or codes, so
            // the caller chooses the text format and the service interprets it.
            object[] results = this.Invoke("WS_getOrderReplyByStatusNew", new object[] {
                        investorAcno,
                        status,
                        productId,
                        BS,
                        allMatch,
                        netWorkId});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getOrderReplyByStatusNewForSpeedy", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getOrderReplyByStatusNewForSpeedy(string investorAcno, string status, string productId, string BS, string allMatch, string netWorkId)
        {
            // Takes the same six filters, in the same order, as WS_getOrderReplyByStatusNew. Only
            // the operation name sent to the server differs.
            object[] results = this.Invoke("WS_getOrderReplyByStatusNewForSpeedy", new object[] {
                        investorAcno,
                        status,
                        productId,
                        BS,
                        allMatch,
                        netWorkId});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getForeignWorkingReplyByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] WS_getForeignWorkingReplyByAPI(string investorAcno)
        {
            // The single account argument is sent unchanged, and the decoded bytes are returned
            // without interpretation.
            object[] results = this.Invoke("WS_getForeignWorkingReplyByAPI", new object[] {
                        investorAcno});
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getQueryData", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getQueryData(string sql, string tableName)
        {
            // Both sql and tableName are sent verbatim. The query text is composed entirely by the
            // caller, and this method does not build or change it.
            object[] results = this.Invoke("WS_getQueryData", new object[] {
                        sql,
                        tableName});
            // If the reply is not a DataSet the cast throws InvalidCastException, so a change in
            // the service's return type surfaces here.
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getClosePriceByPorductId", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataTable WS_getClosePriceByPorductId(string productId)
        {
            // productId goes out as a string. Its spelling in the operation name must match the
            // server exactly, because it also forms the SOAPAction.
            object[] results = this.Invoke("WS_getClosePriceByPorductId", new object[] {
                        productId});
            // Unlike the query and order calls, which return DataSet, this reply is cast to a
            // single DataTable.
            return ((System.Data.DataTable)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getOrderReplyByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getOrderReplyByAPI(string investorAcno, string count, string networkid_st, string networkid_ed, string beginOrderTime, string endOrderTime)
        {
            // count is sent as a string, and the time bounds go out in whatever text format the
            // caller uses. The array order here fixes the order of the elements on the wire.
            object[] results = this.Invoke("WS_getOrderReplyByAPI", new object[] {
                        investorAcno,
                        count,
                        networkid_st,
                        networkid_ed,
                        beginOrderTime,
                        endOrderTime});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getMatchReplyByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getMatchReplyByAPI(string investorAcno, string count, string networkid_st, string networkid_ed, string beginMatchTime, string endMatchTime)
        {
            // Has the same six-argument layout as WS_getOrderReplyByAPI, with match-time bounds in
            // place of order-time bounds.
            object[] results = this.Invoke("WS_getMatchReplyByAPI", new object[] {
                        investorAcno,
                        count,
                        networkid_st,
                        networkid_ed,
                        beginMatchTime,
                        endMatchTime});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getOrderReplyByAPIForSpeedy", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getOrderReplyByAPIForSpeedy(string investorAcno, string count, string networkid_st, string networkid_ed, string beginOrderTime, string endOrderTime)
        {
            // Takes the same parameters as WS_getOrderReplyByAPI but calls a separate operation,
            // so the service can answer it differently.
            object[] results = this.Invoke("WS_getOrderReplyByAPIForSpeedy", new object[] {
                        investorAcno,
                        count,
                        networkid_st,
                        networkid_ed,
                        beginOrderTime,
                        endOrderTime});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getMatchReplyByAPIForSpeedy", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet WS_getMatchReplyByAPIForSpeedy(string investorAcno, string count, string networkid_st, string networkid_ed, string beginMatchTime, string endMatchTime)
        {
            // Mirrors WS_getMatchReplyByAPI argument for argument, and only the operation name
            // differs.
            object[] results = this.Invoke("WS_getMatchReplyByAPIForSpeedy", new object[] {
                        investorAcno,
                        count,
                        networkid_st,
                        networkid_ed,
                        beginMatchTime,
                        endMatchTime});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getForeignOrderReplyByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] WS_getForeignOrderReplyByAPI(string investorAcno, string count, string networkid_st, string networkid_ed, string beginOrderTime, string endOrderTime)
        {
            // Packs the six values like the other ...ByAPI calls, but the reply is a base64Binary
            // element decoded to bytes rather than a DataSet.
            object[] results = this.Invoke("WS_getForeignOrderReplyByAPI", new object[] {
                        investorAcno,
                        count,
                        networkid_st,
                        networkid_ed,
                        beginOrderTime,
                        endOrderTime});
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WS_getForeignMatchReplyByAPI", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] WS_getForeignMatchReplyByAPI(string investorAcno, string count, string networkid_st, string networkid_ed, string beginMatchTime, string endMatchTime)
        {
            // Uses the same layout as WS_getForeignOrderReplyByAPI with match-time bounds. The
            // bytes are returned as decoded, and their format is left to the caller.
            object[] results = this.Invoke("WS_getForeignMatchReplyByAPI", new object[] {
                        investorAcno,
                        count,
                        networkid_st,
                        networkid_ed,
                        beginMatchTime,
                        endMatchTime});
            return ((byte[])(results[0]));
        }

        /// <summary>
        /// Returns true only when the URL parses and names localhost on a port of 1024 or higher.
        /// Every other outcome returns false, except a malformed URL, which throws.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url)
        {
            // Null and empty are rejected first, because the Uri constructor below throws on a
            // null or empty string.
            if (((url == null)
                        || (url == string.Empty)))
            {
                return false;
            }
            // Any other string must be an absolute URI. A relative path or malformed text makes
            // this constructor throw UriFormatException rather than returning false.
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024)
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
            {
                return true;
            }
            // Reached for any remote host or any localhost URL on a port below 1024.
            return false;
        }
    }
}
