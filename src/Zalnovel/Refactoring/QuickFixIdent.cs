/*
 * Holds the same data as the delete-line fix, a read-only line captured when it is constructed.
 */
using Zalnovel.Meta;
using Zalnovel.Model;

namespace Zalnovel.Refactoring
{
    public class QuickFixIdent : IQuickFixAction
    {
        public QuickFixIdent(MetaTextLine line)
        {
            Line = line;
        }

        public MetaTextLine Line { get; }
    }
}
