/*
 * Puts a shortcut to the program on the user's desktop, named after the tool (or the name the user
 * typed) and showing the branding's desktop icon from the program's folder. The shortcut is
 * written through the Windows shell; where there is none, nothing is created.
 */
using System;
using System.IO;
using System.Reflection;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;

namespace lanleLor.GUI
{
    public class DesktopIconCreator
    {
        private readonly IBranding _branding;

        public DesktopIconCreator(IBranding branding)
        {
            _branding = branding;
        }

        public void CreateDesktopIcon()
        {
            CreateDesktopIcon(_branding.ToolName);
        }

        public void CreateDesktopIcon(string name)
        {
            var shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null)
            {
                Logger.GetLogger().LogWarning("No desktop shortcut created: this system has no Windows shell.");
                return;
            }

            var program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            var programDirectory = Path.GetDirectoryName(program);
            var shortcutFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name + ".lnk");

            var shell = Activator.CreateInstance(shellType);
            var shortcut = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { shortcutFile });
            var shortcutType = shortcut.GetType();
            shortcutType.InvokeMember("TargetPath", BindingFlags.SetProperty, null, shortcut, new object[] { program });
            shortcutType.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, shortcut, new object[] { programDirectory });
            shortcutType.InvokeMember("IconLocation", BindingFlags.SetProperty, null, shortcut, new object[] { Path.Combine(programDirectory, _branding.DesktopIconSource ?? string.Empty) });
            shortcutType.InvokeMember("Save", BindingFlags.InvokeMethod, null, shortcut, null);
            Logger.GetLogger().LogInfo("Desktop shortcut {0} created", shortcutFile);
        }
    }
}
