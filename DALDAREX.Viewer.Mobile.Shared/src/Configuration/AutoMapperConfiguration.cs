/*
 * Registers every object mapping used by the mobile registration and login flows in AutoMapper's
 * static configuration. Screen view models map either into the shared RegisterUserCommand or into
 * per-step validation commands, and that command maps into the server contracts for each step.
 * Where names differ, members are mapped explicitly, such as Parent to Guardian, ZipCode to
 * PostalCode, and Client.Id to CenterId. Configure must run before any static Mapper.Map call,
 * because the static mapper has no maps until Initialize has built them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using DALDAREX.Viewer.Common.Features.Authentication;
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Common.Features.Users;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Register;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation;

namespace DALDAREX.Viewer.Mobile.Shared.Configuration
{
    public static class AutoMapperConfiguration
    {
        public static void Configure()
        {
            Mapper.Initialize(config =>
            {
                // AutoMapper 8 also scans Enumerable's non-public helpers, and on .NET 7 and later
                // some of them have constraints it cannot close over, so only the public ones stay.
                ((List<MethodInfo>)typeof(Profile).GetField("_sourceExtensionMethods", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(config)).RemoveAll(x => !x.IsPublic);

                // Three view models map into the same command type, and each map copies only the
                // members whose names match its source.
                config.CreateMap<RegisterStartViewModel, RegisterUserCommand>();

                config.CreateMap<RegisterDetailsViewModel, RegisterUserCommand>();

                // ChildNames is flattened from the Children objects into their names, so two
                // children named "Ann" and "Ben" become the list ["Ann", "Ben"].
                config.CreateMap<RegisterAccountViewModel, RegisterUserCommand>()
                    .ForMember(x => x.ChildNames, options => options.MapFrom(y => y.Children.Select(z => z.Name).ToList()));

                config.CreateMap<ClientViewModel, Client>();
                
                // LastSessionResult is ignored, so a mapped User leaves it as it was on an
                // existing destination, or at its default on a new one.
                config.CreateMap<User, CurrentUserState>()
                    .ForMember(x => x.LastSessionResult, x => x.Ignore());

                config.CreateMap<RegisterStartViewModel, ValidateRegisterParentStartStepCommand>();

                config.CreateMap<RegisterUserCommand, RegisterParentStartStepContract>();

                // The relative start step names the parent fields as guardian fields, so each one
                // is mapped by hand; the parent start map above needs no renames.
                config.CreateMap<RegisterStartViewModel, ValidateRegisterRelativeStartStepCommand>()
                    .ForMember(x => x.GuardianFirstName, x => x.MapFrom(y => y.ParentFirstName))
                    .ForMember(x => x.GuardianLastName, x => x.MapFrom(y => y.ParentLastName))
                    .ForMember(x => x.GuardianEmailAddress, x => x.MapFrom(y => y.ParentEmail))
                    .ForMember(x => x.GuardianRelationship, x => x.MapFrom(y => y.Relation));

                config.CreateMap<RegisterUserCommand, RegisterRelativeStartStepContract>()
                    .ForMember(x => x.GuardianFirstName, x => x.MapFrom(y => y.ParentFirstName))
                    .ForMember(x => x.GuardianLastName, x => x.MapFrom(y => y.ParentLastName))
                    .ForMember(x => x.GuardianEmailAddress, x => x.MapFrom(y => y.ParentEmail))
                    .ForMember(x => x.GuardianRelationship, x => x.MapFrom(y => y.Relation));

                // ZipCode and MobilePhoneNumber feed the differently named PostalCode and
                // PhoneNumber.
                config.CreateMap<RegisterDetailsViewModel, ValidateRegisterDetailsStepCommand>()
                    .ForMember(x => x.PostalCode, x => x.MapFrom(y => y.ZipCode))
                    .ForMember(x => x.PhoneNumber, x => x.MapFrom(y => y.MobilePhoneNumber));

                // CenterId comes from the selected client's Id, not from a member of the same
                // name.
                config.CreateMap<RegisterUserCommand, RegisterDetailsStepContract>()
                    .ForMember(x => x.PostalCode, x => x.MapFrom(y => y.ZipCode))
                    .ForMember(x => x.PhoneNumber, x => x.MapFrom(y => y.MobilePhoneNumber))
                    .ForMember(x => x.CenterId, x => x.MapFrom(y => y.Client.Id));

                // EmailAddress is read from the view model's nested RegisterUserCommand, not from
                // the view model itself.
                config.CreateMap<RegisterAccountViewModel, ValidateRegisterParentAccountStepCommand>()
                    .ForMember(x => x.CenterId, x => x.MapFrom(y => y.Client.Id))
                    .ForMember(x => x.ChildNames, x => x.MapFrom(y => y.Children.Select(z => z.Name).ToList()))
                    .ForMember(x => x.EmailAddress, x => x.MapFrom(y => y.RegisterUserCommand.EmailAddress));

                config.CreateMap<RegisterUserCommand, RegisterParentAccountStepContract>()
                    .ForMember(x => x.CenterId, x => x.MapFrom(y => y.Client.Id));

                config.CreateMap<RegisterAccountViewModel, ValidateRegisterRelativeAccountStepCommand>()
                    .ForMember(x => x.CenterId, x => x.MapFrom(y => y.Client.Id))
                    .ForMember(x => x.EmailAddress, x => x.MapFrom(y => y.RegisterUserCommand.EmailAddress));

                config.CreateMap<RegisterUserCommand, RegisterRelativeAccountStepContract>()
                    .ForMember(x => x.CenterId, x => x.MapFrom(y => y.Client.Id));

                // Camera ids are held as strings and parsed into integer class ids, so "12"
                // becomes 12, and a non-numeric id makes int.Parse throw.
                config.CreateMap<SelectCamerasViewModel, ValidateSelectCamerasStepCommand>()
                    .ForMember(x => x.ClassIds,
                        x => x.MapFrom(y => y.RegisterUserCommand.SelectedCameraIds.Select(z => int.Parse(z))));

                config.CreateMap<RegisterUserCommand, RegisterSelectCamerasStepContract>()
                    .ForMember(x => x.ClassIds,
                        x => x.MapFrom(y => y.SelectedCameraIds.Select(z => int.Parse(z))))
                    .ForMember(x => x.CenterId, x => x.MapFrom(y => y.Client.Id));

                // Each step member is mapped from the whole command, so AutoMapper fills it
                // through whichever RegisterUserCommand map above is registered for that member's
                // type.
                config.CreateMap<RegisterUserCommand, RegisterParentContract>()
                    .ForMember(x => x.StartStep, x => x.MapFrom(y => y))
                    .ForMember(x => x.DetailsStep, x => x.MapFrom(y => y))
                    .ForMember(x => x.AccountStep, x => x.MapFrom(y => y))
                    .ForMember(x => x.CamerasStep, x => x.MapFrom(y => y));

                // The relative contract has no cameras step, so only three step members are
                // filled.
                config.CreateMap<RegisterUserCommand, RegisterRelativeContract>()
                    .ForMember(x => x.StartStep, x => x.MapFrom(y => y))
                    .ForMember(x => x.DetailsStep, x => x.MapFrom(y => y))
                    .ForMember(x => x.AccountStep, x => x.MapFrom(y => y));

                // Only members with matching names are copied from the config command into the
                // login command.
                config.CreateMap<GetCurrentConfigCommand, PasswordLoginCommand>();
            });
        }
    }
}
