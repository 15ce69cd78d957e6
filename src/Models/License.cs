/*
 * License data read from the GetLicenseByPhone reply; the service inspects only Activated,
 * treating 1 as active.
 */
using System;
using Newtonsoft.Json;
using GalviNor.Common;
using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;

namespace GalviNor.Integration.Utility.DatabaseAccess.Models
{
    public class License : ILicense
    {
        public int Id { get; set; }

        public string Key { get; set; }

        public string Name { get; set; }

        public string Countries { get; set; }

        public DateTime ExpirationDate { get; set; }

        public int Activated { get; set; }

        /// <summary>
        /// JsonIgnore makes Newtonsoft skip this in both directions, so a deserialized license
        /// keeps the default DateTime here.
        /// </summary>
        [JsonIgnore]
        public DateTime CreatedAt { get; set; }
    }
}
