/*
 * Tracks speaker enrollment at the console. Each SpeakerModel owns an EnrollmentProcess of six
 * alternating steps, and EnrollmentHelper keeps a list of models with one unfinished model at its
 * end and lets the user pick a created model by id. A model counts as created only after its
 * process succeeds and CompleteEnrollment is called, and only created models are listed or
 * selectable. Steps keep their status between runs, so starting enrollment again resumes at the
 * first step not yet successful. All prompts read keys or lines directly from the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WoVClientApplication.Helpers
{
    /// <summary>
    /// Common enrollment step class
    /// </summary>
    abstract class EnrollmentStep
    {
        /// <summary>
        /// Return current status
        /// </summary>
        public EnrollmentStatus Status { get; protected set; }
        
        /// <summary>
        /// Return last pressed key
        /// </summary>
        public ConsoleKey PressedKey { get; protected set; }
        
        /// <summary>
        /// Common console messages
        /// </summary>
        protected string m_stepMessage = string.Empty;

        /// <summary>
        /// Print current status colored text
        /// </summary>
        public void PrintStepStatus()
        {
            // Shows the step label and its current status value in two colours; Status is the
            // default enum value until Proceed first runs.
            ModePrinter.PrintTwoColorText($"{m_stepMessage}: ", $"{Status}");
        }

        /// <summary>
        /// Do action on step
        /// </summary>
        public abstract void Proceed();

        /// <summary>
        /// Return class contents
        /// </summary>
        /// <returns>Step message</returns>
        public override string ToString()
        {
            return m_stepMessage;
        }
    }

    /// <summary>
    /// Step for key pression with command
    /// </summary>
    class EnrollmentPhraseWithCommandStep : EnrollmentStep
    {
        public EnrollmentPhraseWithCommandStep()
        {
            m_stepMessage = "Key phrase plus command";
        }

        /// <summary>
        /// Do defined step, initially 'E' key is required as it confirms end of speech.
        /// </summary>
        public override void Proceed()
        {
            // Loops over keys. E marks success and returns. C ends the loop with Status still
            // Started and PressedKey set to C, which StartEnrollment treats as cancel. Any other
            // key is ignored.
            Status = EnrollmentStatus.Started;

            Console.WriteLine();
            Console.WriteLine($"{m_stepMessage}. Press 'E' to indicate end of speech...");

            do
            {
                PressedKey = Console.ReadKey(true).Key;

                if (PressedKey == ConsoleKey.E)
                {
                    Status = EnrollmentStatus.Successful;
                    return;
                }
            } while (PressedKey != ConsoleKey.C);
        }
    }

    /// <summary>
    /// Step for key pression only
    /// </summary>
    class EnrollmentOnlyPhraseStep : EnrollmentStep
    {
        public EnrollmentOnlyPhraseStep()
        {
            m_stepMessage = "Just a key phrase";
        }

        /// <summary>
        /// Prints message to console and sets status, no user interaction required
        /// </summary>
        public override void Proceed()
        {
            Console.WriteLine();
            // Status passes through Started straight to Successful, so this step always succeeds
            // the first time it runs and is then skipped.
            Status = EnrollmentStatus.Started;
            Console.WriteLine($"{m_stepMessage}...");
            Status = EnrollmentStatus.Successful;
        }
    }

    /// <summary>
    /// Process step for enrollment
    /// </summary>
    class EnrollmentProcess
    {
        /// <summary>
        /// Current process status
        /// </summary>
        public EnrollmentStatus Status;
        
        /// <summary>
        /// Remembers all steps
        /// </summary>
        private List<EnrollmentStep> m_enrollmentSteps = new List<EnrollmentStep>();

        /// <summary>
        /// Three pairs of a command step followed by a phrase-only step; this order sets both the
        /// prompt order and the 0 to 5 numbering in the printout.
        /// </summary>
        public EnrollmentProcess()
        {
            m_enrollmentSteps.Add(new EnrollmentPhraseWithCommandStep());
            m_enrollmentSteps.Add(new EnrollmentOnlyPhraseStep());

            m_enrollmentSteps.Add(new EnrollmentPhraseWithCommandStep());
            m_enrollmentSteps.Add(new EnrollmentOnlyPhraseStep());

            m_enrollmentSteps.Add(new EnrollmentPhraseWithCommandStep());
            m_enrollmentSteps.Add(new EnrollmentOnlyPhraseStep());
        }

        /// <summary>
        /// Print all step statuses and progress bar
        /// </summary>
        public void PrintEnrollmentConfiguration()
        {
            Console.ForegroundColor = ConsoleColor.Green;
            
            foreach(var step in m_enrollmentSteps)
            {
                // IndexOf finds each step's position because every entry is a distinct instance;
                // numbering starts at 0.
                Console.Write($"{m_enrollmentSteps.IndexOf(step)}. ");
                step.PrintStepStatus();
            }

            ModePrinter.PrintTwoColorText("Enrollment status: ", $"{Status}");

            Console.WriteLine();
        }

        /// <summary>
        /// Start enrollment process. Implements algorithm which should be performed during this scenario.
        /// </summary>
        public void StartEnrollment()
        {
            // Status is set to Started on every call and becomes Successful only when all six
            // steps have succeeded. C during a command step returns at once, leaving Status
            // Started and the remaining steps for a later call. For example, E on step 0 and C on
            // step 2 leave steps 0 and 1 Successful and step 2 Started.
            Status = EnrollmentStatus.Started;

            PrintHelp();

            foreach (var step in m_enrollmentSteps)
            {
                if (step.Status != EnrollmentStatus.Successful)
                {
                    step.Proceed();

                    if (step.PressedKey == ConsoleKey.C)
                    {
                        return;
                    }
                }
            }

            // The loop ends without returning only when no step was cancelled, and every step that
            // runs is then successful, so this check holds whenever it is reached.
            if (m_enrollmentSteps.All(step => step.Status == EnrollmentStatus.Successful))
            {
                Status = EnrollmentStatus.Successful;
            }

            Console.WriteLine();
            Console.WriteLine("All required phrases successfully processed - press 'C' to end enrollment process");

            ConsoleKeyInfo consoleKeyInfoOut;
            // Waits for C whatever the outcome, so the call does not return until the user
            // confirms.
            do
            {
                consoleKeyInfoOut = Console.ReadKey(true);
            } while (consoleKeyInfoOut.Key != ConsoleKey.C);
        }

        /// <summary>
        /// Print enrollment dedicated help - available keys and their purpose
        /// </summary>
        private void PrintHelp()
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("Read requested command:");
            Console.WriteLine("- For “Key phrase plus command” press “E” to indicate end of speech.");
            Console.WriteLine("- For “Just a key phrase”, say predefined key phrase.");
            Console.WriteLine("- Repeat on failure.");
            Console.WriteLine("- Press “C” when all required phrases successfully processed or to quit enrollment.");
            Console.WriteLine();
        }
    }

    /// <summary>
    /// EnrollmentHelper sets Id and Added; Created changes only in CompleteEnrollment and, once
    /// true, stays true.
    /// </summary>
    public class SpeakerModel
    {
        public int Id { get; internal set; }

        public bool Added { get; internal set; }

        public bool Created { get; private set; }

        private EnrollmentProcess m_enrollmentProcess = new EnrollmentProcess();

        /// <summary>
        /// Enroll speaker
        /// </summary>
        public void Enroll()
        {
            m_enrollmentProcess.StartEnrollment();
        }

        /// <summary>
        /// Complete enrollment algorithm - after successful speaker model creation model might be added to use
        /// </summary>
        public bool CompleteEnrollment()
        {
            // If the process has not succeeded, Created keeps its earlier value, and that value is
            // returned.
            if (m_enrollmentProcess.Status == EnrollmentStatus.Successful)
            {
                Created = true;
            }

            return Created;
        }

        /// <summary>
        /// Print enrollment stuff to console
        /// </summary>
        public void ShowConfiguration()
        {
            m_enrollmentProcess.PrintEnrollmentConfiguration();
        }

        /// <summary>
        /// Current speaker enrollment process status
        /// </summary>
        public EnrollmentStatus GetEnrollmentStatus()
        {
            return m_enrollmentProcess.Status;
        }
    }

    public class EnrollmentHelper
    {
        /// <summary>
        /// Builds a new list on each read that holds only created models, so changes to the
        /// returned list don't affect the helper.
        /// </summary>
        public List<SpeakerModel> SpeakerModels => m_speakerModels?.Where(model => model.Created).ToList();

        /// <summary>
        /// Last speaker model, a new one is created first when the last one is already completed
        /// </summary>
        public SpeakerModel NotCompletedSpeakerModel
        {
            // A model is appended only when the last one is already created, so repeated reads
            // return the same unfinished model until it is completed.
            get
            {
                CreateNewSpeakerModel();
                return m_speakerModels.Last();
            }
        }

        /// <summary>
        /// Set by ChangeModel and cleared by RemoveEnrollment; DoModelAction refuses to run while
        /// it is null.
        /// </summary>
        public SpeakerModel SelectedModel;

        private List<SpeakerModel> m_speakerModels = new List<SpeakerModel>();

        public EnrollmentHelper()
        {
            CreateNewSpeakerModel();
        }

        /// <summary>
        /// Shows enrollment info for last speaker model
        /// </summary>
        public void ShowEnrollmentConfiguration()
        {
            m_speakerModels?.Last().ShowConfiguration();
        }

        /// <summary>
        /// Create NEW speaker model if last one is successfully created
        /// </summary>
        public void CreateNewSpeakerModel()
        {
            // The first model gets id 0, and later ones get the highest existing id plus 1, so
            // with ids 0 and 2 the next is 3. If the list is emptied, numbering starts again at 0.
            if (m_speakerModels?.Count == 0)
            {
                m_speakerModels?.Add(new SpeakerModel { Id = 0 });
                return;
            }
            
            if (m_speakerModels.Last().Created)
            {
                m_speakerModels?.Add(new SpeakerModel { Id = m_speakerModels.Select(model => model.Id).Max() + 1 });
            }
        }

        /// <summary>
        /// Remove speaker model, dedicated for outside usage
        /// </summary>
        public void RemoveEnrollment(SpeakerModel _model)
        {
            // SelectedModel is cleared whichever model is removed, so a new selection is needed
            // afterwards.
            m_speakerModels.Remove(_model);
            SelectedModel = null;
        }

        /// <summary>
        /// Add speaker model to use
        /// </summary>
        public void AddSpeakerModel(SpeakerModel _model)
        {
            // The model must be in the list; First throws InvalidOperationException otherwise.
            m_speakerModels.First(model => model == _model).Added = true;
        }

        /// <summary>
        /// Remove speaker model from use, dedicated for outside usage
        /// </summary>
        public void RemoveSpeakerModel(SpeakerModel _model)
        {
            _model.Added = false;
        }

        /// <summary>
        /// Change current working model, return error code depending on user potential user interaction
        /// </summary>
        /// <returns>Error code</returns>
        public EnrollmentErrorCode ChangeModel()
        {
            // SelectedModel changes only when the returned code is success; on any error the
            // earlier selection stays.
            var modelId = -1;
            var result = GetModelId(out modelId);
            if (result == EnrollmentErrorCode.MultiPaSuccess)
            {
                SelectedModel = m_speakerModels.First(model => model.Id == modelId);   
            }

            return result;
        }

        /// <summary>
        /// Perform outside action on speaker model, mostly dedicated for Delegate invocation
        /// </summary>
        public EnrollmentErrorCode DoModelAction(ModelAction _action)
        {
            // Any exception thrown by the action becomes EnrollmentUnkownException, and success is
            // reported with the MultiPaSuccess code used by the other checks.
            if (SelectedModel == null)
            {
                return EnrollmentErrorCode.EnrollmentNotSelectedModel;
            }

            try
            {
                _action.Invoke(SelectedModel);
            }
            catch
            {
                return EnrollmentErrorCode.EnrollmentUnkownException;
            }

            return EnrollmentErrorCode.MultiPaSuccess;
        }

        /// <summary>
        /// Model id prompt to user, return EnrollmentErrorCode and model id
        /// </summary>
        /// <param name="_modelId">Potential model id</param>
        /// <returns>Error code</returns>
        private EnrollmentErrorCode GetModelId(out int _modelId)
        {
            // Checks for created models before prompting. Non-numeric input gives the format
            // error, and an id that isn't a created model gives not-found. For example, with
            // models 0 and 1 created, typing 2 returns MultiPaSidModelNotFound with _modelId set
            // to 2.
            Console.ForegroundColor = ConsoleColor.Green;
            _modelId = -1;

            if (SpeakerModels.Count == 0)
            {
                ModePrinter.PrintTwoColorText("No speaker models", string.Empty);
                return EnrollmentErrorCode.EnrollmentSpeakersEmptyList;
            }
            
            Console.WriteLine("Select model id");
            Console.Write(">> ");
            try
            {
                _modelId = int.Parse(Console.ReadLine());
            }
            catch
            {
                return EnrollmentErrorCode.EnrollmentFormatException;
            }

            // The out parameter is copied to a local because a lambda cannot capture an out
            // parameter.
            var id = _modelId;
            if (!SpeakerModels.Any(model => model.Id == id))
            {
                return EnrollmentErrorCode.MultiPaSidModelNotFound;
            }

            return EnrollmentErrorCode.MultiPaSuccess;
        }
    }
}
