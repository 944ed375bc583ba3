/*
 * Base screen that implements INotifyDataErrorInfo over a list of per-property validation errors.
 * A derived screen calls Validate with a Validator: all existing errors are removed, each rule
 * runs, and the first failure for each property is stored. ErrorsChanged is raised for every
 * removal and every addition. GetErrors serves the stored messages to bindings, and GetFirstError
 * turns the returned message list into one display string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Core.Validation;

namespace LorbeRel.Application.Core.Services.Validation
{
    public class ValidationScreen : Screen, INotifyDataErrorInfo
    {
        /// <summary>
        /// Holds at most one error per property, because AddError refuses a second entry for a
        /// property that already has one.
        /// </summary>
        private readonly List<ValidationError> _validationErrors = new List<ValidationError>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _validationErrors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for entity-level errors, and this class keeps none.
            if (string.IsNullOrEmpty(propertyName))
            {
                return Enumerable.Empty<string>();
            }

            return _validationErrors
                .Where(e => e.Property == propertyName)
                .Select(e => e.Error);
        }

        /// <summary>
        /// Example: rules where Email fails twice and Password fails once store two errors, the
        /// first Email message and the Password message, and return them in rule order.
        /// </summary>
        protected IList<string> Validate(Validator validator)
        {
            CleanErrors();

            foreach (var rule in validator.Rules())
            {
                var result = rule.Validate();
                if (!result.Success)
                {
                    AddError(new ValidationError(rule.Property, result.Error));
                }
            }

            return _validationErrors.Select(e => e.Error).ToList();
        }

        protected void CleanErrors()
        {
            // Iterates over a copy because RemoveError changes the list while the loop runs.
            foreach (var error in _validationErrors.ToList())
            {
                RemoveError(error);
            }
        }

        /// <summary>
        /// Example: two or more errors return the fallback text, exactly one returns that message,
        /// and none returns an empty string.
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
            // SingleOrDefault never finds two matches here because of the one-per-property rule. A
            // later failing rule for the same property is dropped without raising ErrorsChanged.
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
