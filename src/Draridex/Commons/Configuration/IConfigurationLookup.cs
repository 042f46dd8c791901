using System;

namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Rejestruje sekcje modułów i odnajduje je po identyfikatorze.
    /// </summary>
    public interface IConfigurationLookup
    {
        void RegisterSectionFactory(Func<IConfigurationSection> factory);

        TSection FindSectionById<TSection>(Guid id) where TSection : class, IConfigurationSection, new();
    }
}
