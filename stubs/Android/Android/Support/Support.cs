// Stand-in for the Android support library (v4): NotificationCompat.Builder and BigTextStyle
// (build the notifications the tray shows), and FileProvider (content:// URIs for the app's files,
// which the device's viewer opens).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Style : Java.Lang.Object
        {
            internal string Text { get; set; }
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();
            private Style style;

            public Builder(Context context)
            {
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetLights(Color argb, int onMs, int offMs)
            {
                return this;
            }

            public Builder SetStyle(Style style)
            {
                this.style = style;
                return this;
            }

            /// <summary>An indeterminate progress bar shows the notification as in progress.</summary>
            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                notification.InProgress = indeterminate || progress < max;
                return this;
            }

            public Notification Build()
            {
                // Big text replaces the notification's text here, where Android keeps the content
                // text for the collapsed notification and shows the big text when it is expanded.
                if (style?.Text != null)
                {
                    notification.Text = style.Text;
                }
                return notification;
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class FileProvider
    {
        private static readonly Dictionary<string, string> files = new Dictionary<string, string>();

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // The URI is built for any file, with no check of the provider's configured paths;
            // Android's FileProvider throws IllegalArgumentException for a file outside them.
            var uri = "content://" + authority + "/root" + file.AbsolutePath;
            lock (files)
            {
                files[uri] = file.AbsolutePath;
            }
            return Android.Net.Uri.Parse(uri);
        }

        /// <summary>The file behind a content URI that GetUriForFile gave, or null.</summary>
        internal static string FileFor(Android.Net.Uri uri)
        {
            lock (files)
            {
                return files.TryGetValue(uri.ToString(), out var path) ? path : null;
            }
        }
    }
}
