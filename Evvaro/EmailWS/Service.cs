/*
 * Exposes the operations of a second SOAP service as blocking calls and Begin/End pairs, built the
 * same way as the channel client. Each blocking call hands its arguments to Invoke in signature
 * order. Where the operation returns a string, it casts slot 0 of the result array; void
 * operations discard the result and report failure only by throwing. Each Begin method starts its
 * request and returns an IAsyncResult, which must be passed to the matching End method to get the
 * result or have a fault rethrown. Instances share nothing beyond the Url and other settings
 * inherited from the base client.
 */
namespace Evvaro.EmailWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="EvvaRoWS")]
    public class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Service() {
            // This client targets a different endpoint and a different XML namespace (EvvaRoWS)
            // from the channel client. The two are not interchangeable even though both classes
            // are named Service.
            this.Url = "https://www.feedchannels.example/mailws/service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/generateEvvaRoActivationConfirmation", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string generateEvvaRoActivationConfirmation(string username) {
            // The method name string must equal the C# method name, because Invoke uses it to find
            // the SoapDocumentMethod attribute carrying the EvvaRoWS action.
            object[] results = this.Invoke("generateEvvaRoActivationConfirmation", new object[] {
                        username});
            // The string comes from slot 0 of the response as sent, with no check for emptiness. A
            // SOAP fault or transport error is thrown by Invoke before this cast runs.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingenerateEvvaRoActivationConfirmation(string username, System.AsyncCallback callback, object asyncState) {
            // Pair this with EndgenerateEvvaRoActivationConfirmation.
            return this.BeginInvoke("generateEvvaRoActivationConfirmation", new object[] {
                        username}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndgenerateEvvaRoActivationConfirmation(System.IAsyncResult asyncResult) {
            // Any fault or transport error raised while the request ran is rethrown by EndInvoke
            // here, not at the Begin call and not inside the callback.
            object[] results = this.EndInvoke(asyncResult);
            // Same cast of slot 0 as the blocking generateEvvaRoActivationConfirmation.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/generateActivationConfirmation", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string generateActivationConfirmation(string username) {
            // The SOAP action differs from generateEvvaRoActivationConfirmation, and the
            // argument is the same, so calling the wrong one still succeeds but runs a different
            // service operation.
            object[] results = this.Invoke("generateActivationConfirmation", new object[] {
                        username});
            // The reply string is returned as received, just as in the EvvaRo variant.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingenerateActivationConfirmation(string username, System.AsyncCallback callback, object asyncState) {
            // Starts the request under the generateActivationConfirmation action. The IAsyncResult
            // it returns goes to EndgenerateActivationConfirmation.
            return this.BeginInvoke("generateActivationConfirmation", new object[] {
                        username}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndgenerateActivationConfirmation(System.IAsyncResult asyncResult) {
            // Blocks until the request completes if it has not already, then rethrows any fault.
            object[] results = this.EndInvoke(asyncResult);
            // Slot 0 holds the single string the operation returns.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendNomadMHMail", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendNomadMHMail(string userName, string userEmail, string comments, string text, string destinationEmail) {
            // All five arguments are strings, so swapping any two, such as userName and userEmail
            // or comments and text, compiles and sends each value under the other's element name.
            // The operation is void, so success means only that Invoke returned without throwing.
            this.Invoke("sendNomadMHMail", new object[] {
                        userName,
                        userEmail,
                        comments,
                        text,
                        destinationEmail});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendNomadMHMail(string userName, string userEmail, string comments, string text, string destinationEmail, System.AsyncCallback callback, object asyncState) {
            // The argument array mirrors sendNomadMHMail exactly; keep the two in step when either
            // changes.
            return this.BeginInvoke("sendNomadMHMail", new object[] {
                        userName,
                        userEmail,
                        comments,
                        text,
                        destinationEmail}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendNomadMHMail(System.IAsyncResult asyncResult) {
            // There is no result, but EndsendNomadMHMail must still be called to learn whether the
            // send failed.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendNomadMHActivationMail", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendNomadMHActivationMail(int userID, string destinationEmail) {
            // sendNomadMHActivationMail, sendNomadMHActivationMail2 and sendEvvaRoActivationMail
            // all take the same int and string pair and differ only in their SOAP action. Choosing
            // the method is therefore what decides which server operation runs.
            this.Invoke("sendNomadMHActivationMail", new object[] {
                        userID,
                        destinationEmail});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendNomadMHActivationMail(int userID, string destinationEmail, System.AsyncCallback callback, object asyncState) {
            // Pair with EndsendNomadMHActivationMail; the array order follows the blocking method.
            return this.BeginInvoke("sendNomadMHActivationMail", new object[] {
                        userID,
                        destinationEmail}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendNomadMHActivationMail(System.IAsyncResult asyncResult) {
            // Faults from the asynchronous send are thrown here.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendEvvaRoActivationMail", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendEvvaRoActivationMail(int userID, string destinationEmail) {
            // userID goes out as an int element and destinationEmail as a string element. The
            // client validates neither, so an empty or malformed address reaches the server
            // unchanged.
            this.Invoke("sendEvvaRoActivationMail", new object[] {
                        userID,
                        destinationEmail});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendEvvaRoActivationMail(int userID, string destinationEmail, System.AsyncCallback callback, object asyncState) {
            // Pair this with EndsendEvvaRoActivationMail.
            return this.BeginInvoke("sendEvvaRoActivationMail", new object[] {
                        userID,
                        destinationEmail}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendEvvaRoActivationMail(System.IAsyncResult asyncResult) {
            // There is no return value, but this is where a failed send is reported.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendEvvaRoMerchantActivationMail", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendEvvaRoMerchantActivationMail(int userID, string userName, string uPassword, string destinationEmail) {
            // uPassword is sent as an ordinary string element in the message body, next to userID,
            // userName and destinationEmail. Three of the four arguments are strings, so their
            // order is checked only by position.
            this.Invoke("sendEvvaRoMerchantActivationMail", new object[] {
                        userID,
                        userName,
                        uPassword,
                        destinationEmail});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendEvvaRoMerchantActivationMail(int userID, string userName, string uPassword, string destinationEmail, System.AsyncCallback callback, object asyncState) {
            // The argument order must match sendEvvaRoMerchantActivationMail.
            return this.BeginInvoke("sendEvvaRoMerchantActivationMail", new object[] {
                        userID,
                        userName,
                        uPassword,
                        destinationEmail}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendEvvaRoMerchantActivationMail(System.IAsyncResult asyncResult) {
            // Discards the empty result but still rethrows any fault from the asynchronous call.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendEvvaRoMerchantLead", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendEvvaRoMerchantLead(int userID, string userName, string uPassword, string merchantEmail, string merchantPhone, string merchantCountry, string merchantCompany, bool isLead) {
            // isLead is the only boolean and goes out as an XML boolean element. The six strings
            // share a type, so their order, from userName through merchantCompany, is enforced
            // only by position, not by the compiler.
            this.Invoke("sendEvvaRoMerchantLead", new object[] {
                        userID,
                        userName,
                        uPassword,
                        merchantEmail,
                        merchantPhone,
                        merchantCountry,
                        merchantCompany,
                        isLead});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendEvvaRoMerchantLead(int userID, string userName, string uPassword, string merchantEmail, string merchantPhone, string merchantCountry, string merchantCompany, bool isLead, System.AsyncCallback callback, object asyncState) {
            // The argument order must match sendEvvaRoMerchantLead.
            return this.BeginInvoke("sendEvvaRoMerchantLead", new object[] {
                        userID,
                        userName,
                        uPassword,
                        merchantEmail,
                        merchantPhone,
                        merchantCountry,
                        merchantCompany,
                        isLead}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendEvvaRoMerchantLead(System.IAsyncResult asyncResult) {
            // Ends the lead send; a fault from the server appears here or not at all.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendNomadMHActivationMail2", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendNomadMHActivationMail2(int userID, string destinationEmail) {
            // Same argument shape as sendNomadMHActivationMail but with its own SOAP action, so
            // any difference in behaviour lies entirely on the server.
            this.Invoke("sendNomadMHActivationMail2", new object[] {
                        userID,
                        destinationEmail});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendNomadMHActivationMail2(int userID, string destinationEmail, System.AsyncCallback callback, object asyncState) {
            // Starts the request for the variant with the 2 suffix; pair with
            // EndsendNomadMHActivationMail2.
            return this.BeginInvoke("sendNomadMHActivationMail2", new object[] {
                        userID,
                        destinationEmail}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendNomadMHActivationMail2(System.IAsyncResult asyncResult) {
            // Rethrows any fault from the request.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendEmail", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendEmail(string subject, string email, string TextWithHTML) {
            // TextWithHTML is a single string. XmlSerializer escapes its markup, so the caller
            // passes the HTML unencoded and the server receives it as text. subject and email
            // precede it in the array, matching the signature.
            this.Invoke("sendEmail", new object[] {
                        subject,
                        email,
                        TextWithHTML});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendEmail(string subject, string email, string TextWithHTML, System.AsyncCallback callback, object asyncState) {
            // The argument array mirrors sendEmail in the same order.
            return this.BeginInvoke("sendEmail", new object[] {
                        subject,
                        email,
                        TextWithHTML}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendEmail(System.IAsyncResult asyncResult) {
            // No result is returned; a failed send shows up only as an exception here.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendItemEmail", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendItemEmail(string subject, string userName, int userID, string fromEmail, int channelID, string link, string stream, string comment, string email, string TextWithHTML) {
            // Of the ten arguments, userID and channelID are the only ints. The eight strings can
            // be swapped by mistake without a compile error, so this array must keep the order
            // subject, userName, userID, fromEmail, channelID, link, stream, comment, email,
            // TextWithHTML.
            this.Invoke("sendItemEmail", new object[] {
                        subject,
                        userName,
                        userID,
                        fromEmail,
                        channelID,
                        link,
                        stream,
                        comment,
                        email,
                        TextWithHTML});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendItemEmail(string subject, string userName, int userID, string fromEmail, int channelID, string link, string stream, string comment, string email, string TextWithHTML, System.AsyncCallback callback, object asyncState) {
            // Must list the ten arguments in the same order as sendItemEmail; a mismatch sends
            // values under the wrong element names.
            return this.BeginInvoke("sendItemEmail", new object[] {
                        subject,
                        userName,
                        userID,
                        fromEmail,
                        channelID,
                        link,
                        stream,
                        comment,
                        email,
                        TextWithHTML}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendItemEmail(System.IAsyncResult asyncResult) {
            // Completes the item mail send and rethrows any fault.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendEmailNomadReader", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void sendEmailNomadReader(string subject, string email, string comments, string abs, string senderEmail, string senderName, string link) {
            // abs is forwarded as a string element under that name. The parameter names here
            // become the child element names of the wrapped request, so renaming one changes what
            // the server receives.
            this.Invoke("sendEmailNomadReader", new object[] {
                        subject,
                        email,
                        comments,
                        abs,
                        senderEmail,
                        senderName,
                        link});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendEmailNomadReader(string subject, string email, string comments, string abs, string senderEmail, string senderName, string link, System.AsyncCallback callback, object asyncState) {
            // Mirrors sendEmailNomadReader's seven arguments in order.
            return this.BeginInvoke("sendEmailNomadReader", new object[] {
                        subject,
                        email,
                        comments,
                        abs,
                        senderEmail,
                        senderName,
                        link}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndsendEmailNomadReader(System.IAsyncResult asyncResult) {
            // Rethrows any fault; there is no result to read.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EvvaRoWS/sendEmailNomadReader_Debug", RequestNamespace="EvvaRoWS", ResponseNamespace="EvvaRoWS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string sendEmailNomadReader_Debug(string subject, string email, string comments, string abs, string senderEmail, string senderName, string link) {
            // Sends exactly the same seven arguments as sendEmailNomadReader but under a separate
            // action. Unlike that method, it reads a string reply back.
            object[] results = this.Invoke("sendEmailNomadReader_Debug", new object[] {
                        subject,
                        email,
                        comments,
                        abs,
                        senderEmail,
                        senderName,
                        link});
            // The returned string is read from slot 0. The blocking sendEmailNomadReader gives the
            // caller no such value.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsendEmailNomadReader_Debug(string subject, string email, string comments, string abs, string senderEmail, string senderName, string link, System.AsyncCallback callback, object asyncState) {
            // Same seven arguments as the blocking method; pair with
            // EndsendEmailNomadReader_Debug.
            return this.BeginInvoke("sendEmailNomadReader_Debug", new object[] {
                        subject,
                        email,
                        comments,
                        abs,
                        senderEmail,
                        senderName,
                        link}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndsendEmailNomadReader_Debug(System.IAsyncResult asyncResult) {
            // Blocks if the request is still running and rethrows any fault before the cast.
            object[] results = this.EndInvoke(asyncResult);
            // Returns the reply string exactly as the server produced it.
            return ((string)(results[0]));
        }
    }
}
