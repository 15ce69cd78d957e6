// Stand-in for WPF's System.Windows.MessageBoxButton (PresentationFramework), which Mono lacks:
// only the member that the library uses, at WPF's value. Built in place of WPF off Windows.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0
    }
}
