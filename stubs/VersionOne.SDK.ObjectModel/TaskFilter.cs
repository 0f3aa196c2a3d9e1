// Stand-in for VersionOne's SDK, which no registry serves: only the filter class that
// VersionOneProxy creates, with its parameterless constructor.
namespace VersionOne.SDK.ObjectModel.Filters
{
    public class TaskFilter
    {
    }
}
