/*
 * A ValidationResult that carries its own summary message plus a list of nested results. A failure
 * on a child object can then be reported with each of the child's errors attached.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Annotations
{
    public class CompositeValidationResult : ValidationResult
    {
        private readonly List<ValidationResult> _results = new List<ValidationResult>();

        public IEnumerable<ValidationResult> Results
        {
            get
            {
                return _results;
            }
        }

        public CompositeValidationResult(string errorMessage) : base(errorMessage) { }
        public CompositeValidationResult(string errorMessage, IEnumerable<string> memberNames) : base(errorMessage, memberNames) { }
        protected CompositeValidationResult(ValidationResult validationResult) : base(validationResult) { }

        /// <summary>
        /// Appends without checking for null or duplicates, and Results yields entries in the order
        /// they were added.
        /// </summary>
        public void AddResult(ValidationResult validationResult)
        {
            _results.Add(validationResult);
        }
    }
}
