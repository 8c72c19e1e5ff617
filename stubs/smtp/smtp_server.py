#!/usr/bin/env python3
"""Stand-in for the site's mail server: a small SMTP server on loopback that accepts every
message and keeps each one as a .eml file in a folder, where it can be read.

    smtp_server.py PORT FOLDER
"""
import base64, os, socketserver, sys, time

FOLDER = sys.argv[2]


class Session(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode())

    def handle(self):
        self.reply("220 localhost SMTP stand-in")
        sender, recipients = None, []
        while True:
            line = self.rfile.readline()
            if not line:
                return
            command = line.decode("utf-8", "replace").strip()
            verb = command.split(" ")[0].upper()
            if verb in ("EHLO", "HELO"):
                self.reply("250-localhost")
                self.reply("250 AUTH PLAIN LOGIN")
            elif verb == "AUTH":
                # Any user and password are taken: the stand-in only keeps mail.
                if command.upper().split(" ")[1] == "LOGIN":
                    self.reply("334 " + base64.b64encode(b"Username:").decode())
                    self.rfile.readline()
                    self.reply("334 " + base64.b64encode(b"Password:").decode())
                    self.rfile.readline()
                elif len(command.split(" ")) == 2:
                    self.reply("334 ")
                    self.rfile.readline()
                self.reply("235 Authentication successful")
            elif verb == "MAIL":
                sender, recipients = command[10:].strip(), []
                self.reply("250 OK")
            elif verb == "RCPT":
                recipients.append(command[8:].strip())
                self.reply("250 OK")
            elif verb == "DATA":
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                data = []
                while True:
                    part = self.rfile.readline()
                    if part in (b".\r\n", b".\n", b""):
                        break
                    data.append(part[1:] if part.startswith(b"..") else part)
                name = os.path.join(FOLDER, "%d.eml" % time.time_ns())
                with open(name + ".tmp", "wb") as f:
                    f.write(("X-Sender: %s\r\nX-Recipients: %s\r\n" % (sender, ",".join(recipients))).encode())
                    f.write(b"".join(data))
                os.rename(name + ".tmp", name)
                self.reply("250 OK: kept")
            elif verb == "QUIT":
                self.reply("221 Bye")
                return
            elif verb in ("RSET", "NOOP"):
                self.reply("250 OK")
            else:
                self.reply("502 Command not implemented")


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    os.makedirs(FOLDER, exist_ok=True)
    Server(("127.0.0.1", int(sys.argv[1])), Session).serve_forever()
