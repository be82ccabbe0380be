/*
 * Declares one method for types that accept a new GraphyManager.ModulePosition.
 */
namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        // Methods
        void SetPosition( GraphyManager.ModulePosition newModulePosition );
    }
}
