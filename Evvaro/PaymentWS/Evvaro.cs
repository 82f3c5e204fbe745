/*
 * Declares the data classes that carry payment, subscription and update records as XML, two SOAP
 * client proxies for a subscription service and an update service, and WebServiceManager, one
 * shared object that fronts these and other service proxies for the rest of the program.
 * WebServiceManager's private constructor builds every proxy once and passes each one's Url
 * through getServerUrl, so the "EvvaroServer" setting moves all traffic to one host. Its static
 * helpers skip the proxies and send HTTP GET requests through Utils.HTTPReader, routed through the
 * same getServerUrl. Most instance methods forward to one proxy call, often reordering arguments.
 * Subscription and trial methods first look up the user's super channel or subscription state. The
 * static server setting is read before the first instance, and therefore before any proxy, is
 * created.
 */
namespace Evvaro.PaymentWS {
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer maps each public read/write property to an element with exactly the property's
    /// name, in the namespace given by XmlType, so renaming a property or changing its type changes
    /// what is read from and written to the wire. DebuggerStepThrough makes the debugger step over
    /// these trivial accessors. type and status hold whole OfferType and SellingStatus objects
    /// rather than ids. In a new Offer they are null, while the numbers start at 0 and creationDate
    /// at DateTime.MinValue.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.evvaro.example/")]
    public class Offer {
        
        private int offerIdField;
        
        private int userIdField;
        
        private int channelIdField;
        
        private OfferType typeField;
        
        private System.DateTime creationDateField;
        
        private double priceField;
        
        private SellingStatus statusField;
        
        private string descriptionField;
        
        public int offerId {
            get {
                return this.offerIdField;
            }
            set {
                this.offerIdField = value;
            }
        }
        
        public int userId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public int channelId {
            get {
                return this.channelIdField;
            }
            set {
                this.channelIdField = value;
            }
        }
        
        public OfferType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public System.DateTime creationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        public double price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        public SellingStatus status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <summary>
    /// Shared by Offer.type and Subscription.type. WebServiceManager.getUserPaidSubscrition shows
    /// its description text. percentToMerchant is carried as a double and is not range-checked
    /// here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.evvaro.example/")]
    public class OfferType {
        
        private int typeField;
        
        private string descriptionField;
        
        private double percentToMerchantField;
        
        public int type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public double percentToMerchant {
            get {
                return this.percentToMerchantField;
            }
            set {
                this.percentToMerchantField = value;
            }
        }
    }
    
    /// <summary>
    /// Nested inside Transaction.transactionType. typeBehavior is a plain bool passed through as
    /// received, and nothing in this code reads it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.evvaro.example/")]
    public class TransactionType {
        
        private int typeField;
        
        private string descriptionField;
        
        private bool typeBehaviorField;
        
        public int type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public bool typeBehavior {
            get {
                return this.typeBehaviorField;
            }
            set {
                this.typeBehaviorField = value;
            }
        }
    }
    
    /// <summary>
    /// One transaction record with its type as a nested object rather than an id. transactionPrice
    /// is a double, so amounts keep binary floating-point rounding when summed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.evvaro.example/")]
    public class Transaction {
        
        private int transactionIdField;
        
        private System.DateTime transactionDateField;
        
        private string transactionDescriptionField;
        
        private double transactionPriceField;
        
        private int userIdField;
        
        private TransactionType transactionTypeField;
        
        public int transactionId {
            get {
                return this.transactionIdField;
            }
            set {
                this.transactionIdField = value;
            }
        }
        
        public System.DateTime transactionDate {
            get {
                return this.transactionDateField;
            }
            set {
                this.transactionDateField = value;
            }
        }
        
        public string transactionDescription {
            get {
                return this.transactionDescriptionField;
            }
            set {
                this.transactionDescriptionField = value;
            }
        }
        
        public double transactionPrice {
            get {
                return this.transactionPriceField;
            }
            set {
                this.transactionPriceField = value;
            }
        }
        
        public int userId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public TransactionType transactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }
    }
    
    /// <summary>
    /// WebServiceManager.getUserPaidSubscrition reads subscriptionDesc, type.description and
    /// paidUntil from each element returned by the payment service. For that reason type must be
    /// non-null there, or the access throws NullReferenceException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.evvaro.example/")]
    public class Subscription {
        
        private int subscriptionIdField;
        
        private System.DateTime paidUntilField;
        
        private int userIdField;
        
        private OfferType typeField;
        
        private string subscriptionDescField;
        
        private double subscriptionPriceField;
        
        private System.DateTime subscriptionDateField;
        
        public int subscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        public System.DateTime paidUntil {
            get {
                return this.paidUntilField;
            }
            set {
                this.paidUntilField = value;
            }
        }
        
        public int userId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public OfferType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string subscriptionDesc {
            get {
                return this.subscriptionDescField;
            }
            set {
                this.subscriptionDescField = value;
            }
        }
        
        public double subscriptionPrice {
            get {
                return this.subscriptionPriceField;
            }
            set {
                this.subscriptionPriceField = value;
            }
        }
        
        public System.DateTime subscriptionDate {
            get {
                return this.subscriptionDateField;
            }
            set {
                this.subscriptionDateField = value;
            }
        }
    }
    
    /// <summary>
    /// An id paired with its text, held by Offer.status. Like the other classes here, it has no
    /// behaviour beyond storage.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.evvaro.example/")]
    public class SellingStatus {
        
        private int statusIdField;
        
        private string statusDescField;
        
        public int statusId {
            get {
                return this.statusIdField;
            }
            set {
                this.statusIdField = value;
            }
        }
        
        public string statusDesc {
            get {
                return this.statusDescField;
            }
            set {
                this.statusDescField = value;
            }
        }
    }
}
namespace Evvaro.SubscriptionService {
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Each remote operation appears three times: a blocking method, and a Begin/End pair for the
    /// asynchronous pattern. The SoapHttpClientProtocol base class builds the SOAP envelope, posts
    /// it to Url and decodes the reply. The binding namespace must match the one the server
    /// publishes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sets the default endpoint. WebServiceManager's constructor later replaces its scheme and
        /// host through getServerUrl and keeps the path.
        /// </summary>
        public Service() {
            this.Url = "http://www.evvaro.example/subscriptionservice/service.asmx";
        }
        
        /// <summary>
        /// The SOAP action and the operation name passed to Invoke must match the server exactly,
        /// spelling included. With Literal use and Wrapped style, the arguments travel inside an
        /// element named after the operation, each as a child named after its parameter, so
        /// renaming channelID changes the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetChannelSubscritionCount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetChannelSubscritionCount(int channelID) {
            // Invoke blocks until the reply arrives and returns the decoded out values with the
            // return value at index 0. The cast then unboxes it to int and throws
            // InvalidCastException if it holds anything else.
            object[] results = this.Invoke("GetChannelSubscritionCount", new object[] {
                        channelID});
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. callback runs when it completes, and
        /// asyncState comes back through IAsyncResult.AsyncState.
        /// </summary>
        public System.IAsyncResult BeginGetChannelSubscritionCount(int channelID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetChannelSubscritionCount", new object[] {
                        channelID}, callback, asyncState);
        }
        
        /// <summary>
        /// Must be given the IAsyncResult from BeginGetChannelSubscritionCount. EndInvoke waits if
        /// the call is still running and rethrows any exception the call raised.
        /// </summary>
        public int EndGetChannelSubscritionCount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getSubscription", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SubscribedChannel[] getSubscription(int userID) {
            object[] results = this.Invoke("getSubscription", new object[] {
                        userID});
            return ((SubscribedChannel[])(results[0]));
        }
        
        public System.IAsyncResult BegingetSubscription(int userID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getSubscription", new object[] {
                        userID}, callback, asyncState);
        }
        
        /// <summary>
        /// Same cast as getSubscription, applied to the reply of a call started with
        /// BegingetSubscription.
        /// </summary>
        public SubscribedChannel[] EndgetSubscription(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SubscribedChannel[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getChannelWithOffer", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SubscribedChannelWithOffers getChannelWithOffer(int channelID) {
            object[] results = this.Invoke("getChannelWithOffer", new object[] {
                        channelID});
            return ((SubscribedChannelWithOffers)(results[0]));
        }
        
        public System.IAsyncResult BegingetChannelWithOffer(int channelID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getChannelWithOffer", new object[] {
                        channelID}, callback, asyncState);
        }
        
        public SubscribedChannelWithOffers EndgetChannelWithOffer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SubscribedChannelWithOffers)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getSubscriptionWithOffers", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SubscribedChannelWithOffers[] getSubscriptionWithOffers(int userID) {
            object[] results = this.Invoke("getSubscriptionWithOffers", new object[] {
                        userID});
            return ((SubscribedChannelWithOffers[])(results[0]));
        }
        
        public System.IAsyncResult BegingetSubscriptionWithOffers(int userID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getSubscriptionWithOffers", new object[] {
                        userID}, callback, asyncState);
        }
        
        public SubscribedChannelWithOffers[] EndgetSubscriptionWithOffers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SubscribedChannelWithOffers[])(results[0]));
        }
    }
    
    /// <summary>
    /// Holds the same seven channel properties as SubscribedChannelWithOffers, but the two share no
    /// base class, so a change to one has to be copied to the other by hand. expirationDate
    /// defaults to DateTime.MinValue when absent.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SubscribedChannel {
        
        private int refreshIntervalInMinutesField;
        
        private bool isAdultField;
        
        private int idField;
        
        private string nameField;
        
        private int nbItemsField;
        
        private bool isFreeField;
        
        private System.DateTime expirationDateField;
        
        public int refreshIntervalInMinutes {
            get {
                return this.refreshIntervalInMinutesField;
            }
            set {
                this.refreshIntervalInMinutesField = value;
            }
        }
        
        public bool isAdult {
            get {
                return this.isAdultField;
            }
            set {
                this.isAdultField = value;
            }
        }
        
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public int nbItems {
            get {
                return this.nbItemsField;
            }
            set {
                this.nbItemsField = value;
            }
        }
        
        public bool isFree {
            get {
                return this.isFreeField;
            }
            set {
                this.isFreeField = value;
            }
        }
        
        public System.DateTime expirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
    }
    
    /// <summary>
    /// A single priced entry in SubscribedChannelWithOffers.offers. The element name is offerID
    /// with this exact casing, which differs from Offer.offerId in the payment classes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelOffer {
        
        private string nameField;
        
        private double priceField;
        
        private int offerIDField;
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public double price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        public int offerID {
            get {
                return this.offerIDField;
            }
            set {
                this.offerIDField = value;
            }
        }
    }
    
    /// <summary>
    /// A channel record together with its list of offers, returned by getChannelWithOffer and
    /// getSubscriptionWithOffers.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SubscribedChannelWithOffers {
        
        /// <summary>
        /// XmlSerializer writes an array as a wrapper element with one ChannelOffer child per
        /// entry. The field is null until set, so readers must allow for both null and an empty
        /// array.
        /// </summary>
        private ChannelOffer[] offersField;
        
        private int refreshIntervalInMinutesField;
        
        private bool isAdultField;
        
        private int idField;
        
        private string nameField;
        
        private int nbItemsField;
        
        private bool isFreeField;
        
        private System.DateTime expirationDateField;
        
        public ChannelOffer[] offers {
            get {
                return this.offersField;
            }
            set {
                this.offersField = value;
            }
        }
        
        public int refreshIntervalInMinutes {
            get {
                return this.refreshIntervalInMinutesField;
            }
            set {
                this.refreshIntervalInMinutesField = value;
            }
        }
        
        public bool isAdult {
            get {
                return this.isAdultField;
            }
            set {
                this.isAdultField = value;
            }
        }
        
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public int nbItems {
            get {
                return this.nbItemsField;
            }
            set {
                this.nbItemsField = value;
            }
        }
        
        public bool isFree {
            get {
                return this.isFreeField;
            }
            set {
                this.isFreeField = value;
            }
        }
        
        public System.DateTime expirationDate {
            get {
                return this.expirationDateField;
            }
            set {
                this.expirationDateField = value;
            }
        }
    }
}
namespace Evvaro.UpdateService {
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlInclude registers object[] as a known type for the serializer. This is what lets
    /// getFilesToDownload return an untyped array whose elements are decoded from their xsi:type
    /// attributes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    [System.Web.Services.WebServiceBindingAttribute(Name="TorteToServiceSoap", Namespace="http://www.evvaro.example/TorteToService")]
    public class TorteToService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Default endpoint. WebServiceManager rewrites its scheme and host through getServerUrl.
        /// </summary>
        public TorteToService() {
            this.Url = "http://www.evvaro.example/TorteToService/Service.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/TorteToService/getLatestVersionName", RequestNamespace="http://www.evvaro.example/TorteToService", ResponseNamespace="http://www.evvaro.example/TorteToService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getLatestVersionName(string type, string platform) {
            object[] results = this.Invoke("getLatestVersionName", new object[] {
                        type,
                        platform});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetLatestVersionName(string type, string platform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getLatestVersionName", new object[] {
                        type,
                        platform}, callback, asyncState);
        }
        
        public string EndgetLatestVersionName(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/TorteToService/setLatestVersionName", RequestNamespace="http://www.evvaro.example/TorteToService", ResponseNamespace="http://www.evvaro.example/TorteToService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void setLatestVersionName(string type, string platform, string newVersion, string privateKey) {
            this.Invoke("setLatestVersionName", new object[] {
                        type,
                        platform,
                        newVersion,
                        privateKey});
        }
        
        public System.IAsyncResult BeginsetLatestVersionName(string type, string platform, string newVersion, string privateKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("setLatestVersionName", new object[] {
                        type,
                        platform,
                        newVersion,
                        privateKey}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke is still needed even though there is no result, so that a failure of the call
        /// is rethrown to the caller.
        /// </summary>
        public void EndsetLatestVersionName(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/TorteToService/getFilesToDownload", RequestNamespace="http://www.evvaro.example/TorteToService", ResponseNamespace="http://www.evvaro.example/TorteToService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public object[] getFilesToDownload(string type, string platform) {
            object[] results = this.Invoke("getFilesToDownload", new object[] {
                        type,
                        platform});
            return ((object[])(results[0]));
        }
        
        public System.IAsyncResult BegingetFilesToDownload(string type, string platform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getFilesToDownload", new object[] {
                        type,
                        platform}, callback, asyncState);
        }
        
        public object[] EndgetFilesToDownload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((object[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/TorteToService/getUrl", RequestNamespace="http://www.evvaro.example/TorteToService", ResponseNamespace="http://www.evvaro.example/TorteToService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getUrl(string type, string platform) {
            object[] results = this.Invoke("getUrl", new object[] {
                        type,
                        platform});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetUrl(string type, string platform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getUrl", new object[] {
                        type,
                        platform}, callback, asyncState);
        }
        
        public string EndgetUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
namespace Evvaro {
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Fronts every service used by the program behind one shared instance. Each proxy field is
    /// assigned once in the private constructor and never reassigned, so all callers share the same
    /// proxy objects and their Url settings. Static members need no instance: they read pages over
    /// HTTP and rewrite addresses.
    /// </summary>
    public class WebServiceManager {
        // Web service
        private Evvaro.EvvaroWS.Service2 ws2;
        private Evvaro.UpdateService.TorteToService updateWS;
        private Evvaro.EmailWS.Service emailWS;
        /// <summary>
        /// Null until the first getInstance call, then holds the single object that call created.
        /// </summary>
        private static WebServiceManager instance;
        private Evvaro.FolderService.Service folderWS;
        private Evvaro.PaymentWS.PaymentWS paymentWS;
        private Evvaro.SubscriptionService.Service subService;
        private Evvaro.ChannelService.Service channelWS;

        /**
        Retrieve a singleton instance of the class
         * */
        static public WebServiceManager getInstance() {
            // The first call runs the private constructor, which creates and configures all seven
            // proxies. Every later call returns that same object. Nothing here locks, so two
            // threads making the first call together can each construct one.
            if(instance == null)
                instance = new WebServiceManager();
            return instance;
        }

        /**
        The "EvvaroServer" setting, read once before any proxy exists: under Mono, creating a
        proxy hides the program's settings from later reads.
         * */
        private static string server = System.Configuration.ConfigurationManager.AppSettings["EvvaroServer"];

        /**
        Give the address with the scheme and host of the server named by the "EvvaroServer"
        setting, keeping its path and query; without the setting the address stays as it is.
         * */
        public static string getServerUrl(string url) {
            // With no setting, or an empty one, every address is kept exactly as written, so the
            // proxies' own default hosts are used.
            if (server == null || server.Length == 0)
                return url;
            return server.TrimEnd('/') + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));
        }

        public void deleteChannelFromFolder(int channelID, int FolderID) {
            // Both ids go to the folder service in the same order they were received.
            folderWS.RemoveChannelFromFolder(channelID, FolderID);
        }

        /// <summary>
        /// Static, so it works without getInstance. It sends a plain HTTP GET instead of a SOAP
        /// call, and whatever the page returns is discarded. The ids are ints, so concatenating
        /// them into the query string needs no encoding.
        /// </summary>
        public static void addChannelToFolder(int channelID, int folderID)
        {
            Utils.HTTPReader.read(new System.Uri(getServerUrl("http://www.evvaro.example/folderservice/addchanneltofolder.aspx?channelid=" + channelID + "&folderid=" + folderID)));
        }
        public void createFolder(int userID, int parentFolderID, string folderName) {
            // parentFolderID is passed through as is, and this code does not check that the folder
            // exists.
            folderWS.AddFolderToUser(userID, parentFolderID, folderName);
        }

        public void modifyChannelItems(int channelID, int userID, int nbItems) {
            // Passes the per-user item count for a channel through to the service unchanged.
            ws2.setNbOfItemsPerChanne(channelID, userID, nbItems);
        }

        public void DeleteFolder(int folderID) {
            folderWS.DeleteFolder(folderID);
        }

        public Evvaro.FolderService.EvvaroFolder getFolders(int userID) {
            // Returns the single EvvaroFolder object the folder service builds for userID.
            return folderWS.getUserFolders(userID);
        }

        public Evvaro.EvvaroWS.Channel getChannel(int channelID) {
            return ws2.GetChannel(channelID);
        }

        /// <summary>
        /// ModifyChannel takes the full set of channel fields, so the channel is read first and
        /// every field is written back unchanged except the refresh interval. That costs two round
        /// trips per change.
        /// </summary>
        public void modifyChannelRefreshInterval(int channelID, int refreshInterval) {
            // get the channel
            Evvaro.EvvaroWS.Channel channel = ws2.GetChannel(channelID);
            ws2.ModifyChannel(channelID, channel.Name,
                                        channel.Type, channel.Metadata,
                                        channel.IsPublished, channel.IsPrivate,
                                        refreshInterval);
        }

        public int ImportOpmlFromFile(string opmlContent, int userID)
        {
            // The OPML text travels inside the SOAP request, and the int the server returns is
            // passed back unchanged.
            return  ws2.ImportOPML(opmlContent, userID);
        }

        public int ImportOPMLFromURL(string url, int userID) {
            // Unlike ImportOpmlFromFile, only the url is sent, and the server fetches the content
            // itself.
            return ws2.ImportOPMLFromURL(url, userID);
        }

        public void postHotItem(int userID, string username, string password, int channelID,
                            string itemHtml, string podcastLink, string itemLink, string itemMD5, string itemTitle)
        {
            

            // Note: blogger manage to crash theses variable....so make sure they are not too long
            if (itemLink.Length > 200)
                itemLink = itemLink.Substring(0, 200);
            // Cut to 50 characters, so a 64-character digest keeps its first 50. Both itemLink and
            // itemMD5 must be non-null, because their Length is read before any call is made.
            if (itemMD5.Length > 50)
                itemMD5 = itemMD5.Substring(0, 50);
            // The arguments are reordered for the service: itemHtml comes before channelID, and
            // itemLink before podcastLink.
            channelWS.PostHotItem( userID, username, password, itemHtml,
                                    channelID, itemLink, podcastLink,
                                    itemMD5, itemTitle);
        }

        /// <summary>
        /// The order of calls matters: the user must exist before GetUserID can find its id, and
        /// AddSuperChannel needs that id. The super channel created here is the one
        /// getSuperChannelId later returns when subscribing. The parameters arrive as city,
        /// country, zip, state but are sent as city, state, country, zip.
        /// </summary>
        public int registerUser(string username, string password, string firstname, string lastname, string email,DateTime birthDate,
                                 bool isMale, string phoneNumber, string deviceName, string street, string city, string country,
                                 string zip, string state)
        {
            // register user
            
            this.ws2.AddUser(username, password, firstname, lastname, email, birthDate,
                                isMale, phoneNumber, deviceName, street, city, state,
                                country, zip); 

            // Retrieve the userID
            int userID = ws2.GetUserID(username, password);

            // Create a super channel
            ws2.AddSuperChannel(userID, "My hub",
                                true, false, "Personnal Channel");

            // This is the id looked up by username and password, not a value returned by AddUser.
            return userID;
        }

        public string[] extractImageFromHtml(string html)
        {
            return channelWS.parseItemHTML(html);
        }

        public Evvaro.ChannelService.Channel refreshChannel(int channelID, int userID, string username, string password, bool keepOnlineLinks)
        {
            try {
                // Any exception from the refresh is printed in full to the console and turned into
                // a null result, so callers must check for null instead of catching.
                return channelWS.refreshChannelProcedure(channelID, userID, username, password, keepOnlineLinks);
            } catch (Exception e) {
                Console.Write(e.ToString());
                return null;

            }
        }

        public int createAnonymousChannel(string url, int UserID, int nbItems)
        {
            // The server maps the feed url to a channel id. The channel is then subscribed under
            // the user's super channel with nbItems items, and its id is returned.
            int channelID = ws2.getChannelID(url);
            int superChannelID = ws2.getSuperChannelId(UserID);
            ws2.SubscribeToChannel(channelID, superChannelID, nbItems);
            return channelID;
        }

        public static int createChannel(int userID, string url, string channelName, int nbItems, bool isPublic, bool isAdult)
        {
            // channelName and url are UrlEncoded, while the ints go in as decimal text and the
            // bools as "True" or "False" through String.Format. The page's reply is fetched
            // through getServerUrl like the other static helpers.
            string[] ret = Utils.HTTPReader.read(new System.Uri(getServerUrl(String.Format("http://www.evvaro.example/channelservice/CreateChannel.aspx?userid={0}&channelname={1}&url={2}&nbitems={3}&ispublic={4}&isadult={5}", userID, Utils.HttpUtility.UrlEncode(channelName), Utils.HttpUtility.UrlEncode(url), nbItems, isPublic, isAdult))));
            // The first element of the reply must be the new channel id. int.Parse throws
            // FormatException if it is not a number.
            return  int.Parse(ret[0]);
        }

        public static FeedInfo getFeedInfo(string url) {
            FeedInfo result = new FeedInfo();
            // The feed url is UrlEncoded so that its own '?' and '&' stay inside the url
            // parameter.
            string[] text = Utils.HTTPReader.read(new System.Uri(getServerUrl("http://www.evvaro.example/channelservice/feedinfo.aspx?url="+ Utils.HttpUtility.UrlEncode(url))));
            // The reply must have at least two elements: element 1 is the item count and element 0
            // the name. Fewer elements throw IndexOutOfRangeException, and a non-numeric count
            // throws FormatException.
            result.nbOfItem = int.Parse(text[1]);
            result.name = text[0];
            return result;
        }

        public void RenameFolder(int folderID, string newName) {
            // Passes the id and new name straight to the folder service.
            folderWS.renameFolder(folderID, newName);
        }
        public void deleteChannel(int channelID, int userID)
        {
            // The service takes the user id first, so the two arguments are swapped here.
            ws2.unbindChannelFromUserID(userID, channelID);
        }

        public string[] getUserBlog(string blogUsername, string blogPassword)
        {
            // Returns the blog list array from the service unchanged.
            return ws2.getBloggerBlogV2(blogUsername, blogPassword);
        }
        public void blog(string blogtitle, string username, string password, string content, string title, string authorEmail)
        {
            // Reordered for the service: username, password, blogtitle, authorEmail, title,
            // content.
            ws2.postToBloggerV2(username, password, blogtitle, authorEmail, title, content);
        }

        public string getCurrentOnlineVersion(string type, string platform)
        {
            // Passes straight to the update service.
            return updateWS.getLatestVersionName(type, platform);
        }

        public void SubscribeUserToChannel(int userID, int channelID)
        {
            // The super channel is the one registerUser creates. Every subscription made this way
            // gets a fixed 5 items.
            int superChannelID = ws2.getSuperChannelId(userID);
            ws2.SubscribeToChannel(channelID, superChannelID, 5);
        }

        public void SubscribeUserToChannels(int userID, int[] channelIDs) {
            // The super channel is looked up once for the whole batch. An empty array makes only
            // that lookup, while a null array throws at Length. If a call fails partway, the
            // channels before it stay subscribed.
            int superChannelID = ws2.getSuperChannelId(userID);
            for (int i = 0; i < channelIDs.Length; i++)
                ws2.SubscribeToChannel(channelIDs[i], superChannelID, 5);
        }

        public System.Collections.ArrayList getFileUrlsToDownload(string type, string platform)
        {
            // Copies the array into a new ArrayList. A null reply makes the ArrayList constructor
            // throw ArgumentNullException.
            return new System.Collections.ArrayList(updateWS.getFilesToDownload(type, platform));
        }

        public string[] getUserPaidSubscrition(int userID)
        {
            // Builds an array with two entries per subscription, so 3 subscriptions give 6
            // entries, and an empty reply gives an empty array.
            Evvaro.PaymentWS.Subscription[] subscriptions = paymentWS.getUserNonExpiredSubscriptions(userID);
            string[] toReturn = new string[subscriptions.Length * 2];
            int pos = 0;

            for (int i = 0; i < subscriptions.Length; i++) {
                toReturn[pos] = subscriptions[i].subscriptionDesc;
                // Example: desc "A", type description "M" and a paidUntil date give "A" at pos and
                // " M " followed by the date at pos + 1. The date is formatted by
                // DateTime.ToString in the current culture.
                toReturn[pos + 1] = " " + subscriptions[i].type.description + " " + subscriptions[i].paidUntil;
                pos += 2;
            }

            return toReturn;
        }

        public string getFileLocationUrl(string type, string platform)
        {
            // Returns the address string from the update service unchanged.
            return updateWS.getUrl(type, platform);
        }

        public double getCurrentBalance(int userID)
        {
            // Returns the balance as the double the payment service reports.
            return paymentWS.getUserAccountUsableBalance(userID);
        }

        public void subscribeToOffer(int userID, int offerID, int channelID) {
            // Makes sure the user follows the channel before buying its offer, so the paid offer
            // always has a subscribed channel behind it. The check and the subscribe are separate
            // calls.
            if(!ws2.isUserSubscribedToChannel(channelID, userID))
                SubscribeUserToChannel(userID, channelID);
            paymentWS.suscribeUserToOffer(userID, offerID);
        }

        public Evvaro.SubscriptionService.SubscribedChannelWithOffers getOnlineChannel(int channelID)
        {
            // Returns the one channel, with its offers, from the subscription service.
            return subService.getChannelWithOffer(channelID);
        }

        public bool isChannelTrialAvailable(int channelID, int userID) {
            // The payment service takes the user id first, so the two arguments are swapped. The
            // same swap happens in isCurrentlyInTrialMode and beginChannelTrial.
            return paymentWS.isChannelTrialAvailable(userID, channelID);
        }

        public bool isCurrentlyInTrialMode(int channelID, int userID) {
            return paymentWS.isCurrentlyInTrialMode(userID, channelID);
        }
        public void beginChannelTrial(int channelID, int userID) {
            // Same pattern as subscribeToOffer: the channel subscription is created first if it is
            // missing, and then the trial start is recorded.
            if (!ws2.isUserSubscribedToChannel(channelID, userID))
                SubscribeUserToChannel(userID, channelID);
            paymentWS.SetTrialBegin(userID, channelID);
        }

        public int getChannelTrialsDays(int channelID) {
            // Returns the int from GetChannelTrialOffers unchanged.
            return paymentWS.GetChannelTrialOffers(channelID);
        }

        public bool isUsernameTaken(string username)
        {
            // The service returns -1 for an unknown username, and any other value counts as taken.
            if (ws2.GetUserIDByUsername(username) != -1)
                return true;
            return false;
        }

        public static System.Collections.ArrayList getSubscribedIDS(int userID) {
            // Static: reads the page over plain HTTP rather than through subService.
            string[] subIDs = Utils.HTTPReader.read(new System.Uri(getServerUrl("http://www.evvaro.example/SubscriptionService/ChannelList.aspx?userid=" + userID.ToString())));
            System.Collections.ArrayList results = new System.Collections.ArrayList();
            for (int i = 0; i < subIDs.Length; i++) {
                // Elements that do not parse as ints, such as blank entries, are skipped without
                // error. Example: ["12", "", "7"] gives an ArrayList of the boxed ints 12 and 7.
                try {
                    results.Add(int.Parse(subIDs[i]));
                }
                catch {
                }
            }
            return results;
        }

        public Evvaro.SubscriptionService.SubscribedChannelWithOffers[] getSubscribedChannels(int userID)
        {
            // Returns the array from the subscription service unchanged.
            return subService.getSubscriptionWithOffers(userID);
        }
        /// <summary>
        /// Reached only through getInstance. Accessing that static method first runs the static
        /// initializers, so server has already been read when these proxies are created.
        /// </summary>
        private WebServiceManager() {
            
            // Each proxy's own constructor sets its default Url. The rewrites below depend on that
            // value being present.
            paymentWS = new Evvaro.PaymentWS.PaymentWS();

            subService = new Evvaro.SubscriptionService.Service();
            emailWS = new Evvaro.EmailWS.Service();
            ws2 = new Evvaro.EvvaroWS.Service2();
            updateWS = new Evvaro.UpdateService.TorteToService();
            folderWS = new Evvaro.FolderService.Service();
            channelWS = new Evvaro.ChannelService.Service();
            // Replaces only the scheme and host of each default address, keeping each service's
            // path.
            paymentWS.Url = getServerUrl(paymentWS.Url);
            subService.Url = getServerUrl(subService.Url);
            emailWS.Url = getServerUrl(emailWS.Url);
            ws2.Url = getServerUrl(ws2.Url);
            updateWS.Url = getServerUrl(updateWS.Url);
            folderWS.Url = getServerUrl(folderWS.Url);
            channelWS.Url = getServerUrl(channelWS.Url);
        }

        public void sendEmail(string subject, string userName, int userID,
                                string fromEmail, int channelID, string link,
                                string stream, string comment, string email,
                                string TextWithHTML)
        {
            // All ten values go to the email service in the same order they were received.
            emailWS.sendItemEmail(subject, userName, userID, fromEmail,
                            channelID, link, stream, comment, email, TextWithHTML);
        }

        
        public string getUserEmail(int userid) {
            // Fetches the whole user record with a fixed key string and returns only the e-mail
            // address from PersonalInfos.
            return this.ws2.GetUserInfos("ADMIN_KEY_PLACEHOLDER", userid).PersonalInfos.Email;
        }

        public int getUserID(string username, string password) {
            // Returns the id the service reports for the credentials, unchanged. isUsernameTaken
            // treats -1 from the username lookup as "no such user".
            return this.ws2.GetUserID(username, password);
        }

        public Evvaro.EvvaroWS.User getUser(int userId) {
            // Uses the same fixed key string as getUserEmail.
            return this.ws2.GetUserInfos("ADMIN_KEY_PLACEHOLDER", userId);
        }

        public void setUser(Evvaro.EvvaroWS.User user) {
            // Only the id, password, names, city, country, email and birth date are sent. The
            // remaining PersonalInfos fields are not written by this call. Sex becomes a bool:
            // Male gives true, while Female and NotAvailable both give false.
            this.ws2.ModifyUserElieStyle("ADMIN_KEY_PLACEHOLDER", user.UserID, 
                                    user.PersonalInfos.Password, 
                                    user.PersonalInfos.FirstName,
                                    user.PersonalInfos.LastName,
                                    user.PersonalInfos.City,
                                    user.PersonalInfos.Country,
                                    user.PersonalInfos.Email,
                                    user.PersonalInfos.BirthDate,
                                    user.PersonalInfos.Sex==Evvaro.EvvaroWS.UserSex.Male);

        }
    }

    /// <summary>
    /// Plain holder filled by getFeedInfo. Its fields start as "" and 0 until the reply is parsed.
    /// </summary>
    public class FeedInfo {
        public string name = "";
        public int nbOfItem = 0;
    }
}
namespace Evvaro.EvvaroWS {
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer writes enum values by member name, so renaming a member changes the XML text
    /// exchanged with the service.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum ChannelType {
        
        Journal,
        
        Images,
    }

    /// <summary>
    /// Like ChannelType, the member names here are the values sent and accepted on the wire.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum TopicType {
        
        News,
        
        Blog,
        
        CustomRSS,
        
        Image,
        
        Video,
    }

    /// <summary>
    /// NotAvailable is the first member, value 0, so an unset UserSex is NotAvailable. setUser
    /// sends true only for Male.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum UserSex
    {
        NotAvailable,

        Male,

        Female,
    }
}
