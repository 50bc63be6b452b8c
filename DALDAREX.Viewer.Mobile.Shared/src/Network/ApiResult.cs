/*
 * Wraps an API response. ApiResult carries validation errors, and ApiResult<T> adds a typed
 * result.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALDAREX.Viewer.Mobile.Shared.Network
{
    public class ApiResult<T> : ApiResult
    {
        public T Result { get; set; }
    }

    public class ApiResult
    {
        private IList<ValidationError> validationFailures = new List<ValidationError>();

        public IList<ValidationError> ValidationFailures
        {
            get => this.validationFailures;
            // Assigning null stores a new empty list instead, so HasErrors never meets null and
            // reports false.
            set => this.validationFailures = value ?? new List<ValidationError>();
        }

        public bool HasErrors => this.ValidationFailures.Any();

        public class ValidationError
        {
            public string PropertyName { get; set; }

            public string ErrorMessage { get; set; }
        }
    }
}
