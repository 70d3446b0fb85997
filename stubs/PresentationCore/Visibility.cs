// Stand-in, for the tests under Mono only, for WPF's System.Windows.Visibility (PresentationCore).
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible,
        Hidden,
        Collapsed
    }
}
