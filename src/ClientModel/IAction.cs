/*
 * Holds an action's numeric id and its name.
 */
namespace GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager
{
    public interface IAction
    {
        int Id { get; set; }

        string Name { get; set; }
    }
}
