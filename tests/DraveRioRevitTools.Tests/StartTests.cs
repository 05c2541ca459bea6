/*
 * Checks the add-in's startup and ribbon in the host. After Session.OpenSample the manifest has
 * loaded the add-in, whose tab, panels and buttons are looked up by the ribbon's composed ids.
 * Buttons are pressed either on a host MainForm window or through Session.Run, and opened
 * addresses are observed through the file named in XDG_OPEN_LOG.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>The start: the host loads the add-in through its manifest and its ribbon works.</summary>
    public class StartTests
    {
        [Fact]
        public void TheManifestStartsTheAddInWhoseTabHoldsWhatSettingsLooksUp()
        {
            Session.OpenSample();
            RibbonControl ribbon = ComponentManager.Ribbon;

            Assert.Equal("QUAVOVEX Nordic", ribbon.FindTab("QUAVOVEX Nordic").Title);
            // Panel ids join the CustomCtrl_% prefix, the tab title and the panel name, separated
            // by %.
            foreach (string panel in new[] { "Sync", "Connect Elements", "Import/Export", "Add Filters", "Connect ElementsModify" })
            {
                Assert.NotNull(ribbon.FindPanel("CustomCtrl_%QUAVOVEX Nordic%" + panel, false));
            }
            // Each nesting level adds one CustomCtrl_% prefix and one %-separated name. Buttons
            // inside More's SecondarySettings group therefore carry three prefixes.
            foreach (string item in new[] {
                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%ButtonNameProjectLink",
                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings",
                "CustomCtrl_%CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings%ButtonNameSettings",
                "CustomCtrl_%CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings%ButtonNameSettingsManageParameters",
                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%ButtonNameMainSettings",
                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%Import/Export%ButtonNameReloadKeynote" })
            {
                Assert.NotNull(ribbon.FindItem(item, false, true));
            }
        }

        [Fact]
        public void SupportOpensItsAddressFromTheHostWindow()
        {
            // A unique log file, so only this test's opening can satisfy the wait below.
            string log = Path.Combine(Path.GetTempPath(), "xdg-open-" + Guid.NewGuid() + ".log");
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            Session.OpenSample();
            ComponentManager.Ribbon.FindTab("QUAVOVEX Nordic").IsActive = true;
            using (var window = new RevitHost.MainForm(Session.Host))
            {
                window.Show();
                Session.Find<Button>(window, "ButtonNameSupport").PerformClick();
                // After the click, the window's Status reports the command's name and result.
                Assert.StartsWith("Support: Succeeded", window.Status);
            }
            // The address may be written after the click returns, so the log is polled for up to
            // about five seconds.
            for (int i = 0; i < 50 && !File.Exists(log); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("https://support.example/", File.ReadAllText(log).Trim());
        }

        [Fact]
        public void ActivateProdLibActivatesTheProdLibTab()
        {
            Session.OpenSample();
            // A ProdLib tab is created when none exists, so the command has a tab to activate.
            if (ComponentManager.Ribbon.FindTab("ProdLib") == null)
            {
                new UIControlledApplication(new Autodesk.Revit.ApplicationServices.ControlledApplication(null, "2024")).CreateRibbonTab("ProdLib");
            }
            ComponentManager.Ribbon.FindTab("QUAVOVEX Nordic").IsActive = true;

            Assert.Equal(Result.Succeeded, Session.Run("ButtonNameActivateProdLib").Result);
            Assert.True(ComponentManager.Ribbon.FindTab("ProdLib").IsActive);
        }

        [Fact]
        public void ClosingTheHostShutsTheAddInDownWithoutError()
        {
            Session.OpenSample();
            // Shutdown returning true means the add-in's shutdown ran without error.
            Assert.True(Session.Host.Shutdown());
        }
    }
}
