// Stand-in, for the tests under Mono only: the collaboration service's program (025) names its WPF
// application class, App, in a field of its single-instance manager, so its Main cannot load without
// a System.Windows.Application to derive from. The tests start the program only with its /Install
// and /Uninstall switches, which never create the application; without a switch it stops at App.
namespace System.Windows
{
    public class Application
    {
    }
}
