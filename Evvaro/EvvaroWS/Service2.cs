/*
 * Client proxy that turns each call into a synchronous SOAP request to one remote endpoint,
 * covering accounts, channels, subscriptions, OPML import and blog posting. Every method packs its
 * arguments into an object array and hands it to the inherited Invoke. Invoke serializes them in
 * document-literal wrapped form, posts them to Url and blocks until the reply arrives. Methods
 * with a result cast the first element of the returned array. The proxy keeps no state between
 * calls apart from settings inherited from SoapHttpClientProtocol, such as Url and Timeout, so it
 * imposes no call order of its own.
 */
namespace Evvaro.EvvaroWS {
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
    public class Service2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Service2() {
            // The constructor is the only place that assigns Url; WebServiceManager sets it again
            // after construction when a server address is configured.
            this.Url = "http://www.evvaro.example/EvvaroWS/Service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/setNbOfItemsPerChanne", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void setNbOfItemsPerChanne(int channelID, int userID, int nbItems) {
            // Invoke looks up the method's metadata by the name passed here, so this string must
            // stay equal to the C# method name. The array entries are written in order as the
            // request's child elements, so they must follow the parameter list. A SOAP fault from
            // the server surfaces from this call as a SoapException, and an HTTP failure as a
            // WebException.
            this.Invoke("setNbOfItemsPerChanne", new object[] {
                        channelID,
                        userID,
                        nbItems});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetChannel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Channel GetChannel(int channelID) {
            // The reply's return value is at index 0 of the result array, and the cast assumes the
            // serializer produced a Channel. When the reply carries no value the reference can be
            // null, so callers test it before use.
            object[] results = this.Invoke("GetChannel", new object[] {
                        channelID});
            return ((Channel)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ModifyChannel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ModifyChannel(int channelID, string name, ChannelType type, string metadata, bool isPublished, bool isPrivate, int refreshInterval) {
            // type is an enum, which XmlSerializer writes as its member name rather than its
            // number, so the server must know the same member names. All seven values go in one
            // request in parameter order.
            this.Invoke("ModifyChannel", new object[] {
                        channelID,
                        name,
                        type,
                        metadata,
                        isPublished,
                        isPrivate,
                        refreshInterval});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ImportOPML", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ImportOPML(string opml, int userID) {
            // The whole OPML text travels as one string in the SOAP body, so a large document
            // lengthens this blocking call. The int result is passed back exactly as the reply
            // gives it.
            object[] results = this.Invoke("ImportOPML", new object[] {
                        opml,
                        userID});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ImportOPMLFromURL", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ImportOPMLFromURL(string url, int userID) {
            // Only the address is sent, so any fetching of the document happens on the server side
            // and never in this client.
            object[] results = this.Invoke("ImportOPMLFromURL", new object[] {
                        url,
                        userID});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddUser(string username, string password, string firstName, string lastName, string email, System.DateTime birth, bool isMale, string phone, string device, string street, string city, string state, string country, string zip) {
            // Fourteen values in fixed order. Swapping two arguments of the same type, such as
            // city and state, still compiles but sends each value under the other's element name.
            // birth is written as an XML dateTime.
            this.Invoke("AddUser", new object[] {
                        username,
                        password,
                        firstName,
                        lastName,
                        email,
                        birth,
                        isMale,
                        phone,
                        device,
                        street,
                        city,
                        state,
                        country,
                        zip});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUserID", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetUserID(string username, string password) {
            // The int comes straight from the reply; the proxy adds no check for a failed lookup,
            // so callers decide what a given value means.
            object[] results = this.Invoke("GetUserID", new object[] {
                        username,
                        password});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddSuperChannel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddSuperChannel(int authorID, string name, bool isPublished, bool isPrivate, string metadata) {
            // Nothing is returned, so anything that identifies the created record has to come from
            // a later call.
            this.Invoke("AddSuperChannel", new object[] {
                        authorID,
                        name,
                        isPublished,
                        isPrivate,
                        metadata});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getChannelID", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int getChannelID(string url) {
            // The url is sent exactly as given, with no normalization, so two spellings of one
            // address are two separate lookups.
            object[] results = this.Invoke("getChannelID", new object[] {
                        url});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getSuperChannelId", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int getSuperChannelId(int userID) {
            // Maps a userID to an int of the kind that SubscribeToChannel takes as superChannelID.
            object[] results = this.Invoke("getSuperChannelId", new object[] {
                        userID});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SubscribeToChannel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SubscribeToChannel(int channelID, int superChannelID, int nbItems) {
            // The second argument is a superChannelID, not a user id, so a caller holding only a
            // user id must convert it first, for example with getSuperChannelId.
            this.Invoke("SubscribeToChannel", new object[] {
                        channelID,
                        superChannelID,
                        nbItems});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/unbindChannelFromUserID", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void unbindChannelFromUserID(int userID, int channelID) {
            // Here the order is user first and channel second, the reverse of
            // isUserSubscribedToChannel. Both are ints, so copying an argument list between the
            // two methods compiles but swaps the ids.
            this.Invoke("unbindChannelFromUserID", new object[] {
                        userID,
                        channelID});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getBloggerBlogV2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] getBloggerBlogV2(string username, string password) {
            // The string array is cast from index 0. An empty reply can come back as null or as a
            // zero-length array, so callers test for both.
            object[] results = this.Invoke("getBloggerBlogV2", new object[] {
                        username,
                        password});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/postToBloggerV2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void postToBloggerV2(string username, string password, string blogTitle, string authorEmail, string title, string content) {
            // Six strings; content is XML-escaped by the serializer inside the SOAP body, so
            // markup in it arrives as text and not as part of the envelope.
            this.Invoke("postToBloggerV2", new object[] {
                        username,
                        password,
                        blogTitle,
                        authorEmail,
                        title,
                        content});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/isUserSubscribedToChannel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool isUserSubscribedToChannel(int channelID, int userID) {
            // Channel first and user second, the opposite of unbindChannelFromUserID. The bool is
            // unboxed from index 0.
            object[] results = this.Invoke("isUserSubscribedToChannel", new object[] {
                        channelID,
                        userID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUserIDByUsername", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetUserIDByUsername(string username) {
            // Unlike GetUserID, only the username is sent.
            object[] results = this.Invoke("GetUserIDByUsername", new object[] {
                        username});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUserInfos", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public User GetUserInfos(string adminKey, int userID) {
            // adminKey is passed straight through as the first element. The proxy neither stores
            // it nor adds it to other calls, so every call that takes it must be given it again.
            object[] results = this.Invoke("GetUserInfos", new object[] {
                        adminKey,
                        userID});
            return ((User)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ModifyUserElieStyle", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ModifyUserElieStyle(string adminKey, int userID, string password, string firstName, string lastName, string city, string country, string email, System.DateTime birth, bool isMale) {
            // Ten values with adminKey first. As in AddUser, order and types must match the
            // parameter list, because Invoke writes the entries by position.
            this.Invoke("ModifyUserElieStyle", new object[] {
                        adminKey,
                        userID,
                        password,
                        firstName,
                        lastName,
                        city,
                        country,
                        email,
                        birth,
                        isMale});
        }
    }
}
