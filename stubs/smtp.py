#!/usr/bin/env python3
"""Stand-in for the mail server smtp.mailhost.example that MailManager (EVDEFEN.Commons.Core) sends its alerts
through: plain SMTP on 127.0.0.1:25 with AUTH PLAIN/LOGIN (any credentials are taken). Keeps
each message it receives in $EVDEFEN_STUBS_RUN/mail/<time>-<n>.eml."""
import itertools
import os
import socketserver
import time

MAIL = os.path.join(os.environ.get("EVDEFEN_STUBS_RUN", "/tmp/evdefen-stubs"), "mail")
COUNT = itertools.count(1)


class Smtp(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write(line.encode("ascii") + b"\r\n")

    def handle(self):
        self.reply("220 smtp.mailhost.example ESMTP")
        sender, recipients = None, []
        while True:
            line = self.rfile.readline().decode("utf-8", "replace").rstrip("\r\n")
            command = line.split(" ")[0].upper()
            if command == "EHLO":
                self.reply("250-smtp.mailhost.example")
                self.reply("250-AUTH PLAIN LOGIN")
                self.reply("250 8BITMIME")
            elif command == "HELO":
                self.reply("250 smtp.mailhost.example")
            elif command == "AUTH":
                words = line.split(" ")
                prompts = {"LOGIN": ["VXNlcm5hbWU6", "UGFzc3dvcmQ6"], "PLAIN": [""]}.get(words[1].upper(), [])
                for prompt in prompts[len(words) - 2:]:
                    self.reply("334 " + prompt)
                    self.rfile.readline()
                self.reply("235 2.7.0 Authentication successful")
            elif command == "MAIL":
                sender, recipients = line[10:].strip(), []
                self.reply("250 OK")
            elif command == "RCPT":
                recipients.append(line[8:].strip())
                self.reply("250 OK")
            elif command == "DATA":
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                lines = []
                for raw in iter(self.rfile.readline, b""):
                    if raw.rstrip(b"\r\n") == b".":
                        break
                    lines.append(raw[1:] if raw.startswith(b"..") else raw)
                os.makedirs(MAIL, exist_ok=True)
                name = os.path.join(MAIL, "%d-%d.eml" % (time.time() * 1000, next(COUNT)))
                with open(name, "wb") as f:
                    f.write(("X-Sender: %s\r\nX-Recipients: %s\r\n" % (sender, ", ".join(recipients))).encode("utf-8") + b"".join(lines))
                self.reply("250 OK queued as " + os.path.basename(name))
            elif command in ("RSET", "NOOP"):
                self.reply("250 OK")
            elif command == "QUIT":
                self.reply("221 Bye")
                return
            elif not line:
                return
            else:
                self.reply("502 Command not implemented")


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    Server(("127.0.0.1", 25), Smtp).serve_forever()
