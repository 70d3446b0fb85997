/*
 * Holds shared helpers for the Outlook add-in: a cached read of custom passcode tokens from the
 * client proxy's configuration, conversion of GDI+ images and icons into frozen WPF image sources,
 * and placing a call through the proxy after a service heartbeat check. The image and icon paths
 * each build a Bitmap and pass it to ConvertBitmapToImageSource, which frees the native handle it
 * creates.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using Galdevia.Collaboration.ClientProxy;
using VALTETIA.Languages.Properties;

namespace VALTETIA.OutlookAddinCommon;

public static class Utility
{
    /// <summary>
    /// The logging engine
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Token separators
    /// </summary>
    public const char TokenSeperators = '|';

    /// <summary>
    /// The both option string
    /// </summary>
    public const string BothOptionString = "both";

    // The PasscodeTokens, the value will be read from Configuration.ApplicationConfiguration.Conference.PasscodeTokens when the configuration is available.
    private static string customPasscodeTokens = null;

    /// <summary>
    /// Gets the custom passcode tokens.
    /// </summary>
    public static string CustomPasscodeTokens
    {
        get
        {
            // Until the whole configuration chain exists the field stays null and null is
            // returned; after one read the value is cached, and a missing setting is stored as an
            // empty string so it is not read again.
            if (customPasscodeTokens == null && Proxy.Configuration != null && Proxy.Configuration.ApplicationConfiguration != null && Proxy.Configuration.ApplicationConfiguration.Conference != null)
            {
                customPasscodeTokens = Proxy.Configuration.ApplicationConfiguration.Conference.PasscodeTokens ?? string.Empty;
            }

            return customPasscodeTokens;
        }
    }

    public static ImageSource ConvertImageToImageSource(System.Drawing.Image image)
    {
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image);

        return ConvertBitmapToImageSource(bitmap);
    }

    public static ImageSource ConvertIconToImageSource(System.Drawing.Icon icon)
    {
        System.Drawing.Bitmap bitmap = icon.ToBitmap();

        return ConvertBitmapToImageSource(bitmap);
    }

    public static ImageSource ConvertBitmapToImageSource(System.Drawing.Bitmap bitmap)
    {
        // GetHbitmap allocates a GDI handle that WPF does not release, so DeleteObject frees it
        // after the WPF copy is made.
        IntPtr bitmapHandle = bitmap.GetHbitmap();
        ImageSource bitmapSource = null;

        try
        {
            bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(bitmapHandle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
        finally
        {
            // Freezing makes the image source read-only so it can be shared across threads.
            bitmapSource.Freeze();
            DeleteObject(bitmapHandle);
        }

        return bitmapSource;
    }

    [DllImport("gdi32")]
    private static extern int DeleteObject(IntPtr o);

    public delegate void FormCloseEventHandler(object o, EventArgs e);

    public static void MakeCall(string uri)
    {
        // Verify that the service is running
        if (Proxy.ServiceHeartbeat())
        {
            logger.DebugFormat("Utilities:: Make call - {0}", uri);
            Proxy.MakeCall(uri);
        }
        else
        {
            // When the heartbeat fails, no call is attempted and the user only sees a localized
            // message.
            MessageBox.Show(Resources.serviceNotRunning);
        }
    }
}
