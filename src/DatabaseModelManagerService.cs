/*
 * Client for a remote license web API: each public method builds a request path from a command
 * name plus slash-separated values and sends it through one of four private helpers (GET, POST,
 * PUT, DELETE). It then maps the JSON reply onto the User, License and Computer models with
 * Newtonsoft.Json. The helpers catch their own exceptions and return an empty string, so callers
 * treat an empty reply as "nothing came back". Catch blocks in most public methods show a
 * connection-error box through the injected dialog service, while the user and license lookups
 * fall back silently to null or false. Sign-in fetches the user record and checks the password
 * locally against a salted PBKDF2 value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Windows;

using GalviNor.Common;
using GalviNor.Common.Presentation;
using GalviNor.Integration.Utility.ClientModel.Utilities.Services.GamsLicenseManager;
using GalviNor.Integration.Utility.CultureManagement.Resources;
using GalviNor.Integration.Utility.DatabaseAccess.Models;

using Newtonsoft.Json;

namespace GalviNor.Integration.Utility.DatabaseAccess
{
    public class DatabaseModelManagerService : IDatabaseModelManagerService
    {
        /// <summary>
        /// Read once per process from the ApiAddress app setting, with a built-in default when the
        /// key is absent; it must end with a slash because the helpers append the command name
        /// directly.
        /// </summary>
        private static readonly string ApiAddress = ConfigurationManager.AppSettings["ApiAddress"] ?? "https://license-api.example/";

        /// <summary>
        /// Used only to show the connection-error message box from catch blocks.
        /// </summary>
        private readonly IDialogService _DialogService;

        public DatabaseModelManagerService(IDialogService dialogService)
        {
            // Fails fast on null so that later catch blocks can show their message without a null
            // check.
            _DialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        }

        public IUser GetEmptyUser()
        {
            return new User();
        }

        /// <summary>
        /// Any exception yields null without a dialog, and PhoneAlreadyUsed relies on that null.
        /// </summary>
        public IUser GetUserByPhone(string phone)
        {
            try
            {
                // Requests ApiAddress + "GetUserByPhone/" + phone, e.g. phone "123" gives
                // ".../GetUserByPhone/123".
                var json = GetWebServiceInfo("GetUserByPhone", phone);
                return JsonConvert.DeserializeObject<User>(json);
            }
            catch
            {
                return null;
            }
        }

        public void AddUser(IUser user)
        {
            try
            {
                // The whole user is serialized to JSON as the POST body; the empty parameter
                // leaves the path ending in "AddUser/".
                PostWebServiceInfo("AddUser", "", user);
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void UpdateUser(IUser user)
        {
            try
            {
                // Same body shape as AddUser, sent with PUT to "UpdateUser/".
                PutWebServiceInfo("UpdateUser", "", user);
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void RemoveUser(IUser user)
        {
            try
            {
                // Only the Id goes to the server, formatted with the invariant culture so the
                // digits do not depend on the user's locale; the call is a PUT with an empty body,
                // not an HTTP DELETE.
                PutWebServiceInfo("DeleteUser", user.Id.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns true once the PUT call returns without an exception reaching this method, and
        /// false with the error box otherwise.
        /// </summary>
        public bool ResetPassword(string phone, string newPassword)
        {
            try
            {
                // Phone and new password become two path segments, e.g. phone "123" and password
                // "abc" give "UpdatePassword/123/abc".
                PutWebServiceInfo("UpdatePassword", phone + "/" + newPassword);
                return true;
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// Fetches the user record and verifies the password locally; a null user gives false, and
        /// a malformed stored value throws inside IsPasswordValid, which lands in the catch, shows
        /// the error box and also gives false.
        /// </summary>
        public bool SignInUser(string phone, string password)
        {
            try
            {
                var json = GetWebServiceInfo("GetUserByPhone", phone);
                var user = JsonConvert.DeserializeObject<User>(json);
                // The null test runs first so Password is only read from a real record.
                return user != null && IsPasswordValid(user.Password, password);
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// A failed lookup also makes GetUserByPhone return null, so this answers false in that
        /// case too.
        /// </summary>
        public bool PhoneAlreadyUsed(string phone)
        {
            return GetUserByPhone(phone) != null;
        }

        /// <summary>
        /// A user counts as blocked only when a license exists and its Activated value is anything
        /// but 1, e.g. 0 or 2 gives true; no license, an empty reply or any exception gives false,
        /// so a failed lookup never blocks a user.
        /// </summary>
        public bool IsUserBlocked(string phone)
        {
            try
            {
                var json = GetWebServiceInfo("GetLicenseByPhone", phone);
                if (string.IsNullOrEmpty(json))
                {
                    return false;
                }

                var license = JsonConvert.DeserializeObject<License>(json);
                return license != null && license.Activated != 1;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null silently, with no dialog, for an empty reply or any exception.
        /// </summary>
        public ILicense GetLicense(string phone)
        {
            try
            {
                var json = GetWebServiceInfo("GetLicenseByPhone", phone);
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<License>(json);
            }
            catch
            {
                return null;
            }
        }

        public IComputer GetEmptyComputer()
        {
            return new Computer();
        }

        /// <summary>
        /// The phone goes in the path, "AddComputerByPhone/{phone}", and the computer goes as the
        /// JSON body.
        /// </summary>
        public void AddComputer(string phone, IComputer computer)
        {
            try
            {
                PostWebServiceInfo("AddComputerByPhone", phone, computer);
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void RemoveComputer(int id)
        {
            try
            {
                // This sends an HTTP DELETE with the numeric id as the only path segment,
                // formatted with the invariant culture.
                DeleteWebServiceInfo("DeleteComputer", id.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns true only when some registered computer's PhysicalAddress equals macAddress
        /// exactly; string.Equals is ordinal and case-sensitive, so "AA-BB" and "aa-bb" do not
        /// match.
        /// </summary>
        public bool IsComputerAlreadyAdded(string phone, string macAddress)
        {
            try
            {
                var json = GetWebServiceInfo("GetComputersByPhone", phone);
                if (string.IsNullOrEmpty(json))
                {
                    return false;
                }
                var pcs = JsonConvert.DeserializeObject<List<Computer>>(json);
                // A computer with a null PhysicalAddress makes Equals throw, which lands in the
                // catch, shows the error box and ends in false.
                return pcs != null && pcs.Any(c => c.PhysicalAddress.Equals(macAddress));
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Reached only after the catch, since every path through the try returns.
            return false;
        }

        /// <summary>
        /// Outcomes differ by return value: an empty list when the reply is empty or deserializes
        /// to null, the deserialized computers otherwise, and null after an exception.
        /// </summary>
        public List<IComputer> GetUserComputers(string phone)
        {
            try
            {
                var json = GetWebServiceInfo("GetComputersByPhone", phone);
                if (string.IsNullOrEmpty(json))
                {
                    return new List<IComputer>();
                }

                var pcs = JsonConvert.DeserializeObject<List<Computer>>(json);
                // The List<Computer> is copied into a new List<IComputer>, which compiles because
                // IEnumerable<T> is covariant.
                return pcs is null ? new List<IComputer>() : new List<IComputer>(pcs);
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Only reached from the catch, so a caller must handle null as well as an empty list.
            return null;
        }

        public void AddStat(int actionId, string phone)
        {
            try
            {                
                // Posts with no body (ContentLength 0), e.g. actionId 3 and phone "123" give
                // "AddStatByPhone/3/123".
                PostWebServiceInfo("AddStatByPhone", string.Format("{0}/{1}", actionId, phone));
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void AddStat(int actionId, string phone, string createdAt)
        {
            try
            {                
                // Same as the two-argument overload with createdAt appended as a third path
                // segment exactly as given, e.g. "AddStatByPhone/3/123/" followed by createdAt.
                PostWebServiceInfo("AddStatByPhone", string.Format("{0}/{1}/{2}", actionId, phone, createdAt));
            }
            catch (Exception)
            {
                _DialogService.ShowMessageBox(SpecificResources.Database_ConnectionErrorMessage, SpecificResources.Database_ConnectionErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The stored value is Base64 for 36 bytes, a 16-byte salt followed by a 20-byte PBKDF2
        /// hash; this constructor of Rfc2898DeriveBytes uses HMAC-SHA1 over the password's UTF-8
        /// bytes, here with 100000 iterations. Invalid Base64 or fewer than 36 decoded bytes
        /// throws, and SignInUser catches it.
        /// </summary>
        private static bool IsPasswordValid(string hashedPassword, string password)
        {
            var hashBytes = Convert.FromBase64String(hashedPassword);
            var salt = new byte[16];
            Array.Copy(hashBytes, 0, salt, 0, 16);
            var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000);
            var hash = pbkdf2.GetBytes(20);
            // Returns false at the first differing byte, so true needs all 20 to match; any bytes
            // past the 36th are ignored.
            for (var i = 0; i < 20; i++)
            {
                if (hashBytes[i + 16] != hash[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Plain GET; every failure, including a null response stream, becomes string.Empty, so an
        /// empty result covers both "no data" and "request failed".
        /// </summary>
        private string GetWebServiceInfo(string command, string parameters)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(
                    ApiAddress + command + "/" + parameters);
                Stream dataStream = webRequest.GetResponse().GetResponseStream();
                // A null stream raises an exception that the catch below turns into an empty
                // string.
                return new StreamReader(dataStream ?? throw new InvalidOperationException("Error when trying to find your location.")).ReadToEnd();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// POST with an optional JSON body; returns the response text, or string.Empty on any
        /// exception or when no response stream is available.
        /// </summary>
        private string PostWebServiceInfo(string command, string parameters, object obj = null)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(
                    ApiAddress + command + "/" + parameters);
                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";

                if (obj != null)
                {
                    // Disposing the writer closes the request stream, so the body is complete
                    // before GetResponse sends the request.
                    using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                    {
                        var json = JsonConvert.SerializeObject(obj);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }
                else
                {
                    // With no body the length is declared as zero, so the POST goes out without
                    // the request stream ever being opened.
                    webRequest.ContentLength = 0;
                }

                Stream dataStream = webRequest.GetResponse().GetResponseStream();
                if (dataStream is null)
                {
                    return string.Empty;
                }

                using (StreamReader stream = new StreamReader(dataStream))
                {
                    return stream.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same flow as the POST helper with method DELETE; RemoveComputer passes no body.
        /// </summary>
        private string DeleteWebServiceInfo(string command, string parameters, object obj = null)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(
                    ApiAddress + command + "/" + parameters);
                webRequest.ContentType = "application/json";
                webRequest.Method = "DELETE";

                if (obj != null)
                {
                    using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                    {
                        var json = JsonConvert.SerializeObject(obj);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }

                Stream dataStream = webRequest.GetResponse().GetResponseStream();
                if (dataStream is null)
                {
                    return string.Empty;
                }
                using (StreamReader stream = new StreamReader(dataStream))
                {
                    return stream.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same flow as the POST helper with method PUT, used by UpdateUser, RemoveUser and
        /// ResetPassword.
        /// </summary>
        private string PutWebServiceInfo(string command, string parameters, object obj = null)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(
                    ApiAddress + command + "/" + parameters);
                webRequest.ContentType = "application/json";
                webRequest.Method = "PUT";

                if (obj != null)
                {
                    using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                    {
                        var json = JsonConvert.SerializeObject(obj);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }
                else
                {
                    webRequest.ContentLength = 0;
                }

                Stream dataStream = webRequest.GetResponse().GetResponseStream();
                if (dataStream is null)
                {
                    return string.Empty;
                }
                using (StreamReader stream = new StreamReader(dataStream))
                {
                    return stream.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
