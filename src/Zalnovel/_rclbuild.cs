/*
 * Holds the fixed build identifier printed in Main's version banner.
 */
namespace Zalnovel.Transformators.RequirementToWiki
{
    static class BuildInfo
    {
        public static string BuildId => "20180422203351";
    }
}
