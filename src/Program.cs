using System;
using System.Windows.Forms;

namespace 阿里巴巴产品复制店铺搬家完美版
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new frmReg());
        }
    }
}
