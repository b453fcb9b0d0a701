namespace ZalteTra.PelranixWebService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback checkForUpdatesOperationCompleted;
        
        private static string urlSetting;
        
        // Read before the first SoapHttpClientProtocol is made: under Mono that swaps in the web
        // configuration, which in an AppDomain of its own (a test host's) holds no appSettings.
        static Service() {
            urlSetting = System.Configuration.ConfigurationManager.AppSettings["PelranixWebService"];
        }
        
        public Service() {
            this.Url = urlSetting;
        }
        
        public event checkForUpdatesCompletedEventHandler checkForUpdatesCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/checkForUpdates", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string checkForUpdates(string version) {
            object[] results = this.Invoke("checkForUpdates", new object[] {
                        version});
            return ((string)(results[0]));
        }
        
        public void checkForUpdatesAsync(string version) {
            if ((this.checkForUpdatesOperationCompleted == null)) {
                this.checkForUpdatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OncheckForUpdatesOperationCompleted);
            }
            this.InvokeAsync("checkForUpdates", new object[] {
                        version}, this.checkForUpdatesOperationCompleted, null);
        }
        
        private void OncheckForUpdatesOperationCompleted(object arg) {
            if ((this.checkForUpdatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.checkForUpdatesCompleted(this, new checkForUpdatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void checkForUpdatesCompletedEventHandler(object sender, checkForUpdatesCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public partial class checkForUpdatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal checkForUpdatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
