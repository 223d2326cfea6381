using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using LumosLIB.Attributes;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using Microsoft.Win32;
using NGettext;

namespace LumosLIB.Tools.I18n
{
    /// <summary>
    /// Internationalization provider
    /// </summary>
    public static class T
    {
        /// <summary>
        /// The current logger
        /// </summary>
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(T));

        /// <summary>
        /// Default Language to use if no language file could be found
        /// </summary>
        public static readonly String DefaultLanguage = "en";

        /// <summary>
        /// Stays null until InitializeCatalog runs; every translate method checks this and falls
        /// back to Default.
        /// </summary>
        private static ICatalog _catalog;

        /// <summary>
        /// The Currently selected CultureInfo
        /// </summary>
        public static CultureInfo CultureInfo { get; private set; }

        /// <summary>
        /// All avaliable Languages that the T class could create
        /// </summary>
        public static IEnumerable<String> AvailableLanguages { get; private set; }

        /// <summary>
        /// Returns the Language of the System setting from the NSIS Registry Key
        /// </summary>
        public static String DefaultLanguageOnSystem
        {
            get
            {
                //Determine Language ID of the NSIS Installer
                var lid = Registry.GetValue(LumosConstants.INSTLANG_REGKEY, "NSIS:Language", null) as String;

                // A missing, empty or non-numeric registry value, or an LCID with no culture,
                // yields DefaultLanguage.
                if (String.IsNullOrEmpty(lid))
                    return DefaultLanguage;

                var iid = lid.TryConvertToInt32();

                if (iid == null)
                    return DefaultLanguage;

                try
                {
                    var culture = new CultureInfo(iid.Value);
                    return culture.TwoLetterISOLanguageName;
                }
                catch (Exception e)
                {
                    log.Debug("Unable to find Culture with LCID: {0}", e, iid.Value);
                    return DefaultLanguage;
                }
            }
        }

        /// <summary>
        /// Initializes this Class, finding language files for the defined culture
        /// </summary>
        /// <param name="culture">Culture to search for (cannot be null)</param>
        /// <param name="startupPath">Path to find the Language files in</param>
        public static void InitializeCatalog(CultureInfo culture, String startupPath)
        {
            if (culture == null)
                throw new ArgumentNullException("culture");

            var folder = Path.Combine(startupPath ?? "./", "Localizations");

            var languagesInFolder = Enumerable.Empty<String>();

            if (Directory.Exists(folder))
                languagesInFolder = Directory.GetDirectories(folder).Select(Path.GetFileName);

            // Subfolder names of Localizations plus DefaultLanguage, deduplicated ignoring case
            // and sorted. With no folder, only DefaultLanguage.
            AvailableLanguages = languagesInFolder.Append(DefaultLanguage).Distinct(StringComparer.InvariantCultureIgnoreCase).OrderBy(c => c).ToList().AsReadOnly();

            var catalog = new Catalog(culture);

            try
            {
                // A missing .mo file is tolerated so untranslated text passes through; the warning
                // is skipped for the default language, which is expected to have no file.
                catalog.Load(new NGettext.Loaders.MoLoader("Lumos", folder));
            }
            catch (FileNotFoundException e)
            {
                if (!culture.TwoLetterISOLanguageName.EqualsIgnoreCase(DefaultLanguage))
                    log.Warn("Unable to find Lumos.mo translation File for Culture {0}: {1}", culture, e.Message);
            }

            try
            {
                // The second domain is read on its own (both files hold the "" header entry) and
                // its texts are added to the first; an entry the first already holds stays.
                var plugins = new Catalog(culture);
                plugins.Load(new NGettext.Loaders.MoLoader("DMXPlugins", folder));
                foreach (var entry in plugins.Translations)
                    if (!catalog.Translations.ContainsKey(entry.Key)) catalog.Translations.Add(entry.Key, entry.Value);
            }
            catch (FileNotFoundException e)
            {
                if (!culture.TwoLetterISOLanguageName.EqualsIgnoreCase(DefaultLanguage))
                    log.Warn("Unable to find DMXPlugins.mo translation File for Culture {0}: {1}", culture, e.Message);
            }

            // The catalog and culture are published only after both loads, so CatalogInitialized
            // turns true only once a catalog exists.
            _catalog = catalog;
            CultureInfo = culture;
        }

        /// <summary>
        /// Gets if this class was intialized using InitializeCatalog
        /// </summary>
        public static Boolean CatalogInitialized => _catalog != null;

        /// <summary>
        /// Translates the given object, if possible, to a string
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static String _(Translatable t)
        {
            if (t == null)
                return String.Empty;

            // Pre-translated text is returned as is, without its parameters applied.
            if (t.AlreadyTranslated)
                return t.FormatString;

            return _(t.FormatString, t.Parameters);
        }

        /// <summary>
        /// Returns a Translated Description for the given Parameter
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static String _(ParameterDescriptionAttribute a)
        {
            return a != null && !String.IsNullOrEmpty(a.DisplayName) ? _(a.DisplayName) : null;
        }

        /// <summary>
        /// Called by translation methods to retrieve a translation
        /// </summary>
        /// <param name="text">Text to translate</param>
        /// <param name="args">Format Parameter for this String</param>
        /// <returns></returns>
        public static String _(String text, params Object[] args)
        {
            if (!CatalogInitialized)
            {
                log.Warn("Call to GetString before catalog is initialized {0}, {1}", text, new StackTrace(true));
                return Default(text, args);
            }

            // Translatable arguments are translated first, so nested translatables end up in the
            // caller's language.
            var pars = RecursiveTranslate(args);

            // With no arguments the text is not passed through formatting, so literal braces are
            // left alone.
            var str = pars.Empty() ? _catalog.GetString(text) : _catalog.GetString(text, pars);

            var postprocString = PostProcessNewLineString(str);
            return postprocString;
        }

        /// <summary>
        /// Called by translation methods to retrieve a translation
        /// </summary>
        /// <param name="text">Text to translate (singular or matches n == 1)</param>
        /// <param name="pluralText">Text to translate (plural or matches n != 1)</param>
        /// <param name="n">Used to determine which plural text to use</param>
        /// <param name="args">Format Parameter for this String</param>
        /// <returns></returns>
        public static String _n(String text, String pluralText, Int64 n, params Object[] args)
        {
            if (!CatalogInitialized)
            {
                log.Warn("Call to GetPluralString before catalog is initialized {0}, {1}", text, new StackTrace(true));
                return Default(text, args);
            }

            var pars = RecursiveTranslate(args);

            // The catalog chooses singular or plural from n according to the loaded language's
            // plural rules.
            var str = pars.Empty() ? _catalog.GetPluralString(text, pluralText, n) : _catalog.GetPluralString(text, pluralText, n, pars);

            var postprocString = PostProcessNewLineString(str);
            return postprocString;
        }

        /// <summary>
        /// Called by translation methods to retrieve a translation
        /// </summary>
        /// <param name="context">Context to use when translating</param>
        /// <param name="text">Text to translate</param>
        /// <param name="args">Format Parameter for this String</param>
        /// <returns></returns>
        public static String _p(String context, String text, params Object[] args)
        {
            if (!CatalogInitialized)
            {
                log.Warn("Call to GetParticularString before catalog is initialized {0}, {1}", text, new StackTrace(true));
                return Default(text, args);
            }

            var pars = RecursiveTranslate(args);

            var str = pars.Empty() ? _catalog.GetParticularString(context, text) : _catalog.GetParticularString(context, text, pars);

            var postprocString = PostProcessNewLineString(str);
            return postprocString;
        }

        /// <summary>
        /// Called by translation methods to retrieve a translation
        /// </summary>
        /// <param name="context">Context to use when translating</param>
        /// <param name="text">Text to translate (singular or matches n == 1)</param>
        /// <param name="pluralText">Text to translate (plural or matches n != 1)</param>
        /// <param name="n">Used to determine which plural text to use</param>
        /// <param name="args">Format Parameter for this String</param>
        /// <returns></returns>
        public static String _pn(String context, String text, String pluralText, Int64 n, params Object[] args)
        {
            if (!CatalogInitialized)
            {
                log.Warn("Call to GetParticularPluralString before catalog is initialized {0}, {1}", text, new StackTrace(true));
                return Default(text, args);
            }

            var pars = RecursiveTranslate(args);

            var str = pars.Empty() ? _catalog.GetParticularPluralString(context, text, pluralText, n) : _catalog.GetParticularPluralString(context, text, pluralText, n, pars);

            var postprocString = PostProcessNewLineString(str);
            return postprocString;
        }

        /// <summary>
        /// Apply the string.Format on the given const string or return the raw text if args is empty
        /// </summary>
        /// <param name="text">Text to use</param>
        /// <param name="args">Parameter to use</param>
        /// <returns>Formatted or Raw Input Text</returns>
        static String Default(String text, Object[] args)
        {
            // Used before initialization. Format errors are logged and the raw text is returned,
            // so a bad format string never throws here.
            if (args.Empty())
                return text;
            try
            {
                return String.Format(text, args);
            }
            catch (Exception e)
            {
                log.Debug("Unable to get Default: {0}, [{1}]", e, text, args.Implode(";"));
                return text;
            }
        }

        /// <summary>
        /// Translates the given arguments recursive if they're Translatable
        /// </summary>
        /// <param name="args">Parameters to process</param>
        /// <returns>Parameters with Translatable objects replaced with Strings</returns>
        static Object[] RecursiveTranslate(params Object[] args)
        {
            //If no Parameters or no Translatables quit immediately
            if (args.Empty() || args.OfType<Translatable>().None())
                return args;

            //Else recursively translate
            var parameters = args.Select(c => c is Translatable ? _((Translatable) c) : c).ToArray();
            return parameters;
        }

        /// <summary>
        /// Change the NewLine handling for this string if applicable
        /// </summary>
        /// <param name="input">Input String</param>
        /// <param name="newLine">NewLine to use (Environment.NewLine if null or empty)</param>
        /// <returns></returns>
        public static String PostProcessNewLineString(String input, String newLine = null)
        {
            if (input == null)
                return null;

            if (String.IsNullOrEmpty(newLine))
                newLine = Environment.NewLine;

            // Counts come from splitting, e.g. "a\r\nb\nc" gives crlf 1 and lf 2, since "\n" also
            // matches inside every "\r\n".
            var crlfcount = input.Split(new[] {"\r\n"}, StringSplitOptions.None).Length - 1;
            var lfcount = input.Split(new[] {"\n"}, StringSplitOptions.None).Length - 1;

            //Nothing to replace, just leave it alone no matter what the requested NewLine is
            if (crlfcount == 0 && lfcount == 0)
                return input;

            //Mixed LF and CRLF (Probably wrong tranlations by Python or someone else)
            if (crlfcount != lfcount && crlfcount > 0 && lfcount > 0)
            {
                log.Warn("The following string result has mixed CRLF and LF: {0}", input);
                input = input.Replace("\r\n", "\n");
                crlfcount = 0;
            }

            if (newLine == "\r\n")
            {
                // Already-CRLF text is left as is; replacing "\n" there would give "\r\r\n".
                return crlfcount == 0 ? input.Replace("\n", newLine) : input;
            }
              
            if (newLine == "\n")
            {
                return crlfcount == 0 ? input : input.Replace("\r\n", newLine);
            }

            //Replace all with newLine
            return crlfcount == 0 ? input.Replace("\n", newLine) : input.Replace("\r\n", newLine);
        }
    }

    /// <summary>
    /// Pass-through Implementation of T
    /// </summary>
    public class DummyT
    {
        public static String _(String text)
        {
            return text;
        }

        public static String _p(String context, String text)
        {
            return text;
        }
    }
}
