using System.Collections.ObjectModel;

namespace ApkHelper.Model
{
    /// <summary>The installed apps chosen to merge; emptied when the installed-app list loads again.</summary>
    public class CMergeAPK : ObservableCollection<AppInfo>
    {
    }
}
