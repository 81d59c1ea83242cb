// Stand-in for the Android calls RalriTix.Droid makes (Mono.Android): the device's API level and its external
// storage folder, both set in the stand-in phone's settings (PHONE_API_LEVEL, default 33;
// PHONE_EXTERNAL_STORAGE, default a folder "sdcard" in local app data).
using System;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt =>
                (BuildVersionCodes)int.Parse(System.Environment.GetEnvironmentVariable("PHONE_API_LEVEL") ?? "33");
        }
    }

    public static class Environment
    {
        public static string DirectoryDocuments => "Documents";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(
            System.Environment.GetEnvironmentVariable("PHONE_EXTERNAL_STORAGE")
            ?? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "sdcard"));
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}
