using System.Windows;

namespace TPCore_Wrapper
{
    public partial class App : Application
    {
    }
}
