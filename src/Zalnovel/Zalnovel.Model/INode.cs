/*
 * Adds no members beyond IEntity, and its type parameters appear only in its signature.
 */
namespace Zalnovel.Model
{
    public interface INode<TValue, TInterface> : IEntity
    {
    }
}
