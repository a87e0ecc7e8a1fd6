/*
 * Console actions that call the MultiPa setup API for the application identified by the GUID in
 * the shared RuntimeConfig, plus two actions that change the vendor acronym and language those
 * calls send. Each API action builds its arguments from the config, prints the call it made in
 * dark yellow and hands the returned code to PrintResult. The two change actions read console
 * input until it passes their checks, write the accepted value into the config and then call the
 * refreshDisplay delegate, so later subscribe and query calls use the new values.
 */
using System;
using System.Globalization;
using System.Linq;
using WoVClientApplication.Helpers;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class MultiPaSetupAssistantSubscribe : MultiPaSetupOption
    {
        public override string HelpText => "Assistant subscribe";
        public override ConsoleKey Key => ConsoleKey.S;

        public MultiPaSetupAssistantSubscribe(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config) : base(multiPaApi, config)
        {
        }

        public override void Invoke()
        {
            // ApplicationLanguage must be a culture name CultureInfo accepts, or construction
            // throws; the culture's LCID is cast to uint for the API call.
            var language = new CultureInfo(_config.ApplicationLanguage);
            var result = _multiPaApi.AssistantSubscribe(_config.ApplicationGuid, _config.ApplicationAcronym, (uint)language.LCID);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine($"AssistantSubscribe(Guid: {_config.ApplicationGuid}, Lang: {language.EnglishName})");
            PrintResult(result);
        }
    }

    public class MultiPaSetupAssistantUnsubscribe : MultiPaSetupOption
    {
        public override string HelpText => "Assistant unsubscribe";
        public override ConsoleKey Key => ConsoleKey.U;

        public MultiPaSetupAssistantUnsubscribe(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config) : base(multiPaApi, config)
        {
        }

        public override void Invoke()
        {
            // The return value is not read here: no status line is printed, and the confirmation
            // below is written in every case.
            _multiPaApi.AssistantUnsubscribe(_config.ApplicationGuid);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine($"AssistantUnsubscribe(Guid: {_config.ApplicationGuid})");
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.WriteLine("Application is no longer subscribed.");
            Console.ResetColor();
        }
    }

    public class MultiPaSetupRegisterPdt : MultiPaSetupOption
    {
        public override string HelpText => "Register PDT";
        public override ConsoleKey Key => ConsoleKey.P;

        public MultiPaSetupRegisterPdt(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config) : base(multiPaApi, config)
        {
        }

        public override void Invoke()
        {
            // The second argument is passed as 0, and unlike subscribe, neither the acronym nor
            // the language is sent.
            var result = _multiPaApi.RegisterPdt(_config.ApplicationGuid, 0);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine($"RegisterPdt(Guid: {_config.ApplicationGuid})");
            PrintResult(result);
        }
    }

    public class MultiPaSetupUnregisterPdt : MultiPaSetupOption
    {
        public override string HelpText => "Unregister PDT";
        public override ConsoleKey Key => ConsoleKey.R;

        public MultiPaSetupUnregisterPdt(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config) : base(multiPaApi, config)
        {
        }

        public override void Invoke()
        {
            var result = _multiPaApi.UnregisterPdt(_config.ApplicationGuid);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine($"UnregisterPdt(Guid: {_config.ApplicationGuid})");
            PrintResult(result);
        }
    }

    public class MultiPaSetupQueryCapabilities : MultiPaSetupOption
    {
        public override string HelpText => "Query capabilities";
        public override ConsoleKey Key => ConsoleKey.Q;

        public MultiPaSetupQueryCapabilities(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config) : base(multiPaApi, config)
        {
        }

        public override void Invoke()
        {
            // Two-pass query: the first call gets an empty array and a count of 0, and the API
            // reports through the ref count how many languages there are.
            uint[] supportedLanguages = new uint[0];
            ushort languageCount = 0;
            var result = _multiPaApi.QueryCapabilities(_config.ApplicationGuid, _config.ApplicationAcronym, ref languageCount, ref supportedLanguages);
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.WriteLine($"QueryCapabilities(Guid: {_config.ApplicationGuid}, LangCnt: {languageCount})");
            PrintResult(result);
            // A count of 0 after the first call ends the action here, with only the first status
            // printed.
            if (languageCount == 0)
            {
                return;
            }

            // The array is sized to the reported count and the same call is repeated to fill it; a
            // count of 3 gives a 3-element array.
            supportedLanguages = new uint[languageCount];
            result = _multiPaApi.QueryCapabilities(_config.ApplicationGuid, _config.ApplicationAcronym, ref languageCount, ref supportedLanguages);
            if (result == IntelMultiPaSetupErrorCodes.Success)
            {
                Console.WriteLine("List of supported languages:");
                foreach (uint language in supportedLanguages)
                {
                    // Each entry is treated as an LCID, printed in hex padded to six digits (1033
                    // prints as 0x000409) with the culture's English name; a value CultureInfo
                    // does not recognize throws here.
                    Console.WriteLine($"\t0x{language:X6} : {new CultureInfo((int)language).EnglishName}");
                }
                PrintResult(result);
            }
            else
            {
                // On failure the color and status are written directly rather than through
                // PrintResult, and the ResetColor below covers both branches.
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"Call exited with status: {result}");
            }
            Console.ResetColor();
        }
    }

    public class MultiPaSetupQueryCurrentLanguage : MultiPaSetupOption
    {
        public override string HelpText => "Query current language";
        public override ConsoleKey Key => ConsoleKey.C;

        public MultiPaSetupQueryCurrentLanguage(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config) : base(multiPaApi, config)
        {
        }

        public override void Invoke()
        {
            var language = new CultureInfo(_config.ApplicationLanguage);
            // currentLanguage starts as the configured culture's LCID and goes by ref, so the
            // printed value, shown in decimal, is whatever the API leaves in it; paCount works the
            // same way.
            uint currentLanguage = (uint)language.LCID;
            ushort paCount = 0;
            var result = _multiPaApi.QueryCurrentLanguage(_config.ApplicationGuid, ref currentLanguage, ref paCount);
            Console.WriteLine($"QueryCurrentLanguage(Guid: {_config.ApplicationGuid}, CurrentLanguage: {currentLanguage}, NumberOfActivePAs: {paCount})");
            PrintResult(result);
        }
    }

    public class MultiPaSetupChangeWorkingVendor : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Change working vendor";
        public override ConsoleKey Key => ConsoleKey.V;

        public MultiPaSetupChangeWorkingVendor(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config,
            WorkingMode workingMode, Action refreshDisplay)
            : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.WriteLine("Provide vendor code name (press Enter to submit):");
            // Validate calls itself until a non-blank line is read, so the refresh runs only once
            // a vendor has been stored.
            Validate(Console.ReadLine());
            _refreshDisplay();
        }

        private void Validate(string vendorCodeName)
        {
            if (string.IsNullOrWhiteSpace(vendorCodeName))
            {
                Console.ForegroundColor = ConsoleColor.Magenta;
                Console.WriteLine($"Working vendor can not be empty. Provide vendor code name:");
                Validate(Console.ReadLine());
                Console.ResetColor();
                return;
            }
            // The name is stored as typed, surrounding spaces included; it becomes the acronym
            // sent by subscribe and the capability query.
            _config.ApplicationAcronym = vendorCodeName;
        }
    }

    public class MultiPaSetupChangeWorkingLanguage : MultiPaSetupOption
    {
        /// <summary>
        /// Holds the candidate of the current Validate call; each recursive call overwrites it.
        /// </summary>
        private string _vendorLanguage;
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Change working language";
        public override ConsoleKey Key => ConsoleKey.L;

        public MultiPaSetupChangeWorkingLanguage(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config,
            WorkingMode workingMode, Action refreshDisplay)
            : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.WriteLine($"Provide language name in form xx-XX/xxXX:");
            Validate(Console.ReadLine());
            _refreshDisplay();
        }

        private void Validate(string vendorLanguage)
        {
            _vendorLanguage = vendorLanguage;
            // Only 4 or 5 non-blank characters go on; any other length, such as "en" or "en-US-x",
            // prompts again.
            if (string.IsNullOrWhiteSpace(_vendorLanguage) || _vendorLanguage.Length > 5 || _vendorLanguage.Length < 4)
            {
                Console.WriteLine("Bad input text format. Provide language name in form xx-XX/xxXX:");
                Validate(Console.ReadLine());
                return;
            }

            // A four-character entry gets a hyphen after two letters and is checked again as five:
            // "enUS" becomes "en-US".
            if (_vendorLanguage.Length == 4)
            {
                Validate(_vendorLanguage.Insert(2, "-"));
                return;
            }

            if (_vendorLanguage.Length == 5)
            {
                // The name must equal a specific culture's Name exactly, case included, so "en-US"
                // is accepted while "en-us" or "en_US" prompts again.
                if (CultureInfo.GetCultures(CultureTypes.SpecificCultures).Any(c => c.Name == _vendorLanguage))
                {
                    // vendorLanguage equals _vendorLanguage at this point, so the five-character
                    // name just checked is what gets stored.
                    _config.ApplicationLanguage = vendorLanguage;
                    return;
                }

                Console.WriteLine($"Unknown language. Provide correct language.");
                Validate(Console.ReadLine());
            }
        }

    }
}
