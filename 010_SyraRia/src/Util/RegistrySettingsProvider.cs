/*
 * Stores application settings as values of one HKEY_CURRENT_USER subkey, by setting name: reading
 * fills each setting's serialized value from the registry when present, and writing stores only
 * changed values.
 */
using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

namespace SyraRia.Util
{
    /// <summary>
    /// Keeps the settings marked with it in the registry, as values of the user's
    /// HKEY_CURRENT_USER\Software\RenviNia\SyraRia; a value not there reads as the setting's default.
    /// </summary>
    public class RegistrySettingsProvider : SettingsProvider
    {
        private const string KEY = @"Software\RenviNia\SyraRia";

        public override string ApplicationName { get { return "SyraRia"; } set { } }

        public override void Initialize(string name, NameValueCollection config)
        {
            // Registers under the fixed ApplicationName, not the name passed in; the
            // ApplicationName setter ignores changes.
            base.Initialize(ApplicationName, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
                foreach (SettingsProperty property in collection)
                {
                    SettingsPropertyValue value = new SettingsPropertyValue(property);
                    // A missing subkey leaves key null, which using accepts; then, as with a
                    // missing value, the setting keeps its default.
                    object stored = key == null ? null : key.GetValue(property.Name);
                    if (stored != null)
                        value.SerializedValue = stored;
                    values.Add(value);
                }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            // CreateSubKey opens the subkey for writing or creates it; unchanged values and those
            // with no serialized value are not written.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
                foreach (SettingsPropertyValue value in collection)
                    if (value.IsDirty && value.SerializedValue != null)
                        key.SetValue(value.Name, value.SerializedValue);
        }
    }
}
