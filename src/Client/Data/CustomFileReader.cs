/*
 * Reads files by platform: on Android, existence checks and reads go through the PluginToolWrapper
 * singleton, which returns the whole file as bytes; elsewhere, System.IO is used directly.
 */
namespace Client.Data
{
  using System;
  using System.IO;
  using global::Common;
  using norleTia.Platform;
  using UnityEngine;
  using XLog = Utility.XLog;

  internal class CustomFileReader
  {
    public static bool Exists(string path)
    {
      bool result = false;
      if (RuntimePlatform.Android == Application.platform) {
        result = Singleton<PluginToolWrapper>.singleton.FileExist(path);
      }
      else {
        result = File.Exists(path);
      }

      return result;
    }

    public static Stream OpenFile(string path)
    {
      Stream result = null;
      try {
        if (RuntimePlatform.Android == Application.platform) {
          XLog.GetLog<CustomFileReader>().Debug(string.Format("OpenFile:{0}", path));
          byte []bytes = Singleton<PluginToolWrapper>.singleton.OpenFile(path);
          // If the plugin returns no bytes, result stays null and the error is logged.
          if (null == bytes) {
            XLog.GetLog<CustomFileReader>().Error(string.Format("null == bytes:{0}", path));
          }
          else {
            result = new MemoryStream(bytes);
          }
        }
        else {
          result = File.OpenRead(path);
        }
      }
      catch (Exception e) {
        // Exceptions are logged and swallowed, so callers must check for a null stream.
        XLog.GetLog<CustomFileReader>().Fatal(e.ToString());
      }

      return result;
    }
  }
}
