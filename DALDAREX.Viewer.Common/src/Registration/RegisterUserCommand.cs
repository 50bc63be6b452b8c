/*
 * Holds the account, child, parent, address and contact fields of a registration as plain settable
 * properties. It has no validation and no defaults of its own, so every field stays null, zero or
 * unset until some step assigns it.
 */
using System.Collections.Generic;
using DALDAREX.Viewer.Common.Features.Clients;
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Common.Features.Registration
{
    /// <summary>
    /// Collects every registration step; each step maps its fields in, and the last step sends it.
    /// </summary>
    public class RegisterUserCommand : ICommand
    {
        public RegisterUserType UserType { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int ChildCount { get; set; }
        public string ParentFirstName { get; set; }
        public string ParentLastName { get; set; }
        public string ParentEmail { get; set; }
        public string Relation { get; set; }

        public string Address { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Nullable, so a territory that was never chosen stays null instead of reading as 0.
        /// </summary>
        public int? TerritoryId { get; set; }
        public string ZipCode { get; set; }
        public string EmailAddress { get; set; }
        public string VerifyEmailAddress { get; set; }
        public string MobilePhoneNumber { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Null until a step assigns a list, because nothing here creates one.
        /// </summary>
        public List<string> ChildNames { get; set; }
        public Client Client { get; set; }

        public List<string> SelectedCameraIds { get; set; }
    }
}
