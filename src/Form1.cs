using System;
using System.Windows.Forms;

namespace 阿里巴巴产品复制店铺搬家完美版
{
    //软件主窗口
    public class Form1 : System.Windows.Forms.Form
    {
        public Form1()
        {
            this.Text = frmReg.cname;
            this.FormClosed += delegate { Application.Exit(); Environment.Exit(0); };
        }
    }
}
