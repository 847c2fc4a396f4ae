/*
 * Collects warning texts in insertion order and can be enumerated over them. Write-only properties
 * add a warning when a value cannot be converted, and Add keeps each text only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BrilaRix.LMD.Objects
{
    public class LMDErrorList : IEnumerable<string>
    {
        private List<string> messages = new List<string>();
        public void Add(string str)
        {
            if (!messages.Contains(str))
                messages.Add(str);
        }
        /// <summary>
        /// Setting true adds the gradient warning, and false does nothing.
        /// </summary>
        public bool Gradient { set { if (value) messages.Add("Gradients are not supported"); } }
        public EFillPattern FillPattern
        {
            set
            {
                // NONE and SOLID pass silently, and any other pattern is reported.
                if (value == EFillPattern.NONE || value == EFillPattern.SOLID)
                    return;
                this.Add("Fill pattern '" + value.ToString() + "' unsupported. Converting to 'SOLID'");
            }
        }
        public ELinePattern LinePattern
        {
            set
            {
                // Only DASHDOT and DASHTWODOTS produce a warning. The setter has no other effect.
                if (value == ELinePattern.DASHDOT || value == ELinePattern.DASHTWODOTS)
                {
                    this.Add("Line pattern '" + (value.ToString() + " ' unsupported. Converting to 'DASHED'"));
                    return;
                }
            }
        }
        public void CharacterWidth()
        {
            Add("Font size created only from character height. Character width was ignored");
        }

        /// <summary>
        /// Returns the inner list itself, so items added through it skip the duplicate check.
        /// </summary>
        public System.Collections.Generic.List<string> Messages { get { return messages; } }
        /* IEnumerable */
        public IEnumerator<string> GetEnumerator() { return messages.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return messages.GetEnumerator(); }


    }
}
