/*
 * Builds the console menu options for the current working mode, and defines the base class and
 * interface that every option shares. GetOptions picks the private builders that match the mode
 * and concatenates their lists. Each builder creates new option objects and passes them the
 * wrapper, config, save callback and refresh callback that GetOptions received. Each option
 * exposes a ConsoleKey, a help text, a flag for appearing in help and an Invoke action.
 * ApplicationOption.ToString turns the key and help text into a menu line.
 */
using System;
using System.Collections.Generic;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public static class ApplicationOptionsFactory
    {
        /// <summary>
        /// Each check tests the mode on its own, so the result is empty when no branch matches. For
        /// example, Advanced (1) matches no branch, and neither does MultiPa while config.UseNewApi
        /// is false.
        /// </summary>
        public static List<IApplicationOption> GetOptions(
            WorkingMode workingMode, 
            IWoVServiceApiWrapper wovApi, 
            IMultiPaSetupApiWrapper multiPaAPi, 
            RuntimeConfig config,
            Func<bool, List<byte>, string, string> saveStream,
            Action refreshDisplay)
        {
            List<IApplicationOption> applicationOptions = new List<IApplicationOption>();

            //add default options
            if (workingMode == WorkingMode.Default)
            {
                applicationOptions.AddRange(GetDefaultOptions(wovApi, config, saveStream));
            }

            //add wov options
            if (workingMode == WorkingMode.WovStream)
            {
                applicationOptions.AddRange(GetWovOptions(wovApi, config, saveStream, workingMode, refreshDisplay));
            }

            //add multipa options
            if (workingMode.HasFlag(WorkingMode.MultiPa) && config.UseNewApi)
            {
                applicationOptions.AddRange(GetMultiPaOptions(multiPaAPi, config, workingMode, refreshDisplay));
            }

            //add enrollment options
            if (workingMode == WorkingMode.Enrollment)
            {
                applicationOptions.AddRange(GetEnrollmentOptions(multiPaAPi, config, workingMode, refreshDisplay));
            }

            return applicationOptions;
        }

        /// <summary>
        /// The first eight entries of GetWovOptions are these same types in the same order.
        /// </summary>
        private static List<IApplicationOption> GetDefaultOptions(
            IWoVServiceApiWrapper wovApi, 
            RuntimeConfig config, 
            Func<bool, List<byte>, string, string> saveStream)
        {
            return new List<IApplicationOption>()
            {
                new WovGetStatusOption(wovApi, config),
                new WovFarfieldSingleOption(wovApi, config, saveStream),
                new WovFarfieldMultiOption(wovApi, config, saveStream),
                new StreamFarfiledOption(wovApi, config, saveStream),
                new WovUnregisterOption(wovApi, config),
                new StreamUnregisterOption(wovApi, config),
                new StreamStopOption(wovApi, config),
                new StreamSaveFarfield(wovApi, config, saveStream)
            };
        }

        private static List<IApplicationOption> GetMultiPaOptions(
            IMultiPaSetupApiWrapper multiPaApi, 
            RuntimeConfig config, 
            WorkingMode workingMode, 
            Action refreshDisplay)
        {
            return new List<IApplicationOption>()
            {
                new MultiPaSetupAssistantSubscribe(multiPaApi, config),
                new MultiPaSetupAssistantUnsubscribe(multiPaApi, config),
                new MultiPaSetupRegisterPdt(multiPaApi, config),
                new MultiPaSetupUnregisterPdt(multiPaApi, config),
                new MultiPaSetupQueryCapabilities(multiPaApi, config),
                new MultiPaSetupQueryCurrentLanguage(multiPaApi, config),
                new MultiPaSetupChangeWorkingVendor(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupChangeWorkingLanguage(multiPaApi, config, workingMode, refreshDisplay)
            };
        }

        /// <summary>
        /// Adds five options after the shared eight WoV options (keys M, Z, Add, Subtract and N).
        /// These five only edit the config and refresh the display.
        /// </summary>
        private static List<IApplicationOption> GetWovOptions(
            IWoVServiceApiWrapper wovApi, 
            RuntimeConfig config,
            Func<bool, List<byte>, string, string> saveStream, 
            WorkingMode workingMode, 
            Action refreshDisplay)
        {
            return new List<IApplicationOption>()
            {
                new WovGetStatusOption(wovApi, config),
                new WovFarfieldSingleOption(wovApi, config, saveStream),
                new WovFarfieldMultiOption(wovApi, config, saveStream),
                new StreamFarfiledOption(wovApi, config, saveStream),
                new WovUnregisterOption(wovApi, config),
                new StreamUnregisterOption(wovApi, config),
                new StreamStopOption(wovApi, config),
                new StreamSaveFarfield(wovApi, config, saveStream),
                new WovSelfRearmingOption(config, workingMode, refreshDisplay),
                new StreamAutoSaveOption(config, workingMode, refreshDisplay),
                new StreamTimeoutIncreaseOption(config, workingMode, refreshDisplay),
                new StreamTimeoutDecreaseOption(config, workingMode, refreshDisplay),
                new StreamMaxFileSizeOption(config, workingMode, refreshDisplay)
            };
        }

        private static List<IApplicationOption> GetEnrollmentOptions(
            IMultiPaSetupApiWrapper multiPaApi, 
            RuntimeConfig config, 
            WorkingMode workingMode, 
            Action refreshDisplay)
        {
            return new List<IApplicationOption>()
            {
                new MultiPaSetupQueryEnrollmentConfiguration(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupStartEnrollment(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupCompleteEnrollment(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupRemoveEnrollment(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupAddSpeakerModel(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupRemoveSpeakerModel(multiPaApi, config, workingMode, refreshDisplay),
                new MultiPaSetupChangeModelId(multiPaApi, config, workingMode, refreshDisplay)
            };
        }
    }

    /// <summary>
    /// Subclasses supply HelpText, Key and Invoke. They inherit a PrintInHelp of true and a
    /// ToString that formats the menu line.
    /// </summary>
    public abstract class ApplicationOption : IApplicationOption
    {
        public abstract string HelpText { get; }
        public abstract ConsoleKey Key { get; }
        public abstract void Invoke();

        /// <summary>
        /// StreamMaxFileSizeOption and the two timeout options override this to false.
        /// </summary>
        public virtual bool PrintInHelp
        {
            get { return true; }
        }

        public override string ToString()
        {
            var key = Key.ToString();

            // Digit keys are named D0 to D9, so D3 becomes "3" and the line reads "3 - Register
            // WoV Notification(Dingless, single shoot)". The plain key D has no digit after it and
            // stays "D". Replace removes every D in the name, not only the leading one.
            if (System.Text.RegularExpressions.Regex.Match(key, @"D\d").Success)
            {
                key = key.Replace("D", "");
            }

            return string.Format("{0} - {1}", key, HelpText);
        }
    }

    /// <summary>
    /// The type held by the factory's lists; ApplicationOption is its shown implementation.
    /// </summary>
    public interface IApplicationOption
    {
        string HelpText { get; }

        ConsoleKey Key { get; }

        bool PrintInHelp { get; }

        void Invoke();
    }
}
