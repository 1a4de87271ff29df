/*
 * Holds wizard steps by string key and links each added step to the collection's wizard. Add
 * writes the key onto the step, may make the key the wizard's FirstStep, then raises StepAdded.
 * Remove finds the step by key, or by the key stored on the step, and raises StepRemoved only when
 * an entry was removed. Dispose disposes every stored step before clearing the collection. The two
 * event-argument classes carry the affected step to handlers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    public class StepDictionary : DictionaryBase, IDisposable
    {
        /// <summary>
        /// Set once; see the Wizard setter's rule.
        /// </summary>
        private Wizard _wizard;
        public event StepEventHandler StepAdded;
        protected virtual void OnStepAdded(StepEventArgs e)
        {
            if (this.StepAdded != null)
                this.StepAdded(this, e);
        }
        public event StepEventHandler StepRemoved;
        protected virtual void OnStepRemoved(StepEventArgs e)
        {
            if (this.StepRemoved != null)
                this.StepRemoved(this, e);
        }
        public StepDictionary()
        {
        }
        public StepDictionary(Wizard wizard)
        {
            this.Wizard = wizard;
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Clear goes through DictionaryBase rather than Remove, so disposing raises no StepRemoved
        /// events.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (WizardStep step in this.Values)
                {
                    step.Dispose();
                }
                this.Clear();
            }
        }
        /// <summary>
        /// A missing key returns null. The setter writes straight to the table, so it skips the key
        /// and wizard stamping and the StepAdded event that Add performs.
        /// </summary>
        public WizardStep this[string key]
        {
            get
            {
                return this.Dictionary[key] as WizardStep;
            }
            set
            {
                this.Dictionary[key] = value;
            }
        }
        public Wizard Wizard
        {
            get
            {
                return _wizard;
            }
            set
            {
                // The first assignment and a reassignment of the same instance pass. Any other
                // value throws, including null once a wizard is set.
                if (_wizard != null && (object)_wizard != (object)value)
                {
                    throw new InvalidOperationException("The wizard has already been assigned to the dictionary.");
                }
                _wizard = value;
            }
        }
        public void Add(string key, WizardStep step)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }
            // Dictionary.Add throws on a duplicate key before the step is touched, so a rejected
            // step keeps its old Wizard and Key.
            this.Dictionary.Add(key, step);
            // Reads this.Wizard, so a dictionary built without a wizard skips the FirstStep
            // update below.
            step.Wizard = this.Wizard;
            step.Key = key;
            // If FirstStep is null, every Add sets it. If FirstStep is "", only the first entry
            // counts: with an empty collection, adding "intro" makes Count 1, so FirstStep becomes
            // "intro".
            if (this.Wizard != null && (this.Wizard.FirstStep == null || (this.Wizard.FirstStep == "" && this.Count == 1)))
            {
                this.Wizard.FirstStep = key;
            }
            OnStepAdded(new StepEventArgs(step));
        }
        public void Add(string key, WizardStep step, string nextStep, string previousStep)
        {
            Add(key, step);
            // These are set after Add returns, so StepAdded handlers see the step before NextStep
            // and PreviousStep are assigned.
            step.NextStep = nextStep;
            step.PreviousStep = previousStep;
        }
        public void Add(string key, WizardStep step, string nextStep)
        {
            Add(key, step);
            step.NextStep = nextStep;
            // Uses the literal "AUTO" in place of a caller-supplied previous step.
            step.PreviousStep = "AUTO";
        }
        public void Remove(string key)
        {
            WizardStep step = this[key];
            // An unknown key removes nothing and raises no event.
            if (step != null)
            {
                this.Dictionary.Remove(key);
                OnStepRemoved(new StepEventArgs(step));
            }
        }
        public void Remove(WizardStep step)
        {
            // This uses the Key stored on the step. It removes whatever entry sits under that key,
            // and a null step throws inside KeyOf.
            string key = KeyOf(step);
            if (key != null)
            {
                this.Remove(key);
            }
        }
        public bool Contains(string key)
        {
            if (key == null)
            {
                return false;
            }
            return this.Dictionary.Contains(key);
        }
        public bool Contains(WizardStep step)
        {
            if (step == null)
            {
                return false;
            }
            // ContainsValue checks the stored values one by one.
            return this.InnerHashtable.ContainsValue(step);
        }
        public string KeyOf(WizardStep step)
        {
            return step.Key;
        }
        public ICollection Values
        {
            get
            {
                return this.Dictionary.Values;
            }
        }
        public ICollection Keys
        {
            get
            {
                return this.Dictionary.Keys;
            }
        }
    }
    public class StepEventArgs : EventArgs
    {
        private WizardStep _step;
        public StepEventArgs(WizardStep step)
        {
            _step = step;
        }
        public WizardStep Step
        {
            get
            {
                return _step;
            }
        }
    }
    /// <summary>
    /// Handlers can set Cancel to tell the raiser to stop the step change.
    /// </summary>
    public class CancelStepEventArgs : CancelEventArgs
    {
        private WizardStep _step;
        public CancelStepEventArgs(WizardStep step)
        {
            _step = step;
        }
        public WizardStep Step
        {
            get
            {
                return _step;
            }
        }
    }
}
