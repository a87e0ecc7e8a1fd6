/*
 * Console output for the interactive menu: PrintHelp lists the registered options, adds a block
 * chosen by the working mode and ends with the function-key footer. PrintTwoColorText writes a
 * yellow label and a magenta value and leaves the color green, and the mode blocks build their
 * lines from it. PrintFooter resets the color at the end of the help. PrintMode shows the current
 * mode and clears the screen first unless told not to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using WoVClientApplication.ApplicationOptions;

namespace WoVClientApplication.Helpers
{
    internal static class ModePrinter
    {
        public static void PrintHelp(List<IApplicationOption> _registeredOptions, WorkingMode _workingMode,
            RuntimeConfig _config)
        {
            StringBuilder optionTextBuilder = new StringBuilder();
            // Only options whose PrintInHelp is true appear, one per line, each as its ToString
            // text, in list order.
            foreach (var option in _registeredOptions.Where(x => x.PrintInHelp))
            {
                optionTextBuilder.AppendLine(option.ToString());
            }

            Console.ForegroundColor = ConsoleColor.Green;

            Console.WriteLine();
            Console.Write(optionTextBuilder.ToString());

            // A mode not listed here gets no extra block, only the option list and the footer.
            switch (_workingMode)
            {
                case WorkingMode.Advanced:
                    PrintAdvancedModeOptions();
                    break;
                case WorkingMode.WovStream:
                    PrintWovModeOption(_config);
                    break;
                case WorkingMode.MultiPa:
                    PrintMultiPasModeOption(_config);
                    break;
                case WorkingMode.Enrollment:
                    PrintEnrollmentModeOption(_config);
                    break;
            }


            PrintFooter();
        }


        public static void PrintMode(WorkingMode workingMode, bool clearScreen = true)
        {
            if (clearScreen)
            {
                Console.Clear();
            }
            Console.ForegroundColor = ConsoleColor.Green;
            // The color is reset right after, so only the mode line is green.
            Console.WriteLine($"Current mode: {workingMode.ToString()}");
            Console.ResetColor();
        }
        public static void PrintTwoColorText(string yellowText, string magentaText)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.Write(yellowText);
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.WriteLine(magentaText);
            // Ends on green rather than resetting, so later text comes out green until something
            // else sets the color.
            Console.ForegroundColor = ConsoleColor.Green;
        }
        private static void PrintFooter()
        {
            Console.ForegroundColor = ConsoleColor.Green;

            Console.WriteLine("----------------------===========----------------------");
            Console.WriteLine("F1 - Prints this help message");
            Console.WriteLine("F9 - Enable silent mode: printing status messages disabled");
            Console.WriteLine("F10 - Disable silent mode: printing status messages enabled (default)");
            Console.WriteLine("----------------------===========----------------------");
            Console.WriteLine();

            Console.ResetColor();
        }

        private static void PrintMultiPasModeOption(RuntimeConfig _config)
        {
            Console.WriteLine("----------------------===========----------------------");
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("Runtime options:");

            PrintTwoColorText("Vendor: ", _config.ApplicationAcronym);
            Console.ForegroundColor = ConsoleColor.Yellow;
            // The stored language is turned back into a CultureInfo so its canonical name is
            // shown; a name CultureInfo rejects throws here and stops the help output.
            var language = new CultureInfo(_config.ApplicationLanguage);
            PrintTwoColorText("Language: ", language.Name);
        }

        private static void PrintWovModeOption(RuntimeConfig _config)
        {
            Console.WriteLine();
            Console.WriteLine("+/- - increment/decrement self-rearm timeout");
            Console.WriteLine("N - set max file length in seconds");
            Console.WriteLine("Runtime options:");
            Console.WriteLine("-------------------------------------------------------");
            Console.ForegroundColor = ConsoleColor.Yellow;
            // Each flag prints as Enabled or Disabled, and the numbers use their default ToString.
            PrintTwoColorText("Self rearming mode: ", _config.SelfRearmModeEnabled ? "Enabled" : "Disabled");
            PrintTwoColorText("Save file on self-rearm: ", _config.SaveFileOnSaveRearm ? "Enabled" : "Disabled");
            PrintTwoColorText("Self rearm timeout [ms]: ", _config.RearmTimeoutInMs.ToString());
            PrintTwoColorText("Max file size (in seconds): ", _config.MaxFileSizeInSec.ToString());
        }

        private static void PrintEnrollmentModeOption(RuntimeConfig _config)
        {
            Console.WriteLine("-------------------------------------------------------");
            Console.WriteLine("Runtime options:");
            // A null SelectedModel prints "Not selected" instead of an id.
            PrintTwoColorText("Model id: ", _config.EnrollmentHandle.SelectedModel == null ? "Not selected" : $"{_config.EnrollmentHandle.SelectedModel.Id}");
            Console.WriteLine("-------------------------------------------------------");
            Console.WriteLine("Speaker models:");
            // An empty list prints a single "No speaker models" line; otherwise each model shows
            // as "[id] : [Added]" with both values in brackets.
            if (_config.EnrollmentHandle.SpeakerModels.Count > 0)
            {
                foreach (var model in _config.EnrollmentHandle.SpeakerModels)
                {
                    PrintTwoColorText($"[{model.Id}] : ", $"[{model.Added}]");
                }
            }
            else
            {
                PrintTwoColorText(string.Empty, "No speaker models");
            }

        }

        private static void PrintAdvancedModeOptions()
        {
            Console.WriteLine("F2 - Wov stream options");
            Console.WriteLine("F3 - MultiPa options");
            Console.WriteLine("F4 - Enrollment options");
        } 
    }
}
