using System.Windows;

namespace VetSkyInstaller
{
    public partial class App : System.Windows.Application
    {
    }
}
