/*
 * Console menu actions for speaker enrollment, each bound to one key and run through Invoke. Every
 * action works on the enrollment handle kept in the RuntimeConfig passed to the MultiPaSetupOption
 * base, so the state one action leaves is what the next one sees. Start enrolls the model not yet
 * completed, Complete finishes it and has the handle create a new one, and the remove, add, delete
 * and change-id actions go through the handle and report an EnrollmentErrorCode. After a change
 * succeeds, each mutating action calls the refreshDisplay delegate supplied by its creator; on
 * failure it prints a message and leaves the display as it was.
 */
using System;
using WoVClientApplication.Helpers;
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public class MultiPaSetupQueryEnrollmentConfiguration : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Query enrollment configuration";
        public override ConsoleKey Key => ConsoleKey.Q;

        public MultiPaSetupQueryEnrollmentConfiguration(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.WriteLine();
            // Only prints the handle's enrollment configuration and changes no state, so no
            // refresh is called.
            _config.EnrollmentHandle.ShowEnrollmentConfiguration();
        }
    }

    public class MultiPaSetupStartEnrollment : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Start enrollment";
        public override ConsoleKey Key => ConsoleKey.S;

        public MultiPaSetupStartEnrollment(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.WriteLine();
            // Enroll runs only while the pending model's status differs from Successful; a model
            // that already enrolled must be completed (key C) first, so the message below is shown
            // instead.
            if (_config.EnrollmentHandle.NotCompletedSpeakerModel.GetEnrollmentStatus() != EnrollmentStatus.Successful)
            {
                _config.EnrollmentHandle.NotCompletedSpeakerModel.Enroll();
                // The refresh runs after Enroll returns, and the early return keeps the message
                // below from printing.
                _refreshDisplay();
                return;
            }
            ModePrinter.PrintTwoColorText("Enrollment is finished. First to complete current process.", string.Empty);
        }
    }

    public class MultiPaSetupCompleteEnrollment : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Complete enrollment";
        public override ConsoleKey Key => ConsoleKey.C;

        public MultiPaSetupCompleteEnrollment(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            // Neither branch resets the color, and PrintTwoColorText also ends on green, so the
            // console stays green after this action.
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine();
            // On false, only the hint below is printed and no new speaker model is created.
            if (_config.EnrollmentHandle.NotCompletedSpeakerModel.CompleteEnrollment())
            {
                // On success the display is refreshed first, and only then does the handle create
                // a new speaker model.
                _refreshDisplay();
                _config.EnrollmentHandle.CreateNewSpeakerModel();
                return;
            }
            ModePrinter.PrintTwoColorText("First to complete enrollment process.", string.Empty);
        }
    }

    public class MultiPaSetupRemoveEnrollment : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Remove enrollment";
        public override ConsoleKey Key => ConsoleKey.R;

        public MultiPaSetupRemoveEnrollment(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config,
            WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine();
            // DoModelAction receives RemoveEnrollment as a delegate and returns its
            // EnrollmentErrorCode; Add and Remove speaker model below use the same pattern with
            // another handle method.
            var result = _config.EnrollmentHandle.DoModelAction(_config.EnrollmentHandle.RemoveEnrollment);
            // Any code other than MultiPaSuccess is printed by its enum name and the refresh is
            // skipped, so the screen keeps showing the earlier state.
            if (result != EnrollmentErrorCode.MultiPaSuccess)
            {
                ModePrinter.PrintTwoColorText("Cannot remove enrollment: ", $"{result}");
                return;
            }
            _refreshDisplay();
        }
    }

    public class MultiPaSetupAddSpeakerModel : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Add speaker model";
        public override ConsoleKey Key => ConsoleKey.A;

        public MultiPaSetupAddSpeakerModel(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config,
            WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine();
            Console.WriteLine("Add speaker model by id.");
            // Same flow as Remove enrollment, with AddSpeakerModel as the action; the prompt above
            // is the only extra output.
            var result = _config.EnrollmentHandle.DoModelAction(_config.EnrollmentHandle.AddSpeakerModel);
            if (result != EnrollmentErrorCode.MultiPaSuccess)
            {
                ModePrinter.PrintTwoColorText("Cannot add model: ", $"{result}");
                return;
            }
            _refreshDisplay();
        }
    }


    public class MultiPaSetupRemoveSpeakerModel : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Remove speaker model";
        public override ConsoleKey Key => ConsoleKey.D;

        public MultiPaSetupRemoveSpeakerModel(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config, WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine();
            // Uses the delegate path like Add, bound to key D because R already belongs to Remove
            // enrollment in this group.
            var result = _config.EnrollmentHandle.DoModelAction(_config.EnrollmentHandle.RemoveSpeakerModel);
            if (result != EnrollmentErrorCode.MultiPaSuccess)
            {
                ModePrinter.PrintTwoColorText("Cannot remove model: ", $"{result}");
                return;
            }
            _refreshDisplay();
        }
    }

    public class MultiPaSetupChangeModelId : MultiPaSetupOption
    {
        private readonly WorkingMode _workingMode;
        private readonly Action _refreshDisplay;
        public override string HelpText => "Change model id";
        public override ConsoleKey Key => ConsoleKey.I;

        public MultiPaSetupChangeModelId(IMultiPaSetupApiWrapper multiPaApi, RuntimeConfig config,
            WorkingMode workingMode, Action refreshDisplay) : base(multiPaApi, config)
        {
            _workingMode = workingMode;
            _refreshDisplay = refreshDisplay;
        }

        public override void Invoke()
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine();
            // ChangeModel is called directly rather than through DoModelAction, but its result is
            // handled the same way: print the code and return on failure, refresh on
            // MultiPaSuccess.
            var result = _config.EnrollmentHandle.ChangeModel();
            if (result != EnrollmentErrorCode.MultiPaSuccess)
            {
                ModePrinter.PrintTwoColorText("Cannot change model: ", $"{result}");
                return;
            }
            _refreshDisplay();
        }
    }
}
