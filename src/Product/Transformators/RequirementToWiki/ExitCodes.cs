/*
 * Process exit codes where zero means success and each failure code shares the 0x7000000 prefix.
 */
namespace Zalnovel.Transformators.RequirementToWiki
{
    public enum ExitCodes
    {
        Ok = 0,
        InvalidPath = 0x70000002,
        InvalidGroup = 0x70000003,
        RequirementNotFound = 0x70000004,
        Fail = 0x70000005
    }
}
