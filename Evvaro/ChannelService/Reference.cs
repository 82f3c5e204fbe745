/*
 * Wraps a remote SOAP web service as typed C# calls and defines the classes its replies are read
 * into. Each operation has three entry points: a blocking method that calls Invoke, and a
 * Begin/End pair that sends the same request without blocking. All of them pass their arguments
 * positionally into a document/literal wrapped message and cast the first element of the returned
 * array to the declared return type. Channel, Item, Image and ChannelSearchResult are plain
 * property bags that XmlSerializer fills from the response: a Channel holds Items and each Item
 * holds Images. Calls share nothing beyond the Url and other settings inherited from the base
 * client.
 */
namespace Evvaro.ChannelService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Service()
        {
            // The endpoint is fixed at construction. A caller can assign Url, or inherited
            // settings such as Timeout or Credentials, on an instance before calling any method,
            // and every later call on that instance uses the new value.
            this.Url = "https://www.feedchannels.example/ChannelService/Service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/refreshChannel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Channel refreshChannel(int channelID, int userID, string username, string password) {
            // Invoke finds the SoapDocumentMethod attribute through the method named by this
            // string, so the string must stay identical to the C# method name. The object array is
            // matched to the parameters by position, so its order must follow the signature. A
            // SOAP fault from the server is thrown here as a SoapException and a transport failure
            // as a WebException.
            object[] results = this.Invoke("refreshChannel", new object[] {
                        channelID,
                        userID,
                        username,
                        password});
            // Invoke puts the operation's return value in slot 0. The Channel in it is built by
            // XmlSerializer from this response alone, so each call yields a new object graph.
            return ((Channel)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginrefreshChannel(int channelID, int userID, string username, string password, System.AsyncCallback callback, object asyncState) {
            // Returns at once. The reply, or any fault, is only reached by passing the returned
            // IAsyncResult to EndrefreshChannel, which blocks if the request has not finished.
            return this.BeginInvoke("refreshChannel", new object[] {
                        channelID,
                        userID,
                        username,
                        password}, callback, asyncState);
        }
        
        /// <remarks/>
        public Channel EndrefreshChannel(System.IAsyncResult asyncResult) {
            // EndInvoke rethrows any exception raised while the request ran, so faults from
            // BeginrefreshChannel surface here and not at the Begin call.
            object[] results = this.EndInvoke(asyncResult);
            return ((Channel)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/PostHotItem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PostHotItem(int userID, string username, string password, string itemHTML, int channelID, string itemLink, string podcastLink, string ItemMD5, string itemTitle) {
            // The operation is void, so nothing is read from the result, and success means only
            // that Invoke returned without throwing. Seven of the nine arguments are strings:
            // swapping two of them, such as itemLink and podcastLink, still compiles but sends
            // each value under the other's element name.
            this.Invoke("PostHotItem", new object[] {
                        userID,
                        username,
                        password,
                        itemHTML,
                        channelID,
                        itemLink,
                        podcastLink,
                        ItemMD5,
                        itemTitle});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPostHotItem(int userID, string username, string password, string itemHTML, int channelID, string itemLink, string podcastLink, string ItemMD5, string itemTitle, System.AsyncCallback callback, object asyncState) {
            // The argument array mirrors PostHotItem's exactly.
            return this.BeginInvoke("PostHotItem", new object[] {
                        userID,
                        username,
                        password,
                        itemHTML,
                        channelID,
                        itemLink,
                        podcastLink,
                        ItemMD5,
                        itemTitle}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndPostHotItem(System.IAsyncResult asyncResult) {
            // There is no result to return, but EndPostHotItem must still be called, because that
            // is where a fault from the request is thrown.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/refreshChannelProcedure", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Channel refreshChannelProcedure(int channelID, int userID, string username, string password, bool keepOnlineLink) {
            // Sends the same four values as refreshChannel plus keepOnlineLink, as an XML boolean
            // element, under its own SOAP action, so the server runs a distinct operation.
            object[] results = this.Invoke("refreshChannelProcedure", new object[] {
                        channelID,
                        userID,
                        username,
                        password,
                        keepOnlineLink});
            return ((Channel)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginrefreshChannelProcedure(int channelID, int userID, string username, string password, bool keepOnlineLink, System.AsyncCallback callback, object asyncState) {
            // Pair with EndrefreshChannelProcedure, and keep the array in signature order.
            return this.BeginInvoke("refreshChannelProcedure", new object[] {
                        channelID,
                        userID,
                        username,
                        password,
                        keepOnlineLink}, callback, asyncState);
        }
        
        /// <remarks/>
        public Channel EndrefreshChannelProcedure(System.IAsyncResult asyncResult) {
            // Faults from the request are rethrown here before the cast.
            object[] results = this.EndInvoke(asyncResult);
            return ((Channel)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/parseItemHTML", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] parseItemHTML(string html) {
            // The HTML goes out as one string element. XmlSerializer escapes markup characters, so
            // the caller passes the HTML unencoded.
            object[] results = this.Invoke("parseItemHTML", new object[] {
                        html});
            // The reply is read as a string array. How many entries it has, and what they mean, is
            // set by the server.
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginparseItemHTML(string html, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("parseItemHTML", new object[] {
                        html}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndparseItemHTML(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getAnonymousChannelID", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int getAnonymousChannelID(string url) {
            // The url argument is only forwarded as text; the client neither checks nor normalizes
            // it.
            object[] results = this.Invoke("getAnonymousChannelID", new object[] {
                        url});
            // The int comes back boxed in slot 0 and is unboxed by this cast.
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetAnonymousChannelID(string url, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAnonymousChannelID", new object[] {
                        url}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndgetAnonymousChannelID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/searchChannels", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChannelSearchResult[] searchChannels(string keyword, int nbResult, bool AdultFilterOn) {
            // nbResult and AdultFilterOn are only forwarded. Any limiting of the count or
            // filtering is done on the server, so the returned array's length is not checked
            // against nbResult here.
            object[] results = this.Invoke("searchChannels", new object[] {
                        keyword,
                        nbResult,
                        AdultFilterOn});
            // Each ChannelSearchResult carries only a channel ID and a subscriber count. Its
            // channelID is an int of the kind refreshChannel takes as channelID.
            return ((ChannelSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchChannels(string keyword, int nbResult, bool AdultFilterOn, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("searchChannels", new object[] {
                        keyword,
                        nbResult,
                        AdultFilterOn}, callback, asyncState);
        }
        
        /// <remarks/>
        public ChannelSearchResult[] EndsearchChannels(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ChannelSearchResult[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNbOfSubscriber", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetNbOfSubscriber(int iChannelId) {
            // In wrapped style the parameter names become the request's child element names.
            // Renaming iChannelId here would change the element the server reads.
            object[] results = this.Invoke("GetNbOfSubscriber", new object[] {
                        iChannelId});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetNbOfSubscriber(int iChannelId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNbOfSubscriber", new object[] {
                        iChannelId}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetNbOfSubscriber(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Same unboxing of slot 0 as the blocking call.
            return ((int)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Channel {
        
        /// <summary>
        /// XmlSerializer fills these backing fields from the public properties. Renaming a property
        /// changes the element name it is read from, and a renamed one is no longer filled.
        /// </summary>
        private string titleField;
        
        private string descriptionField;
        
        /// <summary>
        /// imageUrl is kept as text; nothing here fetches or validates it.
        /// </summary>
        private string imageUrlField;
        
        /// <summary>
        /// items is read from a wrapper element with one child per Item. It stays null if the
        /// wrapper is missing, so callers must check for null before iterating.
        /// </summary>
        private Item[] itemsField;
        
        /// <remarks/>
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string imageUrl {
            get {
                return this.imageUrlField;
            }
            set {
                this.imageUrlField = value;
            }
        }
        
        /// <remarks/>
        public Item[] items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Item {
        
        /// <summary>
        /// Every text field of Item holds the string as received. No parsing or validation happens
        /// on assignment.
        /// </summary>
        private string titleField;
        
        /// <summary>
        /// pubDate is a string, so no date format is enforced. Callers that need a DateTime must
        /// parse it themselves and handle values that fail to parse.
        /// </summary>
        private string pubDateField;
        
        private string descriptionField;
        
        private string mediaLinkField;
        
        private string webLinkField;
        
        /// <summary>
        /// md5 is carried as the text the server sent; nothing here computes or checks it.
        /// </summary>
        private string md5Field;
        
        /// <summary>
        /// images follows the same rule as Channel.items: it is null when the wrapper element is
        /// absent.
        /// </summary>
        private Image[] imagesField;
        
        /// <remarks/>
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public string pubDate {
            get {
                return this.pubDateField;
            }
            set {
                this.pubDateField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string mediaLink {
            get {
                return this.mediaLinkField;
            }
            set {
                this.mediaLinkField = value;
            }
        }
        
        /// <remarks/>
        public string webLink {
            get {
                return this.webLinkField;
            }
            set {
                this.webLinkField = value;
            }
        }
        
        /// <remarks/>
        public string md5 {
            get {
                return this.md5Field;
            }
            set {
                this.md5Field = value;
            }
        }
        
        /// <remarks/>
        public Image[] images {
            get {
                return this.imagesField;
            }
            set {
                this.imagesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Image {
        
        /// <summary>
        /// Both Image fields are plain strings filled from the response; key has no meaning inside
        /// this client.
        /// </summary>
        private string webUrlField;
        
        private string keyField;
        
        /// <remarks/>
        public string webUrl {
            get {
                return this.webUrlField;
            }
            set {
                this.webUrlField = value;
            }
        }
        
        /// <remarks/>
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ChannelSearchResult {
        
        /// <summary>
        /// Both fields are ints, so a missing element leaves 0 rather than null. That cannot be
        /// told apart from a real zero.
        /// </summary>
        private int channelIDField;
        
        private int nbSubscriberField;
        
        /// <remarks/>
        public int channelID {
            get {
                return this.channelIDField;
            }
            set {
                this.channelIDField = value;
            }
        }
        
        /// <remarks/>
        public int nbSubscriber {
            get {
                return this.nbSubscriberField;
            }
            set {
                this.nbSubscriberField = value;
            }
        }
    }
}
