using System.IO;
using Xunit;
using 阿里巴巴产品复制店铺搬家完美版;

// Each job of frmReg, run as the built program against the update-server stand-in.
public class ProgramTests
{
    const string LdUrl = "http://www.update.example/reg/20141130/LD.dll.up";

    [Fact]
    public void WithNoUpdateDueTheSplashGivesWayToTheMainWindowAndClosingItEndsTheProgram()
    {
        using (UpdateServer server = new UpdateServer())
        {
            server.Site("www.update.example", frmReg.swver);
            server.Pause(true);
            using (App app = new App(server))
            {
                Assert.NotNull(Screen.WaitFor(Screen.Splash));
                server.Pause(false);
                string main = Screen.WaitFor(frmReg.cname);
                Assert.NotNull(main);
                Assert.Null(Screen.Find(Screen.Splash));
                Screen.Close(main);
                Assert.True(app.Ended());
            }
        }
    }

    [Fact]
    public void AnUpdateDueIsDownloadedAppliedAndStarted()
    {
        using (UpdateServer server = new UpdateServer())
        {
            server.Site("www.update.example", "1.0.0.1", LdUrl, "http://www.update.example/reg/20141130/patch.up");
            server.Put("www.update.example/reg/20141130/LD.dll.up", Places.Updater.Value);
            server.Put("www.update.example/reg/20141130/patch.up", "patch");
            string[] dlls = { "BaiduSetMost.dll", "LD.dll", "IEAutomation.dll", "WaterMark.dll" };
            using (App app = new App(server, dlls))
            {
                Assert.Equal(0, app.ExitCode());
                Assert.Equal("Auto", app.Read("ran.txt"));
                Assert.Equal(Places.Updater.Value, File.ReadAllBytes(Path.Combine(app.Dir, "ld.dllAuto.exe")));
                Assert.Equal("patch", app.Read("update.exe"));
                Assert.False(File.Exists(Path.Combine(app.Dir, "Sunisoft.IrisSkin.dll")));
                Assert.All(dlls, dll => Assert.False(File.Exists(Path.Combine(app.Dir, dll))));
            }
        }
    }

    [Fact]
    public void WithoutADownloadAddressTheBackupChannelIsRead()
    {
        using (UpdateServer server = new UpdateServer())
        {
            server.Site("backup.update.example", frmReg.swver);
            server.Put("www.update.example/update/AlibabaCopy.htm", "<html></html>");
            using (App app = new App(server))
            {
                Assert.NotNull(Screen.WaitFor(frmReg.cname));
            }
        }
    }

    [Fact]
    public void AFailedFileComesFromTheMirrorAndWhenAllFallbacksFailTheProgramSkips()
    {
        using (UpdateServer server = new UpdateServer())
        {
            server.Site("www.update.example", "1.0.0.1", LdUrl);
            server.Put("mirror.update.example/reg/GH008904316.zip/LD.dll.up", Places.Updater.Value);
            using (App app = new App(server))
            {
                Assert.Equal(0, app.ExitCode());
                Assert.Equal(Places.Updater.Value, File.ReadAllBytes(Path.Combine(app.Dir, "ld.dllAuto.exe")));
            }
            File.Delete(Path.Combine(server.Root, "mirror.update.example/reg/GH008904316.zip/LD.dll.up"));
            using (App app = new App(server))
            {
                Screen.ClickOk();
                Assert.True(app.Ended());
            }
        }
    }

    [Fact]
    public void WithoutASoftwareLinkTheProgramSkipsToTheWebsite()
    {
        using (UpdateServer server = new UpdateServer())
        {
            server.Site("www.update.example", frmReg.swver);
            server.Put("www.update.example/update/soft.htm", "<html></html>");
            using (App app = new App(server))
            {
                Screen.ClickOk();
                Assert.True(app.Ended());
                Assert.Equal(frmReg.updateurl, app.Read("explorer.log"));
            }
        }
    }
}
