/*
 * Request shapes for the two registration flows. Each flow contract holds one object per step, and
 * both flows share RegisterDetailsStepContract. The parent flow has four steps: a start step with
 * a child count, an account step with child names and a center, and a cameras step that picks
 * classes. The relative flow has three steps. Its start step names a guardian, and its account
 * step picks a center but no children.
 */
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration
{
    public class RegisterParentContract
    {
        public RegisterParentStartStepContract StartStep { get; set; }
        public RegisterDetailsStepContract DetailsStep { get; set; }
        public RegisterParentAccountStepContract AccountStep { get; set; }
        /// <summary>
        /// Only the parent flow has a cameras step, and RegisterRelativeContract has no
        /// counterpart.
        /// </summary>
        public RegisterSelectCamerasStepContract CamerasStep { get; set; }
    }

    public class RegisterParentStartStepContract
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// ChildCount is a plain int, so an unset count reads as zero.
        /// </summary>
        public int ChildCount { get; set; }
    }

    public class RegisterParentAccountStepContract
    {
        /// <summary>
        /// The parent flow carries a CenterId here and again in the cameras step, and the two
        /// values are set independently.
        /// </summary>
        public int? CenterId { get; set; }
        /// <summary>
        /// The list properties have no initializer, so they are null until assigned.
        /// </summary>
        public List<string> ChildNames { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string EmailAddress { get; set; }
    }

    public class RegisterRelativeContract
    {
        public RegisterRelativeStartStepContract StartStep { get; set; }
        public RegisterDetailsStepContract DetailsStep { get; set; }
        public RegisterRelativeAccountStepContract AccountStep { get; set; }
    }

    public class RegisterRelativeStartStepContract
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The guardian fields describe another person, separate from the relative's own FirstName
        /// and LastName.
        /// </summary>
        public string GuardianFirstName { get; set; }
        public string GuardianLastName { get; set; }
        public string GuardianEmailAddress { get; set; }
        public string GuardianRelationship { get; set; }
    }

    public class RegisterRelativeAccountStepContract
    {
        public string EmailAddress { get; set; }
        public int? CenterId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class RegisterSelectCamerasStepContract
    {
        public int? CenterId { get; set; }
        /// <summary>
        /// The cameras step holds classes in two forms: ClassIds as plain ids and ClassSelections
        /// as ClassSelection objects.
        /// </summary>
        public List<int> ClassIds { get; set; }
        public List<ClassSelection> ClassSelections { get; set; }
    }
}
