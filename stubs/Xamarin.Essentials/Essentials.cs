// Stand-in for the package Xamarin.Essentials, whose served build throws for every device call on
// this platform. The device features the app calls, done on this machine:
// - connectivity comes from this machine's network interfaces (the setting PHONE_NETWORK_ACCESS,
//   e.g. "None", overrides it);
// - the phone dialer, the map, the launcher and the share sheet print what the phone would do;
// - e-mail writes each message with its attachments into an outbox folder (the setting
//   PHONE_OUTBOX, by default "Phone/outbox" under the local application-data folder);
// - geolocation gives the device position set in PHONE_LATITUDE and PHONE_LONGITUDE, and no
//   position when they are not set (as with the GPS off).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("Phone")]

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    /// <summary>
    /// The network state of this machine.
    /// </summary>
    public static class Connectivity
    {
        private static EventHandler<ConnectivityChangedEventArgs> changed;
        private static string lastState;

        /// <summary>
        /// Internet when an interface other than loopback is up, Local when only loopback is, else None.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("PHONE_NETWORK_ACCESS");
                if (!string.IsNullOrWhiteSpace(setting))
                    return (NetworkAccess)Enum.Parse(typeof(NetworkAccess), setting, true);
                var up = UpInterfaces();
                if (up.Any(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    return NetworkAccess.Internet;
                return up.Any() ? NetworkAccess.Local : NetworkAccess.None;
            }
        }

        /// <summary>
        /// The kinds of the interfaces that are up, loopback left out.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            UpInterfaces().Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(x => Profile(x.NetworkInterfaceType)).Distinct().ToList();

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (changed == null)
                {
                    lastState = State();
                    NetworkChange.NetworkAddressChanged += OnNetworkChange;
                }
                changed += value;
            }
            remove
            {
                changed -= value;
                if (changed == null)
                    NetworkChange.NetworkAddressChanged -= OnNetworkChange;
            }
        }

        /// <summary>
        /// Looks at the network state again and tells the subscribers when it changed; the phone
        /// calls it when the user changes PHONE_NETWORK_ACCESS.
        /// </summary>
        internal static void OnNetworkChange(object sender, EventArgs e)
        {
            var state = State();
            if (state == lastState)
                return;
            lastState = state;
            changed?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }

        private static string State()
        {
            return NetworkAccess + ":" + string.Join(",", ConnectionProfiles);
        }

        private static List<NetworkInterface> UpInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up).ToList();
        }

        private static ConnectionProfile Profile(NetworkInterfaceType type)
        {
            switch (type)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.GigabitEthernet:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.FastEthernetFx:
                    return ConnectionProfile.Ethernet;
                case NetworkInterfaceType.Wireless80211:
                    return ConnectionProfile.WiFi;
                case NetworkInterfaceType.Ppp:
                case NetworkInterfaceType.Wwanpp:
                case NetworkInterfaceType.Wwanpp2:
                    return ConnectionProfile.Cellular;
                default:
                    return ConnectionProfile.Unknown;
            }
        }
    }

    /// <summary>
    /// Thrown when the phone has nothing that does what was asked.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A file handed to another app.
    /// </summary>
    public abstract class FileBase
    {
        protected FileBase(string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentNullException(nameof(fullPath));
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath) : base(fullPath)
        {
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    /// <summary>
    /// The e-mail app: each message goes into the outbox folder.
    /// </summary>
    public static class Email
    {
        /// <summary>
        /// The folder messages are written to.
        /// </summary>
        public static string Outbox =>
            Environment.GetEnvironmentVariable("PHONE_OUTBOX") is string setting && setting.Trim().Length > 0
                ? setting
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Phone", "outbox");

        /// <summary>
        /// Writes the message into a folder of its own in the outbox: message.txt (recipients,
        /// subject and body) and a copy of each attachment.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            var folder = Path.Combine(Outbox, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture));
            Directory.CreateDirectory(folder);
            foreach (var attachment in message.Attachments)
                File.Copy(attachment.FullPath, Path.Combine(folder, attachment.FileName), true);
            var text = new StringBuilder();
            text.AppendLine("To: " + string.Join("; ", message.To ?? new List<string>()));
            text.AppendLine("Subject: " + message.Subject);
            text.AppendLine("Attachments: " + string.Join("; ", message.Attachments.Select(x => x.FileName)));
            text.AppendLine();
            text.AppendLine(message.Body);
            File.WriteAllText(Path.Combine(folder, "message.txt"), text.ToString());
            Console.Out.WriteLine("[email] " + message.Subject + " -> " + folder);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Console.Out.WriteLine("[dialer] calling " + number);
        }
    }

    public static class Map
    {
        public static Task OpenAsync(double latitude, double longitude)
        {
            Console.Out.WriteLine("[map] " + latitude.ToString(CultureInfo.InvariantCulture) + ", " + longitude.ToString(CultureInfo.InvariantCulture));
            return Task.CompletedTask;
        }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine("[launcher] " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (!File.Exists(request.File.FullPath))
                throw new FileNotFoundException(request.File.FullPath);
            Console.Out.WriteLine("[launcher] file " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.Out.WriteLine("[share] " + request.Title + ": " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The position set in PHONE_LATITUDE and PHONE_LONGITUDE; none when either is not set.
        /// </summary>
        public static Task<Location> GetLocationAsync()
        {
            var latitude = Environment.GetEnvironmentVariable("PHONE_LATITUDE");
            var longitude = Environment.GetEnvironmentVariable("PHONE_LONGITUDE");
            if (string.IsNullOrWhiteSpace(latitude) || string.IsNullOrWhiteSpace(longitude))
                return Task.FromResult<Location>(null);
            return Task.FromResult(new Location(double.Parse(latitude, CultureInfo.InvariantCulture), double.Parse(longitude, CultureInfo.InvariantCulture)));
        }
    }
}
