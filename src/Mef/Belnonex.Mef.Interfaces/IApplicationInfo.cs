using System.Windows.Media;

namespace Belnonex.Mef.Interfaces
{
    /// <summary>
    /// The host uses ApplicationName and AppIcon for its window title and icon.
    /// </summary>
    public interface IApplicationInfo
    {
        string ApplicationName { get; }

        string ApplicationDescription { get; }

        string ApplicationVersion { get; }

        string ApplicationCopyright { get; }

        ImageSource AppIcon { get; }
    }
}
