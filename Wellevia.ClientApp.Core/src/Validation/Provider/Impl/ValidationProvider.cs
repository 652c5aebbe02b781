/*
 * Turns the validation attributes on a model's properties into closures, keyed by property name.
 * PerformValidation later runs those closures and keeps the first failing message for each
 * property. ContainErrors and GetValidationMessages only read the result of the last
 * PerformValidation, so SetupValidation must come first, then PerformValidation. Before any run,
 * ContainErrors gives false and GetValidationMessages gives an empty dictionary. SetupValidation
 * appends to the existing lists, so a second call adds its rules to those of the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;
using Message = Wellevia.ClientApp.Core.Validation.Messages.Message;
using System.Linq.Expressions;

namespace Wellevia.ClientApp.Core.Validation.Provider.Impl
{
    public class ValidationProvider : IValidationProvider
    {
        /// <summary>
        /// Rules to validate <see cref="ValidationProvider" />.
        /// </summary>
        private readonly Dictionary<string, List<Func<Message>>> _validationRules;

        /// <summary>
        /// Validation messages of <see cref="ValidationProvider"/>.
        /// </summary>
        private Dictionary<string, MessageList> _allValidationMessages;

        public ValidationProvider()
        {
            _validationRules = new Dictionary<string, List<Func<Message>>>();
        }

        /// <summary>
        /// Only readable and writable properties are checked, of reference and value type alike.
        /// </summary>
        public void SetupValidation<TModel>(TModel model) where TModel : class
        {
            var properties = model.GetType().GetProperties()
                .Where(w => w.CanRead && w.CanWrite);

            foreach (PropertyInfo propertyInfo in properties)
            {
                var valRules = (IValidationRuleAttribute[])propertyInfo.GetCustomAttributes(typeof(IValidationRuleAttribute), true);

                // Lower Order values run first. OrderBy is stable, so rules with equal Order keep
                // the order in which reflection returned them.
                foreach (var valRule in valRules.OrderBy(o => o.Order))
                {
                    // The closure captures the model and the property and reads the value each
                    // time it runs, so later edits to the model are checked.
                    Func<Message> validateAction = () =>
                    {
                        // The identifier joins the property name and the rule's type name without
                        // "ValidationAttribute". Example: RangeValidationAttribute on Age gives
                        // the relative Uri "e_AgeRange".
                        return valRule.IsValid(propertyInfo.GetValue(model, null), model)
                            ? null
                            : new Message(new Uri("e_" + propertyInfo.Name + valRule.GetType().Name.Replace("ValidationAttribute", ""), UriKind.Relative), valRule.MessageSeverity, valRule.MessageText);
                    };

                    // Rules are keyed by property name alone, so properties of the same name share
                    // one list.
                    if (!_validationRules.ContainsKey(propertyInfo.Name))
                    {
                        _validationRules[propertyInfo.Name] = new List<Func<Message>>();
                    }

                    _validationRules[propertyInfo.Name].Add(validateAction);
                }
            }
        }

        public bool ContainErrors<T>(Expression<Func<T>> property)
        {
            // The cast expects a plain member access such as () => Email. Any other expression
            // body throws InvalidCastException.
            var name = ((MemberExpression)property.Body).Member.Name;
            return _allValidationMessages != null
                   && _allValidationMessages.TryGetValue(name, out var messages)
                   && messages.Errors.Any();
        }

        /// <summary>
        /// Each property's rules run in order until the first one fails, so a property reports at
        /// most one message; properties whose rules all pass are left out.
        /// </summary>
        public Dictionary<string, MessageList> PerformValidation()
        {
            // A fresh dictionary is built on each run, so a property that now passes drops out of
            // the result.
            _allValidationMessages = new Dictionary<string, MessageList>();
            foreach (var rules in _validationRules)
            {
                // Select is lazy and FirstOrDefault stops at the first non-null message, so rules
                // after the first failure never run. Example: if a required rule fails on an empty
                // value, the later format rule is not evaluated.
                var message = rules.Value.Select(rule => rule()).FirstOrDefault(m => m != null);
                if (message != null)
                {
                    _allValidationMessages[rules.Key] = new MessageList { message };
                }
            }

            return _allValidationMessages;
        }

        public Dictionary<string, MessageList> GetValidationMessages()
        {
            // Before the first run this returns a new empty dictionary, which is not stored.
            return _allValidationMessages ?? new Dictionary<string, MessageList>();
        }
    }
}
