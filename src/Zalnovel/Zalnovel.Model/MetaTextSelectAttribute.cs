using System;

namespace Zalnovel.Model
{
	/// <summary>
	/// Provides property ref to functional for select object
	/// </summary>
	public class MetaTextSelectAttribute : Attribute
	{
		public MetaTextSelectAttribute(IMetaTextSelector selector)
		{
			Selector = selector;
		}
		/// <summary>
		/// A null selector makes the structure selector skip the property entirely.
		/// </summary>
		public IMetaTextSelector Selector { get; set; } // read value of MetaTextLine 
	}
}
