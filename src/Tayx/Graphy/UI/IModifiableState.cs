/*
 * Declares one method for types that accept a new GraphyManager.ModuleState.
 */
namespace Tayx.Graphy.UI
{
    public interface IModifiableState
    {
        // Methods
        void SetState( GraphyManager.ModuleState newState );
    }
}
