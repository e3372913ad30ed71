/*
 * Ways statistics can be grouped: by day, installer, tool, or site and job name.
 */
namespace WELVEBEX.Model.Stats
{
    public enum CalcMode
    {
        None = 1,
        ByDay = 1,
        ByInstaller = 2,
        ByTool = 3,
        BySiteAndJobName = 4
    }
}
