using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Net;
using System.Management;

namespace 阿里巴巴产品复制店铺搬家完美版
{
    public class frmReg : System.Windows.Forms.Form
    {
        string updateroot = Application.StartupPath + "\\updatefile\\";
        string newfilename = ename;

        Thread CkckUpdate;
        Thread fThread;
        List<string> Templist = new List<string>();
        List<string> AllUrls = new List<string>();
        string geturl = "http://www.update.example/update/AlibabaCopy.htm";
        private static string m_filelocation = "";
        public static string ename = "CCCCCCAAAAAA20141130";//程序的标示
        public static string updateurl = "www.update.example";//更新地址
        public static string cname = "阿里巴巴产品复制店铺搬家完美版";
        public static string swver = "1.0.0.0";//软件版本
        //下载文件的编码,对应为gb2312或utf-8
        System.Text.Encoding mydecode = System.Text.Encoding.GetEncoding("utf-8");
        System.Text.Encoding myencode = System.Text.Encoding.UTF8;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lab_updatemessage;
        private Sunisoft.IrisSkin.SkinEngine skinEngine1;

        public frmReg()
        {
            InitializeComponent();
        }

        private void frmReg_Load(object sender, EventArgs e)
        {
            timer2.Enabled = true;
            fThread = new Thread(Update);
            fThread.IsBackground = true;
            fThread.Start();
        }
        //欢迎页面需要处理的事情
        private void Update()
        {
            //判断是否需要更新
            Version swvers = new Version(swver);
            Version sversion = new Version();
            CookieContainer mycookie = new CookieContainer();
            Match urlmatch, matchver;
            //获取更新地址
            try
            {
                string webstr = WebHelper.Gethtml(geturl, myencode, ref mycookie, "", "", "", "", 0, 0);
                urlmatch = Regex.Match(webstr, @"<下载地址>([\s\S]*?)</下载地址>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (urlmatch.Success)
                {
                    geturl = "http://www.update.example/update/soft.htm";
                }
                else
                {
                    geturl = "http://backup.update.example/update/soft.htm";
                }
            }
            catch (Exception err) 
            {
                MessageBox.Show(err.Message + "\n如果更新不成功，请进入备用通道更新！");            
            }
            //获取并判断软件更新内容
            try
            {
                string webstr = WebHelper.Gethtml(geturl, myencode, ref mycookie, "", "", "", "", 0, 0);
                urlmatch = Regex.Match(webstr, @"<软件链接>([\s\S]*?)</软件链接>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (urlmatch.Success)
                {
                    string listurl = urlmatch.Groups[1].Value;
                    webstr = WebHelper.Gethtml("http://" + listurl, myencode, ref mycookie, "", "", "", "", 0, 0);
                    matchver = Regex.Match(webstr, @"<最新代码>([\s\S]*?)</最新代码>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (matchver.Success)
                    {
                        string myver = matchver.Groups[1].Value;
                        string[] sverlist = myver.Split('_');
                        foreach (string verstr in sverlist)
                        {
                            string findstr = WebHelper.DecryptStr(verstr, "YOUR_DES_KEY_16C");
                            if (findstr.Split('|')[0].Trim('\n') == ename)
                            {
                                sversion = new Version(findstr.Split('|')[1]);
                                foreach (string getlist in findstr.Split('|'))
                                {
                                    Templist.Add(getlist.Trim('\n'));
                                }
                                newfilename = Templist[0].Trim('\n');
                                Templist.Remove(Templist[0]);
                                Templist.Remove(Templist[0]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("软件没有设置更新");
                    }
                }
                else
                {
                    throw new Exception("请检查软件链接");
                }
            }
            catch (Exception err)
            {
                Skip(err.Message + "如果更新不成功，请进入备用通道更新！");
            }
            if (swvers.CompareTo(sversion) < 0)
            {
                try
                {
                    if (!Directory.Exists(updateroot))
                    {
                        Directory.CreateDirectory(updateroot);
                    }
                    deleteFiles3(updateroot);
                }
                catch (Exception err)
                {
                    Skip(err.Message + "更新出错，请进入备用通道更新！");
                }
                CkckUpdate = new Thread(DownFile);
                CkckUpdate.IsBackground = true;
                CkckUpdate.Start();
            }
            else
            {
                this.Invoke(new MethodInvoker(this.Hide));
                Application.Run(new Form1());
            }
        }
        private void DownFile()
        {
            AllUrls.Clear();
            AllUrls.Add("http://www.update.example/reg/GH008904316.zip");
            AllUrls.Add("http://mirror.update.example/reg/GH008904316.zip");
            AllUrls.Add("http://download.csdn.net/detail/exampleuser/8209229");
            try
            {
                this.Invoke(new MethodInvoker(delegate { lab_updatemessage.Text = "正在下载数据显示..."; }));
                int tCount = Templist.Count;
                int tAdd = 1;
                foreach (string tempSoftUrl in Templist)
                {
                    string swurl = tempSoftUrl;
                    while (true)
                    {
                        try
                        {
                            GP2.Download download = new GP2.Download(1, swurl,updateroot);
                            download.setFileRename(swurl.Substring(swurl.LastIndexOf('/') + 1));
                            if (File.Exists(download.getSaveFile()))
                            {
                                File.Delete(download.getSaveFile());
                            }
                            download.StartThread();
                            this.Invoke(new MethodInvoker(delegate { progressBar1.Maximum = (int)download.getFileContentSize(); }));
                            while (!download.getConnectionInputStreamState())
                            {
                                this.Invoke(new MethodInvoker(delegate { this.progressBar1.Value = download.getProgressBarValueSize(); }));
                                this.Invoke(new MethodInvoker(delegate { lab_updatemessage.Text = "正在下载第" + tAdd.ToString() + "个文件共" + tCount + "个:" + progressBar1.Value + "/" + progressBar1.Maximum; }));
                            }
                            tAdd++;
                            break;
                        }
                        catch (Exception err)
                        {
                            if (swurl.Contains("www.update.example"))
                            {
                                AllUrls.Remove("http://www.update.example/reg/GH008904316.zip");
                            }
                            else if (swurl.Contains("mirror.update.example"))
                            {
                                AllUrls.Remove("http://mirror.update.example/reg/GH008904316.zip");
                            }
                            else if (swurl.Contains("csdn"))
                            {
                                AllUrls.Remove("http://download.csdn.net/detail/exampleuser/8209229");
                            }
                            if (AllUrls.Count < 1)
                            {
                                Skip(err.Message + "下载出错，请进入备用通道更新！");
                                break;
                            }
                            string letter="";
                            Match match = Regex.Match(swurl, @"\d{8}(.*?)$", RegexOptions.IgnoreCase);
                            if (match.Success)
                            {
                                letter = match.Groups[1].Value;
                            }
                            else
                            {
                                Skip("文件命名错误大侠！");
                            }
                            swurl = AllUrls[0] + letter;
                            continue;
                        }
                        
                    }
                }
                this.Invoke(new MethodInvoker(delegate { lab_updatemessage.Text = "更新文件正在拷贝..."; }));
                try
                {
                    //1.首先删除自动更新的文件
                    string[] DeleteFilelist = new string[] { "BaiduSetMost.dll", "LD.dll", "IEAutomation.dll", "WaterMark.dll", "Sunisoft.IrisSkin.dll" };
                    foreach (string delteFileInfo in DeleteFilelist)
                    {
                        if (File.Exists(Application.StartupPath + "\\" + delteFileInfo))
                        {
                            File.Delete(Application.StartupPath + "\\" + delteFileInfo);
                        }
                        if (File.Exists(updateroot + "\\" + delteFileInfo + ".up"))
                        {
                            m_filelocation = Application.StartupPath + "\\" + delteFileInfo.ToLower().Replace(".exe", "") + "Auto.exe";
                            if (File.Exists(m_filelocation))
                            {
                                File.Delete(m_filelocation);
                            }
                            File.Move(updateroot + "\\" + delteFileInfo + ".up", m_filelocation);
                        }
                    }

                }
                catch (Exception err)
                {
                    Skip(err.Message + "000更新替换文件失败！");
                }
                //3.更新自身文件
                DirectoryInfo targetDir = new DirectoryInfo(updateroot);
                try
                {
                    foreach (FileInfo fbak in targetDir.GetFiles())
                    {

                        string strFileName2 = fbak.ToString().Substring(0, fbak.ToString().Length - 5);
                        if (File.Exists(updateroot + "\\" + strFileName2))
                        {
                            File.Delete(updateroot + "\\" + strFileName2);
                        }
                        if (File.Exists(updateroot + "\\" + strFileName2 + ".up"))
                        {
                            File.Move(updateroot + "\\" + strFileName2 + ".up", updateroot + "\\" + strFileName2);
                        }
                    }
                    foreach (FileInfo fbak in targetDir.GetFiles())
                    {
                        if (fbak.Extension == ".up")
                        {
                            if (File.Exists(Application.StartupPath + "\\update.exe"))
                            {
                                File.Delete(Application.StartupPath + "\\update.exe");
                            }
                            File.Move(fbak.FullName, Application.StartupPath + "\\update.exe");
                        }
                    }
                    
                }
                catch (Exception err)
                {
                    Skip(err.Message + "001更新替换文件失败！");
                }
                if (!File.Exists(m_filelocation))
                {
                    Skip("升级文件都没有");
                }
                try
                {
                    System.Diagnostics.Process.Start(m_filelocation, @"Auto");
                }
                catch (Exception err)
                {
                    Skip(err.Message + "004更新替换文件失败！");
                }
                Application.ExitThread();
                Application.Exit();
                Environment.Exit(0);
            }
            catch (Exception err)
            {
                Skip(err.Message + "遇到问题请联系淘宝示例小店\n更新出问题了！");
            }
        }

        /// <summary>
        /// 更新出现问题的时候进行如下操作
        /// </summary>
        /// <param name="showstr"></param>
        private void Skip(string showstr)
        {
            System.Windows.Forms.MessageBox.Show(cname + "在更新的时候遇到一些问题！\n" + showstr + "\n我将自动跳转网站下载最新版本安装覆盖,\n确定后我将自动关闭，请重新打开！");
            WebOpen(updateurl);
            System.Windows.Forms.Application.Exit();
            System.Environment.Exit(0);
        }
        //跳转网站
        private void WebOpen(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch
            {
                Process.Start("explorer", url);
            }
        }
        /// <summary>
        /// 定义一个在线程进程中显示的接口
        /// </summary>
        /// <param name="content"></param>
        /// <param name="logcontrol"></param>
        public delegate void SetTxtboxValue(string content, System.Windows.Forms.Control logcontrol);
        public static void SetTxt(string content, System.Windows.Forms.Control logcontrol)
        {
            if (logcontrol.InvokeRequired)//等待异步 
            {
                SetTxtboxValue stb = new SetTxtboxValue(SetTxt);
                IAsyncResult ira = logcontrol.BeginInvoke(stb, new object[] { content, logcontrol });
                try
                {
                    stb.EndInvoke(ira);
                }
                catch { }
            }
            else
            {
                ((System.Windows.Forms.TextBox)logcontrol).Text = content;
            }
        }

        /// <summary>
        /// 定义一个在线程进程中显示的接口
        /// </summary>
        /// <param name="content"></param>
        /// <param name="logcontrol"></param>
        public delegate void SetBtnboxValue(string content, System.Windows.Forms.Control logcontrol);
        public static void SetBtn(string content, System.Windows.Forms.Control logcontrol)
        {
            if (logcontrol.InvokeRequired)//等待异步 
            {
                SetBtnboxValue stb = new SetBtnboxValue(SetBtn);
                IAsyncResult ira = logcontrol.BeginInvoke(stb, new object[] { content, logcontrol });
                try
                {
                    stb.EndInvoke(ira);
                }
                catch { }
            }
            else
            {
                logcontrol.Text = content;
            }
        }

        //总的提示条宽度，最大为1024KB
        //加载时缓慢前进到1024KB，软件加载时每次增加10240KB所占的条
        private void timer1_Tick(object sender, EventArgs e)
        {
            progressBar1.Step = 10240;
            if (progressBar1.Value < 1000000)
            {
                progressBar1.PerformStep();
            }
            else
            {
                timer2.Enabled = false;
            }
        }
        private void frmReg_Shown(object sender, EventArgs e)
        {
        }
        #region 删除子目录和文件
        /// <summary>
        /// 删除文件夹中的子目录及文件
        /// </summary>
        /// <param name="strDir">文件路径</param>
        public static void deleteFiles3(string strDir)
        {
            if (Directory.Exists(strDir))  //如果存在这个文件夹删除其内容 
            {
                string[] dirs = Directory.GetDirectories(strDir); //定义一个字符串数组存储路径指的文件 
                string[] files = Directory.GetFiles(strDir);
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                foreach (string dir in dirs)
                {
                    Directory.Delete(dir, true); //第二个布尔表示是否删除文件夹中的文件 
                }
            }
        }
        /// <summary>
        /// 递归删除文件夹目录及文件
        /// </summary>
        /// <param name="strDir">文件路径</param>
        public static void deleteFiles(string strDir)
        {
            if (Directory.Exists(strDir))  //如果存在这个文件夹删除之 
            {
                Directory.Delete(strDir, true);   //第二个布尔表示是否删除文件夹中的文件 
            }
            Directory.CreateDirectory(strDir);   //重新创建这个文件夹 
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReg));
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lab_updatemessage = new System.Windows.Forms.Label();
            this.skinEngine1 = new Sunisoft.IrisSkin.SkinEngine(((System.ComponentModel.Component)(this)));
            this.SuspendLayout();
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(7, 22);
            this.progressBar1.Maximum = 1024000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(453, 19);
            this.progressBar1.TabIndex = 27;
            // 
            // lab_updatemessage
            // 
            this.lab_updatemessage.AutoSize = true;
            this.lab_updatemessage.Location = new System.Drawing.Point(11, 51);
            this.lab_updatemessage.Name = "lab_updatemessage";
            this.lab_updatemessage.Size = new System.Drawing.Size(239, 12);
            this.lab_updatemessage.TabIndex = 28;
            this.lab_updatemessage.Text = "正在检查软件更新，请稍候...";
            // 
            // skinEngine1
            // 
            this.skinEngine1.SerialNumber = "";
            this.skinEngine1.SkinFile = "skin\\Default.ssk";
            this.skinEngine1.SkinStreamMain = ((System.IO.Stream)(resources.GetObject("skinEngine1.SkinStreamMain")));
            // 
            // frmReg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(468, 81);
            this.ControlBox = false;
            this.Controls.Add(this.lab_updatemessage);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmReg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmReg_Load);
            this.Shown += new System.EventHandler(this.frmReg_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// 获取硬件信息
        /// </summary>
        private class HardwareInfo
        {
            /// <summary>
            /// 获取当前激活的网卡MAC地址
            /// </summary>
            /// <returns>当前激活的网卡MAC地址</returns>
            public static string GetMacAddress()
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                String MACAddress = "";
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        MACAddress = mo["MacAddress"].ToString();
                    }
                }
                return (MACAddress);
            }

            /// <summary>
            /// 获取硬盘卷标号
            /// </summary>
            /// <returns>硬盘卷标号</returns>
            public static string GetVolumeSerial()
            {
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
                disk.Get();
                return disk.GetPropertyValue("VolumeSerialNumber").ToString();
            }

            /// <summary>
            /// 获取CPU序列号
            /// </summary>
            /// <returns></returns>
            public static string GetCpuId()
            {
                try
                {
                    ManagementClass mc = new ManagementClass("Win32_Processor");
                    ManagementObjectCollection moc = mc.GetInstances();
                    string strID = null;
                    foreach (ManagementObject mo in moc)
                    {
                        strID = mo.Properties["ProcessorId"].Value.ToString();
                        break;
                    }
                    return strID;
                }
                catch
                {
                    return "";
                }
            }

            public static string GetDiskSerial()
            {

                try
                {
                    string CPUID = "";
                    string strMainBoard;
                    ManagementClass mbs = new ManagementClass("Win32_DiskDrive");
                    ManagementObjectCollection mbsList = mbs.GetInstances();
                    foreach (ManagementObject mo in mbsList)
                    {
                        strMainBoard = (string)mo.Properties["SerialNumber"].Value;
                        if (strMainBoard.IndexOf("0") < 0)
                        {
                            CPUID = strMainBoard;
                            break;
                        }
                    }
                    mbsList = null;
                    return CPUID;
                }
                catch
                {
                    return "000000ERROR000000";
                }
            }

            private static string GetBoardSerial()
            {
                try
                {
                    ManagementClass mc = new ManagementClass("Win32_BaseBoard");
                    ManagementObjectCollection moc = mc.GetInstances();
                    string strMac = "";
                    foreach (ManagementObject mo in moc)
                    {
                        strMac = mo["SerialNumber"].ToString();
                        break;
                    }
                    return strMac;
                }
                catch (Exception)
                {
                    return "000000000000ERROR000000000000";

                }
            }
        }
        public class WebHelper
        {
            #region 获取http内容无编码控制
            /// <summary>
            /// 获取网页内容 中文也可获得
            /// </summary>
            /// <param name="url">url地址</param>
            /// <param name="myencode">编码类型example:"gb2312","utf-8"</param>
            /// <param name="cookie">cookiecontainer</param>
            /// <param name="myrefer">发送数据包中的reffer参数</param>
            /// <param name="myaccept">mecept参数</param>
            /// <param name="myagent">mambent参数</param>
            /// <param name="myproxyIp">代理IP</param>
            /// <param name="myproxyPort">代理端口</param>
            /// <param name="mytimeout">连接超时时间</param>
            /// <returns>获得的网页内容</returns>
            public static string Gethtml(string url, Encoding myencode, ref CookieContainer cookie, string myrefer, string myaccept, string myagent, string myproxyIp, int myproxyPort, int mytimeout)
            {
                bool myproxysign = true;
                if (myagent.Trim() == "")
                    myagent = "Mozilla/4.0(compatible; MSIE 8; Windows NT 5.1;)";
                if (myproxyIp.Trim() == "" || myproxyPort == 0)
                    myproxysign = false;
                if (myaccept.Trim() == "")
                    myaccept = "application/x-shockwave-flash, image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
                if (mytimeout == 0)
                    mytimeout = 100000;
                string strbuff = "";
                int errcount = 2;//3次错误机会
                while (true)
                {
                    try
                    {
                        HttpWebRequest mywebquest = (HttpWebRequest)HttpWebRequest.Create(url);

                        mywebquest.CookieContainer = cookie;
                        mywebquest.Accept = myaccept;
                        mywebquest.AllowAutoRedirect = true;
                        mywebquest.Referer = myrefer;
                        mywebquest.KeepAlive = true;
                        mywebquest.Timeout = mytimeout;
                        mywebquest.UserAgent = myagent;
                        mywebquest.Method = "Get";
                        if (myproxysign)
                        {
                            WebProxy proxyObject = new WebProxy(myproxyIp, myproxyPort);
                            mywebquest.Proxy = proxyObject;
                        }
                        HttpWebResponse myResp = (HttpWebResponse)mywebquest.GetResponse();

                        cookie.Add(myResp.Cookies);

                        string strheaders = myResp.Headers["Content-Type"];
                        Encoding mycode = null;
                        Regex charsetReg = new Regex(@"charset=([^;]*)", RegexOptions.IgnoreCase);
                        Match charsetMatch = null;

                        if (strheaders != null)
                        {
                            charsetMatch = charsetReg.Match(strheaders);
                            if (charsetMatch.Success)
                            {
                                try
                                {
                                    mycode = Encoding.GetEncoding(charsetMatch.Groups[1].Value.Trim());
                                    using (TextReader tReader = new StreamReader(myResp.GetResponseStream(), mycode))
                                    {
                                        strbuff = tReader.ReadToEnd();
                                    }
                                }
                                catch (Exception err2)
                                {
                                    strbuff = err2.Message;
                                }//不支持转码
                            }
                        }
                        if (strheaders == null || !charsetMatch.Success)
                        {
                            using (TextReader tReader = new StreamReader(myResp.GetResponseStream(), Encoding.Default))
                            {
                                strbuff = tReader.ReadToEnd();
                                charsetReg = new Regex(@"charset=([^;]*)", RegexOptions.IgnoreCase);
                                charsetMatch = charsetReg.Match(strbuff);
                                if (charsetMatch.Success)
                                {
                                    try
                                    {
                                        mycode = Encoding.GetEncoding(charsetMatch.Groups[1].Value.Trim());
                                        strbuff = mycode.GetString(Encoding.Default.GetBytes(strbuff));
                                    }
                                    catch (Exception err2)
                                    {
                                        strbuff = err2.Message;
                                    }//不支持转码
                                }
                            }
                        }

                        myResp.Close();
                    }
                    catch (Exception error)
                    {
                        errcount--;
                        if (errcount < 0)
                            return error.Message;
                        continue;
                    }
                    break;
                }
                return strbuff;
            }
            #endregion

            #region 加密解密函数
            /// <summary>
            /// 加密函数
            /// </summary>
            /// <param name="_source"></param>
            /// <param name="_key"></param>
            /// <returns></returns>
            public static String EncryptStr(String _source, String _key)
            {
                string encryptstr;
                //返回 key 属性中字符的子字符串（以字节为单位）：
                string _iv = _key.Substring(0, 8);
                byte[] byKey = System.Text.Encoding.ASCII.GetBytes(_iv);
                _iv = _key.Substring(8, 8);
                byte[] byIV = System.Text.Encoding.ASCII.GetBytes(_iv);
                System.Security.Cryptography.DES desobj = new System.Security.Cryptography.DESCryptoServiceProvider();
                desobj.Key = byKey;
                desobj.IV = byIV;
                byte[] sbytes = System.Text.Encoding.Default.GetBytes(_source);
                System.IO.MemoryStream srrs = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream jsw = new System.Security.Cryptography.CryptoStream(srrs, desobj.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                jsw.Write(sbytes, 0, sbytes.Length);
                jsw.FlushFinalBlock();
                System.Text.StringBuilder ret = new System.Text.StringBuilder();
                foreach (byte b in srrs.ToArray())
                {
                    ret.AppendFormat("{0:X2}", b);
                }
                encryptstr = ret.ToString();
                jsw.Close();
                srrs.Close();
                string _temp = encryptstr;
                return _temp.ToString();
            }
            /// <summary>
            /// 解密函数
            /// </summary>
            /// <param name="_source"></param>
            /// <param name="_key"></param>
            /// <returns></returns>
            public static String DecryptStr(String _source, String _key)
            {
                string decryptstr;
                try
                {
                    string _iv = _key.Substring(0, 8);
                    byte[] byKey = System.Text.Encoding.ASCII.GetBytes(_iv);
                    _iv = _key.Substring(8, 8);
                    byte[] byIV = System.Text.Encoding.ASCII.GetBytes(_iv);
                    System.Security.Cryptography.DES desobj = new System.Security.Cryptography.DESCryptoServiceProvider();
                    desobj.Key = byKey;
                    desobj.IV = byIV;
                    byte[] b = new byte[_source.Length / 2];
                    int x, i;
                    for (x = 0; x < _source.Length / 2; x++)
                    {
                        i = (Convert.ToInt32(_source.Substring(x * 2, 2), 16));
                        b[x] = (byte)i;
                    }
                    System.IO.MemoryStream msr = new System.IO.MemoryStream();
                    System.Security.Cryptography.CryptoStream jsw = new System.Security.Cryptography.CryptoStream(msr, desobj.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                    jsw.Write(b, 0, b.Length);
                    jsw.FlushFinalBlock();
                    decryptstr = System.Text.Encoding.Default.GetString(msr.ToArray());
                    msr.Close();
                }
                catch
                {
                    decryptstr = "0";
                }
                return decryptstr;
            }
            #endregion
        }

        
    }


    
}
