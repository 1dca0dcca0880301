/*
 * Defines the module kinds and the common module contract, whose single member gives the kind used
 * by aisAppCoordinator.GetModule.
 */
namespace AisModuleCore
{
    public enum aisModuleEnum { ClientStart, Reito }

    public interface IaisModule
    {
        aisModuleEnum ModuleType { get; }
    }

    /// <summary>
    /// Базовый класс клиентских модулей
    /// </summary>
    public abstract class aisClientModule : IaisModule
    {
        public abstract aisModuleEnum ModuleType { get; }
    }
}
