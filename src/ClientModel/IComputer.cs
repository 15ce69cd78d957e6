/*
 * Describes a registered machine: its id, module id, physical address string, machine name, module
 * version and creation time.
 */
using System;

namespace GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager
{
    public interface IComputer
    {
        int Id { get; set; }

        int ModuleId { get; set; }

        string PhysicalAddress { get; set; }

        string MachineName { get; set; }

        string ModuleVersion { get; set; }

        DateTime CreatedAt { get; set; }
    }
}
