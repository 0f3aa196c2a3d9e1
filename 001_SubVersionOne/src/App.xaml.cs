using System.Windows;

namespace SubVersionOne
{
    public partial class App : Application
    {
    }
}
