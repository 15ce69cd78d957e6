/*
 * User record sent as the JSON body of AddUser and UpdateUser and read back from GetUserByPhone.
 */
using System;

using GalviNor.Common;
using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;

namespace GalviNor.Integration.Utility.DatabaseAccess.Models
{
    public class User : IUser
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Holds the Base64 salt-and-hash value that IsPasswordValid checks, not the plain
        /// password.
        /// </summary>
        public string Password { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string Country { get; set; }

        public string Company { get; set; }

        public int IsStudent { get; set; }

        public int IsArchived { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
