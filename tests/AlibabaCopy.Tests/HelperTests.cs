using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using 阿里巴巴产品复制店铺搬家完美版;

// frmReg's public helpers, called in this process.
public class HelperTests
{
    [Fact]
    public void GethtmlReadsAPageThroughTheProxyAndGivesTheErrorAfterThreeTries()
    {
        using (UpdateServer server = new UpdateServer())
        {
            server.Put("www.update.example/page.htm", "<p>阿里巴巴产品复制</p>");
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
            CookieContainer cookie = new CookieContainer();
            Assert.Equal("<p>阿里巴巴产品复制</p>", frmReg.WebHelper.Gethtml("http://www.update.example/page.htm", Encoding.UTF8, ref cookie, "", "", "", "", 0, 0));
            Assert.Contains("404", frmReg.WebHelper.Gethtml("http://www.update.example/missing.htm", Encoding.UTF8, ref cookie, "", "", "", "", 0, 0));
            Assert.Equal(3, server.Requests("missing.htm", 3));
        }
    }

    [Fact]
    public void DecryptStrUndoesEncryptStrAndGivesZeroForOtherText()
    {
        string plain = frmReg.ename + "|1.0.0.1|http://www.update.example/reg/20141130/LD.dll.up";
        string secret = frmReg.WebHelper.EncryptStr(plain, "YOUR_DES_KEY_16C");
        Assert.Matches("^[0-9A-F]+$", secret);
        Assert.Equal(plain, frmReg.WebHelper.DecryptStr(secret, "YOUR_DES_KEY_16C"));
        Assert.Equal("0", frmReg.WebHelper.DecryptStr("not a ciphertext", "YOUR_DES_KEY_16C"));
    }

    [Fact]
    public void SetTxtAndSetBtnSetTheTextOnTheUiThread()
    {
        Form form = new Form();
        TextBox box = new TextBox();
        Button button = new Button();
        ManualResetEvent shown = new ManualResetEvent(false);
        Thread ui = new Thread(() =>
        {
            form.Controls.Add(box);
            form.Controls.Add(button);
            form.Shown += delegate { shown.Set(); };
            Application.Run(form);
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(shown.WaitOne(30000));
        frmReg.SetTxt("文本框", box);
        frmReg.SetBtn("按钮", button);
        Assert.Equal("文本框|按钮", form.Invoke(new Func<string>(() => box.Text + "|" + button.Text)));
        Assert.Equal("界面", form.Invoke(new Func<string>(() => { frmReg.SetBtn("界面", button); return button.Text; })));
        form.Invoke(new MethodInvoker(form.Close));
        ui.Join(10000);
    }

    [Fact]
    public void DeleteFilesEmptyTheFolderAndKeepIt()
    {
        string dir = Places.TempDir();
        foreach (Action<string> delete in new Action<string>[] { frmReg.deleteFiles3, frmReg.deleteFiles })
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "b");
            delete(dir);
            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }
    }
}
