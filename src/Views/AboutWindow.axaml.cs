/*
 * Shows a modal dialog with the entry assembly's name, version and build date, using the window
 * itself as its data context. The build date comes from an AssemblyMetadata "BuildDate" entry,
 * then the assembly file's last write time, then "Unknown".
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Linq;
using System.Reflection;

namespace RetroTools.Shared.Views
{
    public partial class AboutWindow : Window
    {
        public string ModuleName { get; set; } = string.Empty;
        public string ModuleVersion { get; set; } = string.Empty;
        public string ModuleBuildDate { get; set; } = string.Empty;

        public AboutWindow()
        {
            InitializeComponent();

            // With no entry assembly, the name and version fall back to fixed defaults and
            // ModuleBuildDate stays empty.
            var entryAssembly = Assembly.GetEntryAssembly();
            ModuleName = entryAssembly?.GetName().Name ?? "Unknown Module";
            ModuleVersion = entryAssembly?.GetName().Version?.ToString() ?? "1.0.0.0";

            if (entryAssembly != null)
            {
                var buildDateAttr = entryAssembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                    .FirstOrDefault(x => x.Key == "BuildDate");

                // An attribute that is present but has an empty value falls through to the
                // file-time branch.
                if (buildDateAttr != null && !string.IsNullOrEmpty(buildDateAttr.Value))
                {
                    ModuleBuildDate = buildDateAttr.Value;
                }
                else if (!string.IsNullOrEmpty(entryAssembly.Location))
                {
                    var fileInfo = new System.IO.FileInfo(entryAssembly.Location);
                    ModuleBuildDate = fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm");
                }
                else
                {
                    ModuleBuildDate = "Unknown";
                }
            }

            // This is set after the properties are filled because they raise no change
            // notifications.
            DataContext = this;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        private void CloseClick(object? sender, RoutedEventArgs e)
        {
            Close();
        }

        public static void ShowAbout(Window owner)
        {
            var aboutWindow = new AboutWindow();
            // The Task from ShowDialog is not awaited, so ShowAbout returns before the dialog
            // closes.
            aboutWindow.ShowDialog(owner);
        }
    }
}
