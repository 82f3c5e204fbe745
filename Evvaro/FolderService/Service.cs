/*
 * Client proxy for the folder service, plus the data type its folder listing returns. Each method
 * packs its arguments and calls the inherited Invoke, which sends a document-literal SOAP request
 * to Url and blocks for the reply. Only getUserFolders reads a result, which is deserialized into
 * an EvvaroFolder tree. XmlSerializer builds that tree fresh from each reply, so changing it
 * locally sends nothing back. Changes go through the other methods by folder id.
 */
namespace Evvaro.FolderService {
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
        public Service() {
            // The constructor is the only place that assigns Url; WebServiceManager sets it again
            // after construction when a server address is configured.
            this.Url = "http://www.evvaro.example/folderservice/service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RemoveChannelFromFolder", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveChannelFromFolder(int channelID, int folderID) {
            // channelID comes first and folderID second. Both are ints, so swapping them compiles
            // and sends the wrong ids.
            this.Invoke("RemoveChannelFromFolder", new object[] {
                        channelID,
                        folderID});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddFolderToUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddFolderToUser(int userID, int parentFolderID, string name) {
            // parentFolderID places the new folder in the tree. Nothing is returned, so the new
            // folder's ID becomes known only by fetching the tree again with getUserFolders.
            this.Invoke("AddFolderToUser", new object[] {
                        userID,
                        parentFolderID,
                        name});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DeleteFolder", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteFolder(int folderID) {
            // Only the id is sent; what happens to the folder's children is decided by the server.
            this.Invoke("DeleteFolder", new object[] {
                        folderID});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getUserFolders", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EvvaroFolder getUserFolders(int userID) {
            // One root object comes back, and the folders below it hang off subFoldersList, so a
            // single call fetches the whole tree the server returns.
            object[] results = this.Invoke("getUserFolders", new object[] {
                        userID});
            return ((EvvaroFolder)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/renameFolder", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void renameFolder(int folderID, string newName) {
            // newName is sent as given, with no trimming or empty check on this side.
            this.Invoke("renameFolder", new object[] {
                        folderID,
                        newName});
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class EvvaroFolder {
        
        /// <summary>
        /// The type has no XmlElement attributes, so XmlSerializer uses each public property name,
        /// with its exact casing, as the element name. Renaming Name, ID, subFoldersList or
        /// subChannelList breaks deserialization of the reply.
        /// </summary>
        private string nameField;
        
        private int idField;
        
        /// <summary>
        /// This field is recursive, because each child is another EvvaroFolder, so walking the tree
        /// needs recursion or a stack. The array stays null when the reply has no such element, so
        /// check it before iterating.
        /// </summary>
        private EvvaroFolder[] subFoldersListField;
        
        /// <summary>
        /// Holds only ints, not objects; each is written as one int element inside subChannelList,
        /// and the array can be null like subFoldersList.
        /// </summary>
        private int[] subChannelListField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public EvvaroFolder[] subFoldersList {
            get {
                return this.subFoldersListField;
            }
            set {
                this.subFoldersListField = value;
            }
        }
        
        /// <remarks/>
        public int[] subChannelList {
            get {
                return this.subChannelListField;
            }
            set {
                this.subChannelListField = value;
            }
        }
    }
}
