// Stand-in for the Java.* classes of Xamarin.Android that the app calls: Java.Lang.Object (the
// base of the Android classes), Java.IO.File (a path on the device stand-in's disk),
// Java.Util.Random and Java.Util.Locale (the device's locale: env LANG, else en-US).
using System;
using System.IO;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string path;

        public File(string pathname)
        {
            path = pathname ?? throw new ArgumentNullException(nameof(pathname));
        }

        public string AbsolutePath
        {
            get { return path.Length == 0 ? Directory.GetCurrentDirectory() : System.IO.Path.GetFullPath(path); }
        }

        public bool Exists()
        {
            return path.Length > 0 && (System.IO.File.Exists(path) || Directory.Exists(path));
        }

        /// <summary>Makes this folder; its parent must exist. False when it could not be made.</summary>
        public bool Mkdir()
        {
            var parent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path).TrimEnd('/'));
            if (path.Length == 0 || Exists() || parent == null || !Directory.Exists(parent))
            {
                return false;
            }
            Directory.CreateDirectory(path);
            return true;
        }

        public override string ToString()
        {
            return path;
        }
    }
}

namespace Java.Util
{
    public class Random : Java.Lang.Object
    {
        private readonly System.Random random = new System.Random();

        public int NextInt(int bound)
        {
            return random.Next(bound);
        }
    }

    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        /// <summary>The device's locale: from env LANG (e.g. fr_FR.UTF-8), else en_US.</summary>
        public static Locale Default
        {
            get
            {
                var lang = (System.Environment.GetEnvironmentVariable("LANG") ?? string.Empty).Split('.', '@')[0];
                var parts = lang.Split('_', '-');
                if (parts[0].Length != 2)
                {
                    return new Locale("en", "US");
                }
                return new Locale(parts[0].ToLowerInvariant(), parts.Length > 1 ? parts[1].ToUpperInvariant() : string.Empty);
            }
        }

        public string Language { get; }
        public string Country { get; }

        public override string ToString()
        {
            return Country.Length == 0 ? Language : Language + "_" + Country;
        }
    }
}
