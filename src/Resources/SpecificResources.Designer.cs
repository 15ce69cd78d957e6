using System.Resources;

namespace GalviNor.Integration.Utility.CultureManagement.Resources
{
    public static class SpecificResources
    {
        private static readonly ResourceManager _ResourceManager = new ResourceManager(typeof(SpecificResources).FullName, typeof(SpecificResources).Assembly);

        public static string Database_ConnectionErrorMessage => _ResourceManager.GetString(nameof(Database_ConnectionErrorMessage));

        public static string Database_ConnectionErrorTitle => _ResourceManager.GetString(nameof(Database_ConnectionErrorTitle));
    }
}
