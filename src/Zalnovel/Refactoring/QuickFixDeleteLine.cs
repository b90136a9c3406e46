/*
 * A quick-fix action that holds only its target line, which is set in the constructor and is
 * read-only afterwards.
 */
using Zalnovel.Meta;
using Zalnovel.Model;

namespace Zalnovel.Refactoring
{
    public class QuickFixDeleteLine : IQuickFixAction
    {
        public QuickFixDeleteLine(MetaTextLine line)
        {
            Line = line;
        }

        public MetaTextLine Line { get; }
    }
}
