/*
 * Describes a licence: id, key, name, countries as one string, expiry and creation time; Activated
 * is an int, which the tests read as 0 for an unactivated licence.
 */
using System;

namespace GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager
{
    public interface ILicense
    {
        int Id { get; set; }

        string Key { get; set; }

        string Name { get; set; }

        string Countries { get; set; }

        DateTime ExpirationDate { get; set; }

        int Activated { get; set; }

        DateTime CreatedAt { get; set; }
    }
}
