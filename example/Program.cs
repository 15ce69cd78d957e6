// Example host program: registers a user with the licence API, signs in, shows the licence,
// adds this machine and records a usage statistic, printing each result.
using System;
using System.Linq;
using System.Net.NetworkInformation;

using GalviNor.Integration.Utility.DatabaseAccess;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // PHONE, NAME and PASSWORD are all required; with fewer arguments only the usage line
            // is printed and nothing is sent.
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: mono Example.exe PHONE NAME PASSWORD");
                return;
            }

            var phone = args[0];
            // Any message box the service raises is printed to the console as "caption: message"
            // instead of shown.
            var service = new DatabaseModelManagerService(new ConsoleDialogService());
            // A phone that is already registered skips registration, but the run still signs in
            // with the given password, so a different password makes the sign-in print False.
            if (service.PhoneAlreadyUsed(phone))
            {
                Console.WriteLine("Phone already used: " + phone);
            }
            else
            {
                var user = service.GetEmptyUser();
                user.Phone = phone;
                user.Name = args[1];
                user.Password = args[2];
                service.AddUser(user);
                Console.WriteLine("Registered: " + user.Name);
            }

            Console.WriteLine("Signed in: " + service.SignInUser(phone, args[2]));
            var license = service.GetLicense(phone);
            // A missing licence prints "no licence"; otherwise the integer Activated value is
            // printed as is.
            Console.WriteLine("Licence activated: " + (license is null ? "no licence" : license.Activated.ToString()));
            Console.WriteLine("Blocked: " + service.IsUserBlocked(phone));

            // Uses the hardware address of the first non-loopback interface, as uppercase hex with
            // no separators; First throws if the machine has no such interface.
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .First(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .GetPhysicalAddress().ToString();
            // The address check keeps repeated runs on one machine from adding it twice.
            if (service.IsComputerAlreadyAdded(phone, address))
            {
                Console.WriteLine("Computer already added: " + address);
            }
            else
            {
                var computer = service.GetEmptyComputer();
                computer.MachineName = Environment.MachineName;
                computer.PhysicalAddress = address;
                service.AddComputer(phone, computer);
                Console.WriteLine("Computer added: " + address);
            }

            foreach (var computer in service.GetUserComputers(phone))
            {
                Console.WriteLine("Computer: " + computer.MachineName + " " + computer.PhysicalAddress);
            }

            // Records action id 1 for this phone through the overload that takes no time string.
            service.AddStat(1, phone);
            Console.WriteLine("Statistic recorded for action 1");
        }
    }
}
