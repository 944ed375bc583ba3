/*
 * Screen base that reports data errors to bindings. A derived class calls Validate with a
 * validator, which clears the old errors, runs every rule and keeps at most one error per
 * property. Each add or removal raises ErrorsChanged for that property, and GetErrors returns the
 * stored messages for a given property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using LorbeRel.Core.Validation;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Application.ViewModels.Validation
{
    public class ValidationScreen : Screen, INotifyDataErrorInfo
    {
        private readonly List<ValidationError> _validationErrors = [];

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _validationErrors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            return GetErrorsStrings(propertyName);
        }

        public IEnumerable<string> GetErrorsStrings(string propertyName)
        {
            // Null or empty names, which ask for object-level errors, always get an empty result.
            if (string.IsNullOrEmpty(propertyName))
            {
                return Array.Empty<string>();
            }

            // The query is lazy, so it reads the list's contents at the time it is enumerated.
            return _validationErrors
                .Where(e => e.Property == propertyName)
                .Select(e => e.Error);
        }

        protected IList<string> Validate(Validator validator)
        {
            ClearErrors();

            foreach (var rule in validator.Rules())
            {
                Result validationResult = rule.Validate();
                if (!validationResult.Success)
                {
                    AddError(new ValidationError(rule.Property, validationResult.Error));
                }
            }

            // The messages come back in rule order, with only the first failure per property. For
            // example, two failing Email rules yield only the first Email message.
            return _validationErrors
                .Select(e => e.Error)
                .ToList();
        }

        protected void ClearErrors()
        {
            // This iterates a copy because RemoveError shrinks the list, and enumerating the list
            // itself would throw.
            foreach (var validationError in _validationErrors.ToList())
            {
                RemoveError(validationError);
            }
        }

        /// <summary>
        /// For example, ["a"] gives "a", ["a","b"] gives the fallback, and an empty list gives an
        /// empty string.
        /// </summary>
        protected static string GetFirstError(IList<string> errors, string multipleErrorsFallback)
        {
            if (errors.Count > 1)
            {
                return multipleErrorsFallback;
            }

            if (errors.Count == 1)
            {
                return errors[0];
            }

            return string.Empty;
        }

        private void AddError(ValidationError validationError)
        {
            // Every add passes this check, so each property has at most one entry and
            // SingleOrDefault never meets duplicates. A later error for an already flagged
            // property is dropped without an event.
            var firstError = _validationErrors
                .SingleOrDefault(e => e.Property == validationError.Property);

            if (firstError is not null)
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

        private class ValidationError(string property, string error)
        {
            public string Property { get; } = property;

            public string Error { get; } = error;
        }
    }
}
