/*
 * Describes one kind of delimited fragment for the balanced scanner: its opening and closing
 * tokens, an optional mask token that escapes the next character, whether same-kind openings nest,
 * and a Priority. A bundle can be embedded inside another whose Priority value is smaller.
 */
namespace Zalnovel.Parsing
{
    public class TokenBundle
    {
        /// <summary>
        /// For fragments whose closing token equals the opening one.
        /// </summary>
        public TokenBundle(string opening, string mask, bool stackAllowed = false, int priority = 0)
        {
            OpeningToken = opening;
            ClosingToken = opening;
            MaskToken = mask;
            StackAllowed = stackAllowed;
            Priority = priority;
        }

        public TokenBundle(string openingtoken, string closingtoken, string masktoken, bool stackallowed = false, int priority=0)
        {
            OpeningToken = openingtoken;
            ClosingToken = closingtoken;
            MaskToken = masktoken;
            StackAllowed = stackallowed;
            Priority = priority;
        }

        public static TokenBundle StringBundle => FStringBundle;
	    /// <summary>
	    /// Double-quoted strings with a backslash mask, no nesting and priority 10, so they can sit
	    /// inside priority-0 brackets.
	    /// </summary>
	    private static readonly TokenBundle FStringBundle = new TokenBundle("\"", "\\", false, 10);

        public string OpeningToken { get; set; }
        public string ClosingToken { get; set; }
        public string MaskToken { get; set; }
        public bool StackAllowed { get; set; }
		/// <summary>
		/// Приоритет. 0 - высший. Чем выше значение, тем ниже приоритет. 
		/// </summary>
        public int Priority { get; set; }
    }
}
