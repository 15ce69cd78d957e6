/*
 * Registered-machine record, read as a list from the GetComputersByPhone reply and sent as the
 * AddComputerByPhone body.
 */
using System;
using GalviNor.Common;
using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;


namespace GalviNor.Integration.Utility.DatabaseAccess.Models
{
    public class Computer : IComputer
    {
        public int Id { get; set; }

        public int ModuleId { get; set; }

        /// <summary>
        /// Matched against a MAC address with exact, case-sensitive equality.
        /// </summary>
        public string PhysicalAddress { get; set; }

        public string MachineName { get; set; }

        public string ModuleVersion { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
