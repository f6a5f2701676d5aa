namespace ReportGenerator.FinCalcService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void GetPVRResponseCompletedEventHandler(object sender, GetPVRResponseCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void GetPVRResponseConsoleCompletedEventHandler(object sender, GetPVRResponseConsoleCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void GetPVRResponseRawDataCompletedEventHandler(object sender, GetPVRResponseRawDataCompletedEventArgs e);
}
