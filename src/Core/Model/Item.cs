/*
 * Plain data holders: a named entity, a named item carrying a description and a typed value, and a
 * named descriptor with a goal and a generation number.
 */
using System;

namespace Zalnovel.Model
{
    public class Entity : IEntity
    {
        public String Name { get; set; }
    }

    public class Item<T> : Entity
    {
        public String Description { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// Describes an item with the identifier
    /// </summary>
    public class Descriptor : Entity
    {
        public string Goal { get; set; }
        public int Generation { get; set; }
    }
}
