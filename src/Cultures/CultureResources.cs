/*
 * Keeps a static list of two accepted cultures and switches the interface language at run time.
 * ChangeCulture checks the culture against that list, stores the window, sets Resources.Culture
 * and refreshes the ObjectDataProvider found in that window under the key "Resources", so bindings
 * to it re-read their text. The provider is looked up once and then cached.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Cultures
{
    public class CultureResources
    {
        static private readonly List<CultureInfo> pSupportedCultures = new List<CultureInfo>();

        private static Window _window;

        public static List<CultureInfo> SupportedCultures
        {
            get { return pSupportedCultures; }
        }

        /// <summary>
        /// The supported list is static but filled only here, by the first instance, so
        /// ChangeCulture accepts no culture until an instance has been created.
        /// </summary>
        public CultureResources()
        {
            if (pSupportedCultures.Count != 0)
                return;
            pSupportedCultures.Add(new CultureInfo("uk-UA"));
            pSupportedCultures.Add(new CultureInfo("ru-RU"));
        }

        /// <summary>
        /// Returns a new Resources object on each call; nothing here caches it.
        /// </summary>
        public Resources GetResourceInstance()
        {
            return new Resources();
        }

        private static ObjectDataProvider m_provider;
        public static ObjectDataProvider ResourceProvider
        {
            get
            {
                // The lookup waits until ChangeCulture has stored a window; once found, the cached
                // provider is returned even if a different window is passed later.
                if (m_provider == null && _window != null)
                    m_provider = (ObjectDataProvider)_window.FindResource("Resources");

                return m_provider;
            }
        }

        public static void ChangeCulture(Window wnd, CultureInfo culture)
        {
            // A culture outside the list is ignored without error, and the window is not stored.
            if (pSupportedCultures.Contains(culture))
            {
                _window = wnd;
                Resources.Culture = culture;
                ResourceProvider.Refresh();
            }
        }
    }
}
