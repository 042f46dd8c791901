namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Kontrolka edytująca sekcję konfiguracji.
    /// </summary>
    public interface IConfigurator<TSection>
        where TSection : IConfigurationSection
    {
        void Load(TSection section);

        void Save(TSection section);
    }
}
