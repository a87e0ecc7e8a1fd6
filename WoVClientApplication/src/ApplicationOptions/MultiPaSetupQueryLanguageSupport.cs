/*
 * Console menu option, bound to the L key, that asks the multi-PA setup API which languages the
 * configured application supports and prints them. Invoke queries twice. The first call passes an
 * empty array so the language count comes back through the ref argument. Only if that count is
 * non-zero does it call again with the same count and array variables. Each call is echoed in dark
 * yellow with its arguments and handed to the inherited PrintResult. On success the returned
 * values are listed with their culture names; otherwise the status is printed in red.
 */
using System;
using System.Globalization;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    #region Option       : MultiPaSetupQueryLanguageSupport
    public class MultiPaSetupQueryLanguageSupport : MultiPaSetupOption
    {
        /// <summary>
        ///     Application options correlated to MultiPaSetup logic.
        /// </summary>   
        public MultiPaSetupQueryLanguageSupport(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config)
            : base(multiPaApi, config)
        {
        }

        public override string HelpText
        {
            get { return "Query language support"; }
        }

        public override ConsoleKey Key
        {
            get { return ConsoleKey.L; }
        }

        public override void Invoke()
        {
            // Starts empty so the first query acts as a size probe; both calls share this variable
            // and languageCount by ref.
            var languageList = new uint[] {};
            ushort languageCount = 0;

            var errorCode = _multiPaApi.QueryCapabilities(_config.ApplicationGuid, _config.ApplicationAcronym, ref languageCount,
                ref languageList);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine(String.Format("QueryCapabilities(Guid: {0}, LangCnt: {1}, int[0])",_config.ApplicationGuid,languageCount));
            PrintResult(errorCode);

            // no supported language presented, we need to skip further processing
            if (languageCount == 0)
            {
                return;
            }

            // The second query reuses the count returned by the first, and languageList is read
            // only after this call, so the printed list reflects what this call leaves in it.
            errorCode = _multiPaApi.QueryCapabilities(_config.ApplicationGuid, _config.ApplicationAcronym, ref languageCount,
                ref languageList);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine(String.Format("QueryCapabilities(Guid: {0}, LangCnt: {1}, int[{2}])", _config.ApplicationGuid, languageCount, languageCount));
            PrintResult(errorCode);
            if (errorCode == IntelMultiPaSetupErrorCodes.Success)
            {
                Console.ForegroundColor = ConsoleColor.Gray;
                Console.WriteLine(string.Format("Call exited with status: {0}", errorCode));
                Console.WriteLine("List of supported languages:");
                foreach (var language in languageList)
                {
                    // Each value is cast to int and used as a culture identifier, so 1033 prints
                    // as "1033 : English (United States)".
                    Console.WriteLine(string.Format("{0} : {1}", language, new CultureInfo((int)language).EnglishName));
                }
            }
            else
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(string.Format("Call exited with status: {0}", errorCode));
            }
            // Runs after both branches, so the colour set for success or failure does not carry
            // over to later output.
            Console.ResetColor();
        }
    }
    #endregion // MultiPaSetupQueryLanguageSupport : Option
}
