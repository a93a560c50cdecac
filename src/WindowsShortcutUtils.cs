using System;
using System.IO;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;


namespace Utilities
{
    public class WindowsShortcutUtils
    {
        /// <param name="shortcutName">Name of the shortcut</param>
        /// <param name="shortcutPath">Path where the shortcut will be go (Example: Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) )</param>
        /// <param name="targetPath">Path to the file or folder the shortcut points to.</param>
        /// <param name="description">The description appears in a tooltip when you've placed the cursor over the icon.</param>
        /// <param name="arguments">Arguments included in the shortcut</param>
        /// <param name="workingDirectory">The directory the program opens  Ex: RN without / at the end</param>
        public static void CreateShortcut(string shortcutName, string shortcutPath, string targetPath, string description, string arguments, string workingDirectory)
        {
            // ".lnk" is appended here, so shortcutName should not include it.
            string shortcutLocation = Path.Combine(shortcutPath, shortcutName + ".lnk");

            // Get the type of WSH's Shell object from its CLSID.
            Type shellType = Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"));

            // Create an instance of WSH's Shell object, cast to the interop interface for typed
            // access to CreateShortcut.
            WshShell shell = (WshShell)Activator.CreateInstance(shellType);

            // CreateShortcut only builds the object in memory. Nothing reaches disk until Save
            // writes it at shortcutLocation, so set every property first.
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutLocation);
            shortcut.Description = description;
            shortcut.TargetPath = targetPath;
            shortcut.Arguments = arguments;
            shortcut.WorkingDirectory = workingDirectory;
            shortcut.Save();
        }
    }
}
