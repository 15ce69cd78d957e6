/*
 * Plain data object for one recorded action, linking a license, module and action by their ids
 * with a timestamp.
 */
using System;
using GalviNor.Common;
using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;

namespace GalviNor.Integration.Utility.DatabaseAccess.Models
{
    public class Statistic : IStatistic
    {
        public int Id { get; set; }

        public int LicenseId { get; set; }

        public int ModuleId { get; set; }

        public int ActionId { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
