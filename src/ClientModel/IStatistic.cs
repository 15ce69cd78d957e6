/*
 * Describes one recorded use: an action id tied to a licence and module, with its creation time.
 */
using System;

namespace GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager
{
    public interface IStatistic
    {
        int Id { get; set; }

        int LicenseId { get; set; }

        int ModuleId { get; set; }

        int ActionId { get; set; }

        DateTime CreatedAt { get; set; }
    }
}
