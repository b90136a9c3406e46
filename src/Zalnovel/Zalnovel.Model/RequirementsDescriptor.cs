/*
 * Requirements record whose RequirementsList is the "Requirements" child node itself, not its
 * value.
 */
using System.Collections.Generic;

namespace Zalnovel.Model
{
    public class RequirementsDescriptor : Entity
    {
        public string Prefix { get; set; }
		[SubKeySelectorAttribute("Requirements")]
        public MetaTextLine RequirementsList { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// Created empty and has no setter, so only its contents can change.
        /// </summary>
        private readonly List<RequirementsDescriptor> FChildren = new List<RequirementsDescriptor>();

        public List<RequirementsDescriptor> Children => FChildren;
	}
}
