/*
 * Screen base that implements INotifyDataErrorInfo, so bound controls can show validation errors
 * per property. A subclass calls Validate with a Validator, which clears all current errors and
 * then runs each rule. A failure is recorded only if its property has no error yet, and
 * ErrorsChanged is raised for each addition and removal. Validate returns the recorded messages,
 * which GetFirstError can reduce to one display string.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Core.Validation;

namespace LorbeRel.Application.Core.ViewModels.Validation
{
    public class ValidationScreen : Screen, INotifyDataErrorInfo
    {
        public event global::System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get
            {
                return _validationErrors.Count > 0;
            }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for entity-level errors, which this class never records,
            // so nothing is returned.
            if (string.IsNullOrEmpty(propertyName))
            {
                return global::System.Linq.Enumerable.Empty<string>();
            }

            // This is a deferred query over the live list, so it reflects the errors present when
            // it is enumerated, not when GetErrors was called.
            return from e in _validationErrors
                   where e.Property == propertyName
                   select e.Error;
        }

        protected IList<string> Validate(Validator validator)
        {
            // Clearing first means no error from an earlier run survives. ErrorsChanged fires once
            // for each cleared error before the new errors are added.
            CleanErrors();

            foreach (var validationRule in validator.Rules())
            {
                var validationResult = validationRule.Validate();
                if (!validationResult.Success)
                {
                    AddError(new ValidationError(validationRule.Property, validationResult.Error));
                }
            }

            return _validationErrors.Select(e => e.Error).ToList();
        }

        protected void CleanErrors()
        {
            // Iterates over a copy because RemoveError modifies the list.
            foreach (var error in _validationErrors.ToList())
            {
                RemoveError(error);
            }
        }

        /// <summary>
        /// Example: no errors gives an empty string, one error gives that error, and two or more
        /// give the fallback.
        /// </summary>
        protected static string GetFirstError(IList<string> errors, string multipleErrorsFallback)
        {
            if (errors.Count > 1)
            {
                return multipleErrorsFallback;
            }

            if (errors.Count == 1)
            {
                return errors.First();
            }

            return string.Empty;
        }

        private void AddError(ValidationError validationError)
        {
            // Only the first error for each property is kept, and later ones are dropped from both
            // the list and Validate's result. Because of this, SingleOrDefault never meets two
            // matches.
            if (_validationErrors.SingleOrDefault(e => e.Property == validationError.Property) != null)
            {
                return;
            }

            _validationErrors.Add(validationError);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(validationError.Property));
        }

        private void RemoveError(ValidationError validationError)
        {
            _validationErrors.Remove(validationError);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(validationError.Property));
        }

        /// <summary>
        /// Holds at most one error per property. HasErrors is true whenever the list is non-empty.
        /// </summary>
        private readonly List<ValidationError> _validationErrors = new List<ValidationError>();

        private class ValidationError
        {
            public ValidationError(string property, string error)
            {
                Property = property;
                Error = error;
            }

            public string Property { get; }

            public string Error { get; }
        }
    }
}
