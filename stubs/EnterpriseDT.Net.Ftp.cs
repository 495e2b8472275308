// Stand-in for the EnterpriseDT.Net.Ftp client library, which no package registry serves.
// It holds only the members that FileSyncer calls and hands each call on to the FluentFTP package.
using System;
using FluentFTP;
using FluentFTP.Exceptions;

namespace EnterpriseDT.Net.Ftp
{
    public enum FTPConnectMode
    {
        ACTIVE,
        PASV,
    }

    public enum FTPTransferType
    {
        BINARY,
    }

    /// <summary>
    /// Carries no data in this stub, whereas the EnterpriseDT class reports how many bytes have
    /// been transferred.
    /// </summary>
    public class BytesTransferredEventArgs : EventArgs
    {
    }

    public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);

    public class FTPFile
    {
        public string Name;
        public bool Dir;
        public long Size;
    }

    public class FTPClient
    {
        private FtpClient client;
        private bool resumeNext;

        public event BytesTransferredHandler BytesTransferred;

        public string RemoteHost { get; set; }
        public int ControlPort { get; set; }
        public int Timeout { get; set; }
        /// <summary>
        /// Stored but never read in this stub, whereas the EnterpriseDT client uses it to decide
        /// whether a reply code other than the expected one fails the command.
        /// </summary>
        public bool StrictReturnCodes { get; set; }
        public FTPConnectMode ConnectMode { get; set; }
        // FluentFTP transfers in binary, the only type FileSyncer asks for.
        public FTPTransferType TransferType { get; set; }
        public long TransferNotifyInterval { get; set; }

        public bool Connected
        {
            get { return this.client != null && this.client.IsConnected; }
        }

        public bool IsConnected
        {
            get { return this.Connected; }
        }

        // The session opens in Login, once the connect mode has been set.
        public void Connect()
        {
        }

        public void Login(string user, string password)
        {
            this.client = new FtpClient(this.RemoteHost, user, password, this.ControlPort);
            this.client.Config.ConnectTimeout = this.Timeout;
            this.client.Config.ReadTimeout = this.Timeout;
            this.client.Config.DataConnectionType = this.ConnectMode == FTPConnectMode.PASV ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT;
            this.client.Connect();
        }

        public FTPFile[] DirDetails(string path)
        {
            FtpListItem[] items = this.client.GetListing(path);
            FTPFile[] files = new FTPFile[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                files[i] = new FTPFile { Name = items[i].Name, Dir = items[i].Type == FtpObjectType.Directory, Size = items[i].Size };
            }
            return files;
        }

        public long Size(string path)
        {
            return this.client.GetFileSize(path);
        }

        public void Resume()
        {
            this.resumeNext = true;
        }

        public void Get(string localPath, string remotePath)
        {
            FtpLocalExists exists = this.resumeNext ? FtpLocalExists.Resume : FtpLocalExists.Overwrite;
            this.resumeNext = false;
            this.CheckStatus(this.client.DownloadFile(localPath, remotePath, exists, FtpVerify.None, this.Progress()));
        }

        public void Put(string localPath, string remotePath)
        {
            FtpRemoteExists exists = this.resumeNext ? FtpRemoteExists.Resume : FtpRemoteExists.Overwrite;
            this.resumeNext = false;
            this.CheckStatus(this.client.UploadFile(localPath, remotePath, exists, false, FtpVerify.None, this.Progress()));
        }

        public void ChDir(string path)
        {
            this.client.SetWorkingDirectory(path);
        }

        public void MkDir(string name)
        {
            this.client.CreateDirectory(name);
        }

        public void Delete(string path)
        {
            this.client.DeleteFile(path);
        }

        public void Quit()
        {
            if (this.Connected)
            {
                this.client.Disconnect();
            }
        }

        public void QuitImmediately()
        {
            if (this.client != null)
            {
                this.client.Dispose();
                this.client = null;
            }
        }

        private void CheckStatus(FtpStatus status)
        {
            if (status == FtpStatus.Failed)
            {
                throw new FtpException("Transfer failed");
            }
        }

        // Fires BytesTransferred each time another TransferNotifyInterval bytes have gone.
        private Action<FtpProgress> Progress()
        {
            long notified = 0;
            return progress =>
            {
                if (this.BytesTransferred != null && progress.TransferredBytes - notified >= this.TransferNotifyInterval)
                {
                    notified = progress.TransferredBytes;
                    this.BytesTransferred(this, new BytesTransferredEventArgs());
                }
            };
        }
    }
}
