namespace ZalteTra.PelranixWebService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void checkForUpdatesCompletedEventHandler(object sender, checkForUpdatesCompletedEventArgs e);
}
