/*
 * Plain data object pairing an action Id with its Name, holding no logic of its own.
 */
using GalviNor.Common;
using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;

namespace GalviNor.Integration.Utility.DatabaseAccess.Models
{
    public class Action : IAction
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
