/*
 * Checks DatabaseModelManagerService end to end against the in-memory licence server that
 * LicenseApiFixture starts. xUnit shares that fixture, and so one server, across every test in the
 * class. Because records from one test stay visible to the others, each test uses its own block of
 * phone numbers (100s, 200s and so on). xUnit builds the class again for each test, so
 * _DialogService starts empty each time. Most tests end by asserting that no dialog was raised,
 * which means the service reported no error during the test.
 */
using System;
using System.Linq;
using System.Windows;

using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;
using GalviNor.Integration.Utility.CultureManagement.Resources;
using GalviNor.Integration.Utility.DatabaseAccess;

using Xunit;

namespace DatabaseAccess.Tests
{
    public class DatabaseModelManagerServiceTests : IClassFixture<LicenseApiFixture>
    {
        private readonly LicenseApiFixture _Fixture;

        /// <summary>
        /// A fresh recorder per test lets each test assert on its own dialog calls only.
        /// </summary>
        private readonly RecordingDialogService _DialogService = new RecordingDialogService();

        private readonly DatabaseModelManagerService _Service;

        public DatabaseModelManagerServiceTests(LicenseApiFixture fixture)
        {
            _Fixture = fixture;
            _Service = new DatabaseModelManagerService(_DialogService);
        }

        [Fact]
        public void RegisteredUsersAreFoundByPhone()
        {
            Register("100", "Ann");
            Register("101", "Bob");

            // Both users must come back, so adding the second user must not overwrite the first.
            Assert.Equal("Ann", _Service.GetUserByPhone("100").Name);
            Assert.Equal("Bob", _Service.GetUserByPhone("101").Name);
            Assert.True(_Service.PhoneAlreadyUsed("100"));
            Assert.False(_Service.PhoneAlreadyUsed("109"));
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void UpdateUserStoresTheNewFields()
        {
            var user = Register("200", "Ann");
            // Register returns the record read back by phone, so the update is made on the stored
            // user and not on the local object given to AddUser.
            user.Email = "ann@example.org";

            _Service.UpdateUser(user);

            Assert.Equal("ann@example.org", _Service.GetUserByPhone("200").Email);
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void RemoveUserRemovesOnlyThatUser()
        {
            var user = Register("300", "Ann");
            Register("301", "Bob");

            _Service.RemoveUser(user);

            Assert.False(_Service.PhoneAlreadyUsed("300"));
            Assert.True(_Service.PhoneAlreadyUsed("301"));
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void SignInAcceptsOnlyTheRightPassword()
        {
            Register("400", "Ann");

            // Register sets the password "secret"; the last check uses a phone that was never
            // registered, so it must fail without raising a dialog.
            Assert.True(_Service.SignInUser("400", "secret"));
            Assert.False(_Service.SignInUser("400", "wrong"));
            Assert.False(_Service.SignInUser("409", "secret"));
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void ResetPasswordReplacesTheOldOne()
        {
            Register("500", "Ann");

            Assert.True(_Service.ResetPassword("500", "changed"));

            // After the reset the old password must be rejected and only the new one accepted.
            Assert.False(_Service.SignInUser("500", "secret"));
            Assert.True(_Service.SignInUser("500", "changed"));
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void UnactivatedLicenseBlocksItsUser()
        {
            Register("600", "Ann");

            // A newly registered user's licence has Activated 0, and the test expects that user to
            // count as blocked. An unknown phone counts as not blocked and has no licence at all.
            Assert.True(_Service.IsUserBlocked("600"));
            Assert.Equal(0, _Service.GetLicense("600").Activated);
            Assert.False(_Service.IsUserBlocked("609"));
            Assert.Null(_Service.GetLicense("609"));
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void ComputersAreAddedListedAndRemoved()
        {
            Register("700", "Ann");
            AddComputer("700", "AA-01");
            AddComputer("700", "AA-02");

            Assert.True(_Service.IsComputerAlreadyAdded("700", "AA-01"));
            Assert.False(_Service.IsComputerAlreadyAdded("700", "AA-09"));
            var computers = _Service.GetUserComputers("700");
            // Computers must be listed in the order they were added, so computers[0] is AA-01.
            Assert.Equal(new[] { "AA-01", "AA-02" }, computers.Select(c => c.PhysicalAddress));

            _Service.RemoveComputer(computers[0].Id);

            // Removing by id must leave exactly one computer, the second one.
            Assert.Equal("AA-02", Assert.Single(_Service.GetUserComputers("700")).PhysicalAddress);
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void StatisticsAreRecordedAgainstTheUsersLicense()
        {
            Register("800", "Ann");
            // Subtracting one second leaves room for clock resolution when the first statistic's
            // time is checked.
            var before = DateTime.Now.AddSeconds(-1);

            _Service.AddStat(3, "800");
            _Service.AddStat(4, "800", "2025-03-04 05:06:07");

            var licenseId = _Service.GetLicense("800").Id;
            // The server's statistics list holds records from every test, so it is filtered by
            // this user's licence id.
            var statistics = _Fixture.Server.Statistics.Where(s => s.LicenseId == licenseId).ToList();
            Assert.Equal(new[] { 3, 4 }, statistics.Select(s => s.ActionId));
            Assert.InRange(statistics[0].CreatedAt, before, DateTime.Now);
            // The explicit time string must come back as the same local DateTime, with no
            // time-zone shift.
            Assert.Equal(new DateTime(2025, 3, 4, 5, 6, 7), statistics[1].CreatedAt);
            Assert.Empty(_DialogService.Calls);
        }

        [Fact]
        public void ComputerWithoutAddressShowsTheConnectionError()
        {
            Register("900", "Ann");
            // The address is null here, so the machine name becomes "PC " because C# turns a null
            // in string concatenation into an empty string.
            AddComputer("900", null);

            // With the null-address computer stored, the check must return false and raise exactly
            // one dialog: the connection-error message and title, with the OK button and the Error
            // image.
            Assert.False(_Service.IsComputerAlreadyAdded("900", "AA-01"));

            var expected = (SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            Assert.Equal(expected, Assert.Single(_DialogService.Calls));
        }

        private IUser Register(string phone, string name)
        {
            var user = _Service.GetEmptyUser();
            user.Phone = phone;
            user.Name = name;
            user.Password = "secret";
            _Service.AddUser(user);
            // Returns the user as the server stored it, read back by phone, instead of the object
            // that was passed in.
            return _Service.GetUserByPhone(phone);
        }

        private void AddComputer(string phone, string physicalAddress)
        {
            var computer = _Service.GetEmptyComputer();
            computer.PhysicalAddress = physicalAddress;
            computer.MachineName = "PC " + physicalAddress;
            _Service.AddComputer(phone, computer);
        }
    }
}
