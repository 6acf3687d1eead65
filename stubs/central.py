#!/usr/bin/env python3
"""Stand-in for the central server (data center) of the printer-fleet manager: HTTP on
127.0.0.1:80 (file upload, update files, server addresses, a collector's remote actions, the
SOAP methods the admin program calls) and the socket channel on 127.0.0.1:8050 (the protocol of
NetworkProtocol.ClientSide). Serves from its own data in stubs/central/ (www/ is what HTTP GET
serves); keeps the files it takes in $EVDEFEN_STUBS_RUN/central/received."""
import json
import os
import re
import socketserver
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit
from xml.sax.saxutils import escape

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "central")
WWW = os.path.join(DATA, "www")
VERSIONS = os.path.join(WWW, "Downloads", "MFPManager")
RECEIVED = os.path.join(os.environ.get("EVDEFEN_STUBS_RUN", "/tmp/evdefen-stubs"), "central", "received")
SOAP_NS = "{http://schemas.xmlsoap.org/soap/envelope/}"


def store(name, data):
    """Keeps a file whole when its client key (its name up to the first '-') is a known one."""
    name = os.path.basename(name.replace("\\", "/"))
    with open(os.path.join(DATA, "clients.txt")) as f:
        if name.split("-")[0] not in f.read().split():
            return False
    os.makedirs(RECEIVED, exist_ok=True)
    with open(os.path.join(RECEIVED, name), "wb") as f:
        f.write(data)
    return True


def last_version():
    return ET.parse(os.path.join(VERSIONS, "VersionControl.xml")).getroot().findtext("Last").strip()


def is_newer(version, than):
    """Compares the first three numbers, as the collector does."""
    def numbers(v):
        return [int(p) if p.isdigit() else 0 for p in (v.strip().split(".") + ["0"] * 3)[:3]]
    return numbers(version) > numbers(than)


def setup(version, name):
    return os.path.join(VERSIONS, "Setups", "Normal", version, name)


def addresses():
    e = ET.parse(os.path.join(WWW, "Configurations", "Configurations.xml")).getroot()
    return [e.findtext(n).strip() for n in ("SocketServer", "SocketPort", "HTTPServer", "HTTPPort")]


def actions(collector):
    """The remote actions list of a collector (an XML list of RemoteAction), None if unknown."""
    file = os.path.join(WWW, "RemoteActions", os.path.basename(collector) + ".xml")
    if not os.path.isfile(file):
        return None
    with open(file, "rb") as f:
        return f.read()


def login(args):
    """The user's data as JSON when client, user and password match; empty otherwise."""
    with open(os.path.join(DATA, "users.json"), encoding="utf-8") as f:
        for u in json.load(f):
            if (u["clientName"], u["userName"], u["password"]) == (args.get("clientName"), args.get("userName"), args.get("password")):
                return json.dumps(dict(u["user"], UserPassword=u["password"]), ensure_ascii=False)
    return ""


def package(args):
    """Relative address of the collector package of the last version."""
    name = "MFPManager_%s.zip" % last_version()
    return os.path.relpath(setup(last_version(), name), WWW) if os.path.isfile(setup(last_version(), name)) else ""


SOAP = {("collector.asmx", "Version"): lambda args: last_version(),
        ("download.asmx", "Coletor"): package,
        ("authentication.asmx", "Login"): login}


class Http(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, code, body, ctype="text/plain; charset=utf-8"):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(body)
        self.close_connection = True

    def body(self):
        if self.headers.get("Transfer-Encoding", "").lower() != "chunked":
            return self.rfile.read(int(self.headers.get("Content-Length", 0)))
        data = b""
        while True:
            size = int(self.rfile.readline().split(b";")[0], 16)
            if not size:
                self.rfile.readline()
                return data
            data += self.rfile.read(size)
            self.rfile.readline()

    def do_GET(self):
        path = unquote(urlsplit(self.path).path)
        path = re.sub(r"^/updates/MFPManager/(?=[^/]+/)", "/Downloads/MFPManager/Setups/Normal/", path)
        path = re.sub(r"^/updates/", "/Downloads/", path)
        file = os.path.normpath(os.path.join(WWW, path.lstrip("/")))
        if not file.startswith(WWW + os.sep) or not os.path.isfile(file):
            return self.answer(404, b"Not found")
        with open(file, "rb") as f:
            self.answer(200, f.read(), "application/octet-stream")

    def do_POST(self):
        path = urlsplit(self.path).path
        data = self.body()
        if re.fullmatch(r"/upload\d*/Upload\.aspx", path, re.I):
            return self.upload(data)
        method = SOAP.get((os.path.basename(path).lower(), self.headers.get("SOAPAction", "").strip('"').split("/")[-1]))
        if method is None:
            return self.answer(404, b"Not found")
        call = ET.fromstring(data).find(SOAP_NS + "Body")[0]
        name = call.tag.split("}")[-1]
        result = method({c.tag.split("}")[-1]: c.text or "" for c in call})
        self.answer(200, ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                          '<soap:Body><{0}Response xmlns="http://tempuri.org/"><{0}Result>{1}</{0}Result></{0}Response></soap:Body>'
                          '</soap:Envelope>').format(name, escape(result)).encode("utf-8"), "text/xml; charset=utf-8")

    def upload(self, data):
        """multipart/form-data: each file part is kept; "Envio: ClientLess" for an unknown client."""
        boundary = b"\r\n--" + re.search(r'boundary="?([^";]+)', self.headers["Content-Type"]).group(1).encode()
        ok = True
        for part in (b"\r\n" + data).split(boundary)[1:]:
            head, _, content = part.partition(b"\r\n\r\n")
            name = re.search(rb'filename="([^"]*)"', head)
            if name:
                ok = store(name.group(1).decode("utf-8", "replace"), content) and ok
        self.answer(200, b"Envio: OK" if ok else b"Envio: ClientLess")


class Channel(socketserver.StreamRequestHandler):
    def reply(self, line, data=b""):
        self.wfile.write(line.encode("utf-8") + b"\n" + data)

    def handle(self):
        while True:
            line = self.rfile.readline().decode("utf-8").strip()
            command, _, rest = line.partition(" ")
            if command == "FILE":
                name, _, length = rest.rpartition(" ")
                data = self.rfile.read(int(length))
                key = os.path.basename(name).split("-")[0]
                self.reply("OK" if store(name, data) else "ERROR Não encontrado cliente para a chave especificada: '%s'" % key)
            elif command == "VERSION":
                last = last_version()
                if is_newer(last, rest):
                    with open(setup(last, "MFPManager %s.exe" % last), "rb") as f:
                        data = f.read()
                    self.reply("UPDATE %d" % len(data), data)
                else:
                    self.reply("NONE")
            elif command == "ADDRESSES":
                self.reply(" ".join(["ADDRESSES"] + addresses()))
            elif command == "ACTIONS":
                data = actions(rest)
                self.reply("ERROR Coletor não encontrado: " + rest if data is None else "ACTIONS %d" % len(data), data or b"")
            elif command in ("BYE", ""):
                return
            else:
                self.reply("ERROR Pedido desconhecido: " + command)


class SocketServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    os.makedirs(RECEIVED, exist_ok=True)
    http = ThreadingHTTPServer(("127.0.0.1", 80), Http)
    threading.Thread(target=http.serve_forever, daemon=True).start()
    SocketServer(("127.0.0.1", 8050), Channel).serve_forever()
