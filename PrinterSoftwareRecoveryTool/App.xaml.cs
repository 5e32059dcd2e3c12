using System.Windows;

namespace PrinterSoftwareRecoveryTool
{
    public partial class App : Application
    {
    }
}
