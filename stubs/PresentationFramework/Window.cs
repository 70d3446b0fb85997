// Stand-in, for the tests under Mono only: Mono has no WPF, and sydelor's IConfigDoc names
// System.Windows.Window in its signatures, so neither ConfigDoc nor any view model can load without
// a type of that name. The tests pass null wherever a window is asked for; nothing else of WPF is
// reached below the window.
namespace System.Windows
{
    public class Window
    {
    }
}
