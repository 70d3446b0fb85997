using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows.Forms;

using VALTETIA.Common;
using VALTETIA.Languages;
using VALTETIA.MsiUtilities;

using log4net;

using Microsoft.Win32;

namespace VALTETIA.BrowserAddin
{
  /// <summary>
  /// Install of Browser Addin is extension of setup. This is called during setup after the binary copied to 
  /// location. Post install of the setup this class performs the Set up of Browser addin.
  /// </summary>
  [RunInstaller(true)]
  public class AddinInstaller : Installer
  {
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private const string BHOKEYNAME = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
    /// <summary>
    /// Must hold the same value as strCATID_AppContainerCompatible, which is the form used as a
    /// registry key name.
    /// </summary>
    public Guid CATID_AppContainerCompatible = new Guid("59fb2056-d625-48d0-a944-1a85b5ab2640");
    private static readonly string strCATID_AppContainerCompatible = "{59fb2056-d625-48d0-a944-1a85b5ab2640}";
    private System.ComponentModel.IContainer components = null;

    public AddinInstaller()
    {
    }

    /// <summary>
    /// Perform registration of browser addin during setup
    /// </summary>
    /// <param name="stateSaver"></param>
    public override void Install(IDictionary stateSaver)
    {
      // Logging is configured only after base.Install, so messages logged before that point may
      // not go to the setup log.
      base.Install(stateSaver);
      logger.Info("Install of browser add-in started");
      LoggingConfiguration.ConfigureLoggingFromSrcDir(Context);
      RunningProcess.CheckConflictingProcessNotRunning(Context);
      AddinInstaller.Register();
      logger.Info("Install of browser add-in completed");
    }

    public override void Commit(IDictionary savedState)
    {
      base.Commit(savedState);
    }

    /// <summary>
    /// Perform if un registration of browser addin during setup
    /// </summary>
    /// <param name="savedState"></param>
    public override void Uninstall(IDictionary savedState)
    {
      // Logging is configured first so that the start message is recorded.
      LoggingConfiguration.ConfigureLogging(Context);
      logger.Info("Uninstall of Browser add-in started");
      RunningProcess.CheckConflictingProcessNotRunning(Context);
      // Unregister failures are logged and swallowed so that the uninstall continues. The
      // conflicting-process check above is outside the try, so its exceptions propagate.
      try
      {
        string installDir = ApplicationData.InstallDirectory;
        AddinInstaller.Unregister();
      }
      catch (Exception e)
      {
        logger.Error(e);
      }
      base.Uninstall(savedState);
      logger.Info("Uninstall of browser add-in completed");
      base.Uninstall(savedState);
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #endregion

    #region Register/Unregister Methods
    //--------------------------------------------------------------------
    // Perform registration/unregistration of add-in
    //--------------------------------------------------------------------

    public static void Register()
    {
      // Both the BHO and the toolbar types get their own CLSID keys. Only the BHO type is then
      // also passed to RegAsm.
      Register(typeof(AddinBho));
      Register(typeof(AddinToolbar));
      RegAsmRegistration.RegAsm(typeof(AddinBho));
    }

    public static void Unregister()
    {
      Unregister(typeof(AddinBho));
      Unregister(typeof(AddinToolbar));
      RegAsmRegistration.UnRegAsm(typeof(AddinBho));
    }

    // Contains common registration code 
    // creates registry subkeys under HKCR (or HKLM) 
    // - Classes/CLSID/{<CLSID>}  
    // 
    // Under Browser Help Objects key
    // Icons, checkboxes, etc can be associated with our addin
    // - Software/Microsoft/Windows/CurrentVersion/Explorer/
    //          Browser Helper Objects/{<CLSID>}
    internal static void Register(System.Type t)
    {
      logger.InfoFormat("Registration of type {0} from assembly started {1}", t.FullName, t.Assembly.FullName);
      // "B" format wraps the GUID in braces, which is the form CLSID key names use.
      string clsid = t.GUID.ToString("B");
      using (RegistryKey rkClass = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid))
      {
        using (RegistryKey rkLMClass = Registry.LocalMachine.CreateSubKey(@"Software\Classes\CLSID\" + clsid))
        {
          // can optionally create a "Category" key here, something like:
          // i.e. Classes/CLSID/{<CLSID>}/Category/{<CATID>}
          // although Shell extensions (which this product is) typically do not
          // specify category keys.
          using (RegistryKey rkCat = rkClass.CreateSubKey("Implemented Categories"))
          {
            using (RegistryKey rkLMCat = rkLMClass.CreateSubKey("Implemented Categories"))
            {
              // Note that below, we create a key for "InprocServer32". 
              // You need to create a subkey named InprocServer32 whose 
              // unnamed (Default) value is the path to the DLL to
              // load (this assembly). You also need to create the
              // name "ThreadingModel" with value "Both".
              using (RegistryKey rkInprocServer32 = rkClass.CreateSubKey("InprocServer32"))
              {
                using (RegistryKey rkLMInprocServer32 = rkLMClass.CreateSubKey("InprocServer32"))
                {
                  BandObjectAttribute[] bandObjectAttributes = (BandObjectAttribute[])t.GetCustomAttributes(typeof(BandObjectAttribute), false);
                  // Names and categories are written only for types with exactly one
                  // BandObjectAttribute. InprocServer32 is written for every type.
                  if (bandObjectAttributes.Length == 1)
                  {
                    RegisterGUID(clsid, rkClass, rkLMClass, rkCat, rkLMCat, bandObjectAttributes);
                  }
                  SetregistryValues(t, rkInprocServer32, rkLMInprocServer32);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets the display name and category keys. The BHO style adds a suffix to the name.
    /// </summary>
    private static void RegisterGUID(string guid, RegistryKey rkClass, RegistryKey rkLMClass, RegistryKey rkCat, RegistryKey rkLMCat, BandObjectAttribute[] boa)
    {
      LangUtils.SetupLanguagePack();
      var DefaultName = "Galdevia Collaboration Services";
      var name = DefaultName;
      BandObjectStyle style = 0;
      style = boa[0].Style;
      if ((style & BandObjectStyle.BHO) != 0)
      {
        name = DefaultName + " (BH0)";
      }
      rkClass.SetValue(null, name);
      rkClass.SetValue("MenuText", name);
      rkClass.SetValue("HelpText", name);
      rkLMClass.SetValue(null, name);
      rkLMClass.SetValue("MenuText", name);
      rkLMClass.SetValue("HelpText", name);
      // An empty category key is enough, because its presence is what marks the class as
      // implementing the category.
      using (RegistryKey newKey2 = rkCat.CreateSubKey(strCATID_AppContainerCompatible))
      { }

      using (RegistryKey newKey2 = rkLMCat.CreateSubKey(strCATID_AppContainerCompatible))
      { }

      RegisterForBandObjectStyle(guid, rkCat, rkLMCat, name, style);
    }

    private static void RegisterForBandObjectStyle(string guid, RegistryKey rkCat, RegistryKey rkLMCat, string name, BandObjectStyle style)
    {
      // Each style flag adds its own category key under both roots, so a type may be registered in
      // several places.
      if ((style & BandObjectStyle.Vertical) != 0)
      {
        using (RegistryKey newKey0 = rkCat.CreateSubKey("{00021493-0000-0000-C000-000000000046}"))
        {
        }
        using (RegistryKey newKey0 = rkLMCat.CreateSubKey("{00021493-0000-0000-C000-000000000046}"))
        {
        }
      }

      if ((style & BandObjectStyle.Horizontal) != 0)
      {
        using (RegistryKey newKey1 = rkCat.CreateSubKey("{00021494-0000-0000-C000-000000000046}"))
        {
        }
        using (RegistryKey newKey1 = rkLMCat.CreateSubKey("{00021494-0000-0000-C000-000000000046}"))
        {
        }
      }

      if ((style & BandObjectStyle.TaskbarToolBar) != 0)
      {
        using (RegistryKey newKey2 = rkCat.CreateSubKey("{00021492-0000-0000-C000-000000000046}"))
        {
        }
        using (RegistryKey newKey2 = rkLMCat.CreateSubKey("{00021492-0000-0000-C000-000000000046}"))
        {
        }
      }

      if ((style & BandObjectStyle.ExplorerToolbar) != 0)
      {
        // The value name is the CLSID and the value data is the display name.
        using (RegistryKey newKey2 = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar"))
        {
          newKey2.SetValue(guid, name);
        }
      }

      if ((style & BandObjectStyle.BHO) != 0)
      {
        // Register as a "Browser Helper Object" (to make it load automatically)
        using (RegistryKey rkBHO = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + guid))
        {
          // NoExplorer = 1 keeps Windows Explorer from loading the helper object, so it loads only
          // in the browser.
          rkBHO.SetValue("NoExplorer", 1, RegistryValueKind.DWord);
        }
      }
    }

    private static void SetregistryValues(Type t, RegistryKey rkInprocServer32, RegistryKey rkLMInprocServer32)
    {
      // Part 5: Set appropriate registry values for 
      // that subkey
      Assembly _Assembly = Assembly.GetExecutingAssembly();

      // Set InprocServer32 = MSCOREE.DLL 
      // Set InprocServer32\ThreadingModel  = Both
      // Set InprocServer32\Class = Your Class
      // Set InprocServer32\Assembly = Path to assembly
      // Set InprocServer32\RuntimeVersion = version
      rkInprocServer32.SetValue(null, "mscoree.dll");
      // The mscoree.dll shim loads the managed class named by Class from Assembly. These values
      // must match the built assembly or the object cannot be created.
      rkInprocServer32.SetValue("ThreadingModel", "Both");
      rkInprocServer32.SetValue("Class", t.FullName);
      rkInprocServer32.SetValue("Assembly", _Assembly.FullName);
      rkInprocServer32.SetValue("RuntimeVersion", _Assembly.ImageRuntimeVersion);

      rkLMInprocServer32.SetValue(null, "mscoree.dll");
      rkLMInprocServer32.SetValue("ThreadingModel", "Both");
      rkLMInprocServer32.SetValue("Class", t.FullName);
      rkLMInprocServer32.SetValue("Assembly", _Assembly.FullName);
      rkLMInprocServer32.SetValue("RuntimeVersion", _Assembly.ImageRuntimeVersion);
      logger.InfoFormat("Registration of type {0} from assembly completed {1}", t.FullName, t.Assembly.FullName);
    }

    // Perform unregistration 
    // removes registry subkeys under <Root>/Software/Classes
    // that were created for this PE component(s)
    internal static void Unregister(System.Type t)
    {
      logger.InfoFormat("Un-registration of type {0} from assembly started {1}", t.FullName, t.Assembly.FullName);

      string guid = t.GUID.ToString("B");
      var boa = (BandObjectAttribute[])t.GetCustomAttributes(typeof(BandObjectAttribute), false);
      if (boa.Length == 1)
      {
        BandObjectStyle style = 0;
        style = boa[0].Style;
        if ((style & BandObjectStyle.ExplorerToolbar) != 0)
        {
          RegistryKey rkIETtoolbars = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar");
          // Passing false means a missing value is not an error.
          rkIETtoolbars.DeleteValue(guid, false);
        }
      }
      RegistryKey rk = Registry.ClassesRoot.OpenSubKey("CLSID", true);
      // If key exists
      if (rk != null && rk.OpenSubKey(guid, true) != null)
      {
        // Delete it
        rk.DeleteSubKeyTree(guid);
      }

      rk = Registry.LocalMachine.OpenSubKey(BHOKEYNAME, true);
      if (rk != null)
      {
        // Does not throw when the BHO key is already absent.
        rk.DeleteSubKey(guid, false);
      }

      logger.InfoFormat("Un-registration of type {0} from assembly completed {1}", t.FullName, t.Assembly.FullName);
    }
    #endregion
  }
}
