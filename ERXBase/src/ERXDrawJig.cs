/*
 * Runs a multi-step interactive drag from an ordered list of ERXJigStepBase steps, handing the
 * current step every WorldDraw and Sampler callback. Steps are added with AddStep, Initialize
 * makes the first one current, and Run calls Editor.Drag repeatedly. Run moves forward or back
 * through the list until the current step is cleared. Every change of step stops the old step
 * before starting the new one.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using System.Collections.Generic;
using Teigha.GraphicsInterface;

namespace ERXBase
{
    public class ERXDrawJig : DrawJig
    {
        private List<ERXJigStepBase> m_LstSteps = new List<ERXJigStepBase>();

        public ERXDrawJig()
        {
        }

        ~ERXDrawJig()
        {
        }

        public ERXJigStepBase CurrentStep { get; protected set; }

        /// <summary>
        /// If the step throws, the exception is written to the command line and the method still
        /// returns true.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            bool flag = true;
            try
            {
                if (this.CurrentStep != null)
                    flag = this.CurrentStep.WorldDraw(draw);
            }
            catch (System.Exception ex)
            {
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("WorldDraw " + ex.ToString());
            }
            return flag;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // With no current step, the jig reports no change, so nothing is redrawn.
            SamplerStatus samplerStatus = SamplerStatus.NoChange;
            if (this.CurrentStep != null)
                samplerStatus = this.CurrentStep.Sampler(prompts);
            return samplerStatus;
        }

        /// <summary>
        /// If the same step is added twice, the first position is returned, and stepping resumes
        /// from that position.
        /// </summary>
        public int AddStep(ERXJigStepBase st)
        {
            this.m_LstSteps.Add(st);
            return this.m_LstSteps.IndexOf(st);
        }

        public bool IncrementStep()
        {
            return this.SetCurrentStepActual(this.m_LstSteps.IndexOf(this.CurrentStep) + 1);
        }

        public bool DecrementStep()
        {
            return this.SetCurrentStepActual(this.m_LstSteps.IndexOf(this.CurrentStep) - 1);
        }

        /// <summary>
        /// Stops the current step, then starts the step at index. An index of -1, or one at or past
        /// the end, clears CurrentStep and returns false, which ends Run. Example: with three
        /// steps, OK on the last step computes index 3 and ends the jig; Cancel on the first step
        /// computes -1.
        /// </summary>
        private bool SetCurrentStepActual(int index)
        {
            if (this.CurrentStep != null)
                this.CurrentStep.Stop();
            bool flag = index != -1 && index < this.m_LstSteps.Count;
            if (flag)
            {
                this.CurrentStep = this.m_LstSteps[index];
                this.CurrentStep.Start();
                return flag;
            }
            this.CurrentStep = null;
            return flag;
        }

        /// <summary>
        /// Needs at least one added step; an empty list throws here.
        /// </summary>
        public void Initialize()
        {
            this.CurrentStep = this.m_LstSteps[0];
            this.CurrentStep.Start();
        }

        /// <summary>
        /// OK moves forward and Cancel moves back; any other status repeats the current step.
        /// Returns the last drag status, or Error when a step throws.
        /// </summary>
        public PromptStatus Run(Editor ed)
        {
            PromptStatus promptStatus = PromptStatus.None;
            try
            {
                do
                {
                    PromptResult promptResult = ed.Drag(this);
                    if (promptResult.Status == PromptStatus.OK)
                        this.IncrementStep();
                    else if (promptResult.Status == PromptStatus.Cancel)
                        this.DecrementStep();
                    promptStatus = promptResult.Status;
                }
                while (this.CurrentStep != null);
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage(ex.ToString());
                promptStatus = PromptStatus.Error;
            }
            return promptStatus;
        }
    }
}
