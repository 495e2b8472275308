# Test data: an FTP server on 127.0.0.1 that refuses passive mode, as one behind a firewall does.
# Usage: python3 ActiveOnlyFtpServer.py PORT FOLDER (user "sync", password "sync").
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

class ActiveOnlyHandler(FTPHandler):
    def ftp_PASV(self, line):
        self.respond("502 Passive mode is blocked.")
    ftp_EPSV = ftp_PASV

authorizer = DummyAuthorizer()
authorizer.add_user("sync", "sync", sys.argv[2], perm="elradfmw")
ActiveOnlyHandler.authorizer = authorizer
FTPServer(("127.0.0.1", int(sys.argv[1])), ActiveOnlyHandler).serve_forever()
