/*
 * Manages users, their licence, their computers and usage statistics, mostly looked up by phone
 * number. Callers get blank objects from GetEmptyUser and GetEmptyComputer, fill them in, then
 * pass them to AddUser or AddComputer. Sign-in, reset and the checks report through booleans.
 * AddStat has a second form that takes a time string.
 */
using System.Collections.Generic;

namespace GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager
{
    public interface IDatabaseModelManagerService
    {
        IUser GetEmptyUser();

        IUser GetUserByPhone(string phone);

        void AddUser(IUser user);

        void UpdateUser(IUser user);

        void RemoveUser(IUser user);

        bool ResetPassword(string phone, string newPassword);

        bool SignInUser(string phone, string password);

        bool PhoneAlreadyUsed(string phone);

        bool IsUserBlocked(string phone);

        ILicense GetLicense(string phone);

        IComputer GetEmptyComputer();

        void AddComputer(string phone, IComputer computer);

        void RemoveComputer(int id);

        bool IsComputerAlreadyAdded(string phone, string macAddress);

        List<IComputer> GetUserComputers(string phone);

        void AddStat(int actionId, string phone);

        void AddStat(int actionId, string phone, string createdAt);
    }
}
