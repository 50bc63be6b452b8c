/*
 * Collects validation messages for one object, then either shows them in an alert or runs the
 * caller's action. Rule methods read properties through expression lambdas and turn the member
 * name into a readable label. Each failed rule appends a bullet line to a shared message buffer
 * and sets HasErrors. Callers run the rules first and then one ValidateAndExecute overload. The
 * async overload also maps the object to a command, sends it through the mediator and adds any
 * returned errors to the same buffer.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AutoMapper;
using Envoc.Core.Common.Commands;
using Envoc.Core.Common.Extensions;
using Envoc.Core.Common.Validation;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xamarin.Forms.Internals;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Validation
{
    public class Validator<T>
    {
        private readonly T instance;
        readonly IAlertView alertView;
        /// <summary>
        /// Starts with a heading line, and each error adds a newline and a bullet. The buffer is
        /// never cleared, so an instance keeps all earlier messages.
        /// </summary>
        readonly StringBuilder errorBuilder;

        public Validator(T instance)
        {
            this.instance = instance;
            alertView = App.Container.GetInstance<IAlertView>();
            errorBuilder = new StringBuilder("Please fix the following and try again:");
        }

        /// <summary>
        /// AddError sets this to true, and nothing in this class sets it back.
        /// </summary>
        public bool HasErrors { get; set; }

        public void AddError(string message)
        {
            errorBuilder.Append($"\n• {message}");
            HasErrors = true;
        }

        public string GetErrorMessage()
        {
            return errorBuilder.ToString();
        }

        public void ValidateAndExecute(Action validAction)
        {
            if (HasErrors)
            {
                alertView.ShowError(GetErrorMessage(),"OK");
            }
            else
            {
                validAction();
            }
        }


        public void ShouldNotBeNull<TResult>(Expression<Func<T, TResult>> property)
        {
            var propertyName = GetPropertyName(property.Body);
            var function = property.Compile();
            // Boxed into object by the compiled selector; a non-nullable value type is never null
            // here, so it never adds an error.
            var value = function(instance);
            if (value == null)
            {
                AddError($"Please select a {propertyName}.");
                return;
            }
        }

        public void ShouldNotBeEmpty(Expression<Func<T, string>> property)
        {
            var propertyName = GetPropertyName(property.Body);
            var function = property.Compile();
            var value = function(instance);
            if (string.IsNullOrEmpty(value))
            {
                AddError($"{propertyName} should not be empty.");
                return;
            }
        }

        /// <summary>
        /// The selector supplies only the label; the caller computes validityCheck itself.
        /// </summary>
        public void ShouldBeValid(Expression<Func<T, object>> property, bool validityCheck)
        {
            var propertyName = GetPropertyName(property.Body);
            if (!validityCheck)
            {
                AddError($"{propertyName} is not valid.");
                return;
            }
        }

        public void ShouldMatch(Expression<Func<T, object>> propertyOne, Expression<Func<T, object>> propertyTwo)
        {
            var propertyOneName = GetPropertyName(propertyOne.Body);
            var propertyTwoName = GetPropertyName(propertyTwo.Body);
            // object.Equals treats two nulls as equal and compares strings and boxed values by
            // value.
            if (!Equals(propertyOne.Compile()(instance), propertyTwo.Compile()(instance)))
            {
                AddError($"{propertyOneName} and {propertyTwoName} do not match.");
                return;
            }
        }

        /// <summary>
        /// The selector body must be a plain member access such as x =&gt; x.FirstName, naming a
        /// property that GetRuntimeProperty finds on T. A FriendlyName attribute wins. Otherwise a
        /// space goes before each capital that is not at a word start, so FirstName becomes First
        /// Name.
        /// </summary>
        string GetPropertyName(Expression body)
        {
            var propertyName = (body as MemberExpression).Member.Name;

            var type = typeof(T);
            var viewModelProperty = type.GetRuntimeProperty(propertyName);
            var friendlyNameAttribute = viewModelProperty.GetCustomAttribute<FriendlyNameAttribute>();
            if (friendlyNameAttribute != null)
            {
                propertyName = friendlyNameAttribute.FriendlyName;
            }
            else
            {
                propertyName = Regex.Replace(propertyName, "(\\B[A-Z])", " $1");
            }

            return propertyName;
        }

        public async Task ValidateAndExecute<TCommand>(Action validAction, IAsyncMediator mediator) where TCommand : ICommand<bool>
        {
            if (HasErrors)
            {
                alertView.ShowError(GetErrorMessage(), "OK");
                return;
            }

            DialogService.ShowLoading("Validating information.");
            // AutoMapper builds the command from the whole instance using the map configured
            // between T and TCommand. The loading indicator covers only this mapping and the
            // mediator call.
            var command = Mapper.Map<TCommand>(instance);
            var result = await mediator.ExecuteAsync<bool>(command);
            DialogService.HideLoading();

            // Returned errors join any messages already in the buffer. When the result is false
            // with no errors, the alert shows whatever the buffer holds, which is just the heading
            // if no error was added before.
            if (result.HasErrors || !result.Result)
            {
                result.Errors.ForEach(x => AddError(x.ErrorMessage));
                alertView.ShowError(GetErrorMessage(), "OK");
                return;
            }

            validAction();
        }
    }
}
