/*
 * Enrollment mode's options over EnrollmentHelper, as far as they run without a console: a
 * recorded enrollment is stood in for by marking the unfinished model's process successful.
 */
using System;
using System.Linq;
using System.Reflection;
using WoVClientApplication.ApplicationOptions;
using WoVClientApplication.Helpers;
using Xunit;

namespace WoVClientApplication.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own RuntimeConfig
    /// and a refresh count of zero.
    /// </summary>
    public class EnrollmentTests
    {
        private readonly RuntimeConfig _config = new RuntimeConfig(Guid.NewGuid());
        /// <summary>
        /// Counts calls of the refresh callback handed to the options; the refusal test expects it
        /// to stay at zero.
        /// </summary>
        private int _refreshes;

        /// <summary>
        /// Builds the enrollment options anew on each call and invokes the one option bound to the
        /// key, with its console output captured and the given text fed as console input. Single
        /// throws if the key has no option or more than one.
        /// </summary>
        private string Press(ConsoleKey key, string input = null)
        {
            var options = ApplicationOptionsFactory.GetOptions(WorkingMode.Enrollment, null, null, _config, null, () => _refreshes++);
            return ConsoleOutput.Capture(options.Single(option => option.Key == key).Invoke, input);
        }

        /// <summary>
        /// Stands in for a recorded enrollment. It sets the Status field of the model's private
        /// enrollment process to Successful by reflection, so that completion accepts the
        /// unfinished model. This breaks if the field is renamed.
        /// </summary>
        private void MarkEnrolled()
        {
            var model = _config.EnrollmentHandle.NotCompletedSpeakerModel;
            var process = typeof(SpeakerModel).GetField("m_enrollmentProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model);
            process.GetType().GetField("Status").SetValue(process, EnrollmentStatus.Successful);
        }

        [Fact]
        public void WithoutCreatedModelsSelectionCompletionAndModelActionsAreRefused()
        {
            // Before any completion only the unfinished model 0 is listed, and it has not been
            // started.
            Assert.Contains("0. Key phrase plus command: NotStarted", Press(ConsoleKey.Q));
            Assert.Contains("Cannot change model: EnrollmentSpeakersEmptyList", Press(ConsoleKey.I));
            Assert.Contains("Cannot add model: EnrollmentNotSelectedModel", Press(ConsoleKey.A));
            Assert.Contains("Cannot remove model: EnrollmentNotSelectedModel", Press(ConsoleKey.D));
            Assert.Contains("Cannot remove enrollment: EnrollmentNotSelectedModel", Press(ConsoleKey.R));
            // Completion is refused while the process of the unfinished model has not succeeded.
            Assert.Contains("First to complete enrollment process.", Press(ConsoleKey.C));
            Assert.Equal(0, _refreshes);
        }

        [Fact]
        public void CompletedModelsAreNumberedSelectedAddedRemovedAndDeleted()
        {
            MarkEnrolled();
            // Once the process has succeeded, starting it again is refused until the model is
            // completed.
            Assert.Contains("Enrollment is finished. First to complete current process.", Press(ConsoleKey.S));
            Press(ConsoleKey.C);
            MarkEnrolled();
            Press(ConsoleKey.C);
            // Each completion moves the unfinished model into SpeakerModels, so two completions
            // give ids 0 and 1.
            Assert.Equal(new[] { 0, 1 }, _config.EnrollmentHandle.SpeakerModels.Select(model => model.Id));

            Assert.Contains("Cannot change model: EnrollmentFormatException", Press(ConsoleKey.I, "x\n"));
            // "x" is not a number, and 2 is not among the completed models 0 and 1, so both are
            // refused with different codes.
            Assert.Contains("Cannot change model: MultiPaSidModelNotFound", Press(ConsoleKey.I, "2\n"));
            Press(ConsoleKey.I, "1\n");
            var selected = _config.EnrollmentHandle.SelectedModel;
            Assert.Equal(1, selected.Id);
            Press(ConsoleKey.A);
            Assert.True(selected.Added);
            Press(ConsoleKey.D);
            Assert.False(selected.Added);
            Press(ConsoleKey.R);
            // Removing the enrollment also clears the selection.
            Assert.Null(_config.EnrollmentHandle.SelectedModel);

            MarkEnrolled();
            Press(ConsoleKey.C);
            // Ids are not reused: after model 1 is removed, the next completion keeps id 2 and the
            // new unfinished model gets 3.
            Assert.Equal(new[] { 0, 2 }, _config.EnrollmentHandle.SpeakerModels.Select(model => model.Id));
            Assert.Equal(3, _config.EnrollmentHandle.NotCompletedSpeakerModel.Id);
        }
    }
}
