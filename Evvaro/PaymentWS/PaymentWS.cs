/*
 * Client proxy for the payment service: subscriptions, account balance, offers and channel trials.
 * As in the other proxies, each method sends its arguments through the inherited Invoke as a
 * blocking document-literal SOAP call to Url. Methods with a result cast index 0 of the reply. The
 * binding, request and response namespaces here differ from those of the other two proxies, so the
 * SOAP actions and namespaces must stay as written to match this endpoint.
 */
namespace Evvaro.PaymentWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PaymentWSSoap", Namespace="http://www.evvaro.example/")]
    public class PaymentWS : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public PaymentWS() {
            // The constructor is the only place that assigns Url; WebServiceManager sets it again
            // after construction when a server address is configured.
            this.Url = "http://www.evvaro.example/PaymentWS/PaymentWS.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/getUserNonExpiredSubscriptions", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Subscription[] getUserNonExpiredSubscriptions(int userID) {
            // Returns the Subscription array deserialized from the reply. Which entries count as
            // non-expired is decided by the server; nothing is filtered here.
            object[] results = this.Invoke("getUserNonExpiredSubscriptions", new object[] {
                        userID});
            return ((Subscription[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/getUserAccountUsableBalance", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public double getUserAccountUsableBalance(int userID) {
            // The balance arrives as a double, so sums of it carry binary floating-point rounding;
            // compare amounts with a tolerance, not exact equality.
            object[] results = this.Invoke("getUserAccountUsableBalance", new object[] {
                        userID});
            return ((double)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/suscribeUserToOffer", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void suscribeUserToOffer(int userID, int offerID) {
            // Void: a rejected subscription shows up only as an exception from Invoke, if the
            // server raises a fault, so callers wrap the call to learn of it.
            this.Invoke("suscribeUserToOffer", new object[] {
                        userID,
                        offerID});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/isChannelTrialAvailable", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool isChannelTrialAvailable(int userID, int channelID) {
            // Takes the same user-then-channel pair as isCurrentlyInTrialMode and SetTrialBegin,
            // so one pair of ids can feed all three calls.
            object[] results = this.Invoke("isChannelTrialAvailable", new object[] {
                        userID,
                        channelID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/isCurrentlyInTrialMode", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool isCurrentlyInTrialMode(int userID, int channelID) {
            // The bool is unboxed from index 0 of the reply, with user first and channel second as
            // in the other trial calls.
            object[] results = this.Invoke("isCurrentlyInTrialMode", new object[] {
                        userID,
                        channelID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/SetTrialBegin", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetTrialBegin(int userID, int channelID) {
            // Nothing comes back. Its effect can only be observed through a later call such as
            // isCurrentlyInTrialMode.
            this.Invoke("SetTrialBegin", new object[] {
                        userID,
                        channelID});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.evvaro.example/GetChannelTrialOffers", RequestNamespace="http://www.evvaro.example/", ResponseNamespace="http://www.evvaro.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetChannelTrialOffers(int channelID) {
            // Despite the plural name, the reply is a single int taken from index 0.
            object[] results = this.Invoke("GetChannelTrialOffers", new object[] {
                        channelID});
            return ((int)(results[0]));
        }
    }
}
