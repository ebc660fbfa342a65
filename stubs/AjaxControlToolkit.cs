// Stand-in for the AJAX Control Toolkit, which NuGet doesn't serve: the one control the pages use.
// It renders nothing, so each validator shows its own message.
namespace AjaxControlToolkit {
    public class ValidatorCalloutExtender : System.Web.UI.Control {
        public string TargetControlID { get; set; }
    }
}
