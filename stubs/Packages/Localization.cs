// Stand-in for the Unity Localization package: string tables are JSON files
// Resources/StringTables/<LocaleName>.json shaped { "<table>": { "<entry>": "<text>" } }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public string TableReference;
        public string TableEntryReference;

        public LocalizedString() { }
        public LocalizedString(string table, string entry) { TableReference = table; TableEntryReference = entry; }

        public bool IsEmpty => string.IsNullOrEmpty(TableEntryReference);

        public string GetLocalizedString() => LocalizationSettings.Lookup(TableReference, TableEntryReference);
    }

    public class Locale : ScriptableObject
    {
        public string LocaleName;
        public string Identifier;
    }
}

namespace UnityEngine.Localization.Settings
{
    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
    }

    public static class LocalizationSettings
    {
        private class Provider : ILocalesProvider
        {
            /// <summary>
            /// The stub offers a fixed list of English and Finnish, and SelectedLocale falls back
            /// to its first entry; in Unity the locales and the starting locale come from the
            /// project's localization settings and its locale selectors.
            /// </summary>
            public List<Locale> Locales { get; } = new List<Locale>
            {
                new Locale { name = "English", LocaleName = "English", Identifier = "en" },
                new Locale { name = "Finnish", LocaleName = "Finnish", Identifier = "fi" },
            };
        }

        private static Provider s_provider;
        private static Locale s_selected;
        private static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> s_tables = new();

        public static ILocalesProvider AvailableLocales => s_provider ??= new Provider();

        public static Locale SelectedLocale
        {
            get => s_selected ??= AvailableLocales.Locales[0];
            set => s_selected = value;
        }

        internal static string Lookup(string table, string entry)
        {
            string locale = SelectedLocale != null ? SelectedLocale.LocaleName : "English";
            if (!s_tables.TryGetValue(locale, out var tables))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", "StringTables", locale + ".json");
                tables = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))
                    : new Dictionary<string, Dictionary<string, string>>();
                s_tables[locale] = tables;
            }
            if (table != null && entry != null && tables.TryGetValue(table, out var entries) && entries != null
                && entries.TryGetValue(entry, out var text) && text != null)
                return text;
            return $"No translation found for '{entry}' in {table}";
        }
    }
}
