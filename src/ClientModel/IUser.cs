/*
 * Describes a user account, found by Phone in most service calls. IsStudent and IsArchived are int
 * flags rather than bools. Password holds whatever text the caller sets before adding the user.
 */
using System;

namespace GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager
{
    public interface IUser
    {
        int Id { get; set; }

        string Name { get; set; }

        string Phone { get; set; }

        string Password { get; set; }

        string Email { get; set; }

        string Address { get; set; }

        string Country { get; set; }

        string Company { get; set; }

        int IsStudent { get; set; }

        int IsArchived { get; set; }

        DateTime CreatedAt { get; set; }
    }
}
