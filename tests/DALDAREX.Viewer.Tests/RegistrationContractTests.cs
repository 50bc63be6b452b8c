/*
 * Checks that AutoMapper turns the registration form's command into the parent and relative
 * contracts. Strings from the form, such as the client id and camera ids, become numbers, and the
 * parent's fields become the guardian's. The static constructor configures the mapper once, before
 * any test in the class uses it.
 */
using System.Collections.Generic;
using AutoMapper;
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class RegistrationContractTests
    {
        static RegistrationContractTests()
        {
            AutoMapperConfiguration.Configure();
        }

        /// <summary>
        /// A fresh command for each test. The Client Id "2" and the camera ids "201" and "203" are
        /// strings here.
        /// </summary>
        static RegisterUserCommand Registration() => new RegisterUserCommand
        {
            FirstName = "Ann", LastName = "Lee", ChildCount = 2,
            ParentFirstName = "Jo", ParentLastName = "Lee", ParentEmail = "jo@example.com", Relation = "Aunt",
            Address = "1 Main St", City = "Baton Rouge", Country = "US", TerritoryId = 19, ZipCode = "70801",
            EmailAddress = "ann@example.com", VerifyEmailAddress = "ann@example.com", MobilePhoneNumber = "(225) 555-0134",
            Username = "annlee", Password = "secret1", ChildNames = new List<string> { "Max", "Mia" },
            Client = new Client { Id = "2", Name = "Sunny Days" }, SelectedCameraIds = new List<string> { "201", "203" }
        };

        [Fact]
        public void ParentContractCarriesTheCenterIdAndClassIdsAsNumbers()
        {
            var contract = Mapper.Map<RegisterParentContract>(Registration());

            Assert.Equal(2, contract.StartStep.ChildCount);
            // ZipCode maps to PostalCode, and the phone number keeps its typed format.
            Assert.Equal("70801", contract.DetailsStep.PostalCode);
            Assert.Equal("(225) 555-0134", contract.DetailsStep.PhoneNumber);
            // The client id "2" becomes the number 2 on both steps, and the cameras ["201","203"]
            // become [201,203].
            Assert.Equal(2, contract.DetailsStep.CenterId);
            Assert.Equal(2, contract.AccountStep.CenterId);
            Assert.Equal(new[] { "Max", "Mia" }, contract.AccountStep.ChildNames);
            Assert.Equal(new[] { 201, 203 }, contract.CamerasStep.ClassIds);
        }

        [Fact]
        public void RelativeContractNamesTheParentAsGuardian()
        {
            var contract = Mapper.Map<RegisterRelativeContract>(Registration());

            // ParentFirstName, ParentEmail and Relation map to the guardian's first name, email
            // address and relationship.
            Assert.Equal("Jo", contract.StartStep.GuardianFirstName);
            Assert.Equal("jo@example.com", contract.StartStep.GuardianEmailAddress);
            Assert.Equal("Aunt", contract.StartStep.GuardianRelationship);
            Assert.Equal(2, contract.AccountStep.CenterId);
            Assert.Equal("annlee", contract.AccountStep.Username);
        }
    }
}
