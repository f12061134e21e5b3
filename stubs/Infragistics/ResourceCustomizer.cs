// Stand-in for the control suite's resource customizer (namespace Infragistics.Shared), which
// the Excel export's ResourceCustomizerLocator creates once per assembly; the project calls
// nothing on it but its constructor.
namespace Infragistics.Shared
{
    public class ResourceCustomizer
    {
    }
}
