/*
 * Gives screens WPF data-error support by keeping a list of property errors. Validate fills the
 * list from a validator's rules and clears it before each run. Every add or remove raises
 * ErrorsChanged for that property, so bound controls refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LorbeRel.Application.Core.Services.Application;
using LorbeRel.Core.Validation;

namespace LorbeRel.Application
{
    public class ValidationScreen : AppScreen, INotifyDataErrorInfo
    {
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Holds at most one error per property, since AddError ignores a second error for the same
        /// property.
        /// </summary>
        private readonly List<ValidationError> _validationErrors = new List<ValidationError>();

        public bool HasErrors => _validationErrors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name yields no errors, rather than the errors of the whole screen.
            if (string.IsNullOrEmpty(propertyName))
            {
                return Enumerable.Empty<string>();
            }

            return _validationErrors
                .Where(e => e.Property == propertyName)
                .Select(e => e.Error);
        }

        /// <summary>
        /// For example, if two rules on one property both fail, only the first rule's error is
        /// kept, and the returned list holds it once.
        /// </summary>
        protected IList<string> Validate(Validator validator)
        {
            CleanErrors();

            foreach (var rule in validator.Rules())
            {
                var validationResult = rule.Validate();
                if (!validationResult.Success)
                {
                    AddError(new ValidationError(rule.Property, validationResult.Error));
                }
            }

            return _validationErrors
                .Select(e => e.Error)
                .ToList();
        }

        protected void CleanErrors()
        {
            // Iterates over a copy because RemoveError changes the list; each removal raises its
            // own ErrorsChanged.
            foreach (var validationError in _validationErrors.ToList())
            {
                RemoveError(validationError);
            }
        }

        /// <summary>
        /// Zero errors give an empty string, one error gives that error, and two or more give the
        /// fallback text.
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
            return "";
        }

        private void AddError(ValidationError validationError)
        {
            if (_validationErrors.SingleOrDefault(e => e.Property == validationError.Property) != null)
            {
                return;
            }

            _validationErrors.Add(validationError);
            ErrorsChanged?.Invoke(
                this,
                new DataErrorsChangedEventArgs(validationError.Property)
            );
        }

        private void RemoveError(ValidationError validationError)
        {
            _validationErrors.Remove(validationError);
            ErrorsChanged?.Invoke(
                this,
                new DataErrorsChangedEventArgs(validationError.Property)
            );
        }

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
