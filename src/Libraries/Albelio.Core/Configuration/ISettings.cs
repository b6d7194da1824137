namespace Albelio.Core.Configuration
{
    /// <summary>
    /// Marks a settings class: its properties are loaded from the Setting table
    /// </summary>
    public interface ISettings
    {
    }
}
