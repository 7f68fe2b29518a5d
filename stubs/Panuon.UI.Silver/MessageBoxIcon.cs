// Stand-in for the Panuon.UI.Silver package, which NuGet does not serve here: only the members FileClassify calls.
namespace Panuon.UI.Silver
{
    public enum MessageBoxIcon
    {
        Success,
        Warning,
        Error,
    }
}
