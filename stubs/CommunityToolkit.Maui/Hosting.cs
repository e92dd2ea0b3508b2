// Stands in for CommunityToolkit.Maui: the XAML namespace, UseMauiCommunityToolkit and the storage defaults.
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>No platform handlers to add here: the toolkit controls of this stand-in are plain MAUI views.</summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Storage
{
    public interface IFolderPicker { }
    public interface IFileSaver { }
    public static class FolderPicker { public static IFolderPicker Default { get; } = new Picker(); sealed class Picker : IFolderPicker { } }
    public static class FileSaver { public static IFileSaver Default { get; } = new Saver(); sealed class Saver : IFileSaver { } }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }
}
