// Stand-in for WPF's System.Windows.MessageBoxImage (PresentationFramework), which Mono lacks:
// only the member that the library uses, at WPF's value. Built in place of WPF off Windows.
namespace System.Windows
{
    public enum MessageBoxImage
    {
        Error = 16
    }
}
