using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GP2
{
    /// <summary>
    /// 下载一个文件到保存目录
    /// </summary>
    public class Download
    {
        private string url;
        private string saveDir;
        private string fileName;
        private long fileContentSize;
        private volatile int progressBarValueSize;
        private volatile bool connectionInputStreamState;

        public Download(int threadCount, string url, string saveDir)
        {
            this.url = url;
            this.saveDir = saveDir;
        }

        public void setFileRename(string name)
        {
            fileName = name;
        }

        public string getSaveFile()
        {
            return saveDir + fileName;
        }

        //打开连接，出错时在此抛出；文件内容在后台线程写入
        public void StartThread()
        {
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse();
            fileContentSize = response.ContentLength;
            Thread thread = new Thread(delegate()
            {
                using (response)
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(getSaveFile()))
                {
                    byte[] buffer = new byte[8192];
                    int count;
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                        progressBarValueSize += count;
                    }
                }
                connectionInputStreamState = true;
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public long getFileContentSize()
        {
            return fileContentSize;
        }

        public int getProgressBarValueSize()
        {
            return progressBarValueSize;
        }

        public bool getConnectionInputStreamState()
        {
            return connectionInputStreamState;
        }
    }
}
