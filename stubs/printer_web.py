#!/usr/bin/env python3
"""Stand-in for the embedded web servers of the printers whose jobs the billing collectors read
(EVDEFEN.MFPM): the job logs of a Toshiba (admin pages on :8080), Brother, HP, Kyocera, Xerox, Samsung,
Ricoh, Konica and an Epson (HTTPS on :443), each on the loopback address of the stand-in printer
of that make (and an HP Officejet Pro X476dw and a Xerox WorkCentre 5335). The jobs are made up,
in printer_web/jobs.json, read from its copy in RUN_FOLDER again whenever that copy changes. Also
the counter pages that some model rules of EVDEFEN/src read (Toshiba, Lexmark; see COUNTER_PAGES) and the
pages that the browser-read model rules of EVDEFEN/src open (their own block below). Replies are
HTTP/1.0 and close the connection, never gzipped; Basic auth and logins where the collectors send
them.
Usage: printer_web.py [RUN_FOLDER]  (the Epson certificate is made there with openssl if missing)
"""
import base64
import json
import os
import shutil
import socket
import ssl
import subprocess
import sys
import threading
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
JOBS_FILE = os.path.join(HERE, "printer_web", "jobs.json")
JOBS = {"mtime": None}


def jobs(make):
    """The make's jobs from JOBS_FILE, read again whenever the file changes (a job added while
    the stand-in runs reaches the collectors at their next read)."""
    mtime = os.path.getmtime(JOBS_FILE)
    if JOBS["mtime"] != mtime:
        with open(JOBS_FILE, encoding="utf-8") as f:
            JOBS.update(json.load(f), mtime=mtime)
    return JOBS.get(make, {})


# make: (address, port, https)
PRINTERS = {
    "hp": ("127.0.0.11", 80, False), "xerox": ("127.0.0.12", 80, False),
    "kyocera": ("127.0.0.13", 80, False), "ricoh": ("127.0.0.15", 80, False),
    "brother": ("127.0.0.17", 80, False), "samsung": ("127.0.0.18", 80, False),
    "toshiba": ("127.0.0.20", 8080, False), "konica": ("127.0.0.22", 80, False),
    "epson": ("127.0.0.24", 443, True),
    "hpx476": ("127.0.0.23", 80, False), "xerox5335": ("127.0.0.31", 80, False),
}

RICOH_SESSION = "123456789012345"   # risessionid, 15 characters
RICOH_WIMSESID = "48151623"
TOSHIBA_SESSION = "5a3c9e1b"
EPSON_COOKIE = "EPSONSESSION=7f01c2"


class Server(ThreadingHTTPServer):
    daemon_threads = True

    def __init__(self, make):
        self.make = make
        self.state = {"toshiba_log": list(jobs(make).get("jobs", [])), "toshiba_csv": None}
        self.lock = threading.Lock()
        address, port, _ = PRINTERS[make]
        super().__init__((address, port), Handler)

    def shutdown_request(self, request):
        # Tell the client the reply is complete, then read what it still sends (a body longer
        # than its Content-Length) so that closing does not reset the connection.
        try:
            if not isinstance(request, ssl.SSLSocket):
                request.shutdown(socket.SHUT_WR)
                request.settimeout(2)
                while request.recv(65536):
                    pass
        except OSError:
            pass
        request.close()


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.0"

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    def route(self, method):
        url = urllib.parse.urlsplit(self.path)
        self.query = urllib.parse.parse_qs(url.query)
        self.body = self.read_body()
        self.data = jobs(self.server.make)
        page = COUNTER_PAGES.get((self.server.make, url.path))
        if page:
            return self.reply(page(COUNTERS[self.server.make]))
        getattr(self, self.server.make, lambda method, path: self.reply("", 404))(method, url.path)

    def read_body(self):
        length = int(self.headers.get("Content-Length") or 0)
        data = b""
        self.connection.settimeout(1)
        try:
            while len(data) < length:
                chunk = self.rfile.read1(length - len(data))
                if not chunk:
                    break
                data += chunk
        except OSError:
            pass
        return data.decode("utf-8", "replace")

    def reply(self, body="", status=200, ctype="text/html; charset=utf-8", headers=()):
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        for name, value in headers:
            self.send_header(name, value)
        self.end_headers()
        self.wfile.write(data)

    def basic_auth(self):
        expected = "Basic " + base64.b64encode(("%s:%s" % (self.data["login"], self.data["password"])).encode()).decode()
        if self.headers.get("Authorization") == expected:
            return True
        self.reply("<html><body>Authorization Required</body></html>", 401,
                   headers=[("WWW-Authenticate", 'Basic realm="printer"')])
        return False

    def form(self):
        return {k: v[0] for k, v in urllib.parse.parse_qs(self.body.strip(), keep_blank_values=True).items()}

    # HP: the XML job log.
    def hp(self, method, path):
        if path != "/DevMgmt/ProductLogsDyn.xml":
            return self.reply("", 404)
        entries = "".join(
            "<pldyn:JobEntry><dd:DriverJobDateTime>%s</dd:DriverJobDateTime><dd:DriverJobName>%s</dd:DriverJobName>"
            "<dd:DriverJobUserID>%s</dd:DriverJobUserID><dd:MonochromeImpressions>%d</dd:MonochromeImpressions>"
            "<dd:ColorImpressions>%d</dd:ColorImpressions></pldyn:JobEntry>"
            % (j["time"], j["name"], j["user"], j["mono"], j["color"]) for j in self.data["jobs"])
        self.reply('<?xml version="1.0" encoding="UTF-8"?>\n<pldyn:ProductLogsDyn xmlns:pldyn="http://www.hp.com/schemas/imaging/con/ledm/productlogsdyn/2009/03/30" '
                   'xmlns:dd="http://www.hp.com/schemas/imaging/con/dictionaries/1.0/"><pldyn:JobLog>%s</pldyn:JobLog></pldyn:ProductLogsDyn>' % entries,
                   ctype="text/xml")

    # Xerox: the job history as a script array, newest first, behind Basic auth.
    def xerox(self, method, path):
        if path != "/jbhist.htm":
            return self.reply("", 404)
        if not self.basic_auth():
            return
        rows = [[j["title"], j["user"], j["status"], j["workflow"], j["pages"], 0, 0, j["end"]] for j in self.data["jobs"]]
        self.reply("<html><head><script>\nvar jHst=%s;\n</script></head><body>Job History</body></html>" % json.dumps(rows))

    # Kyocera: the print job log, ten jobs a page, and one detail page per job.
    def kyocera(self, method, path):
        jobs = self.data["jobs"]
        if path == "/job/JobSts_PrnJobLog_PrnJobs.htm":
            page = int(self.query.get("arg3", ["1"])[0])
            lines = ["var JobKey = Array();", "var JobTime = Array();", 'var totaljobcount = "%d";' % len(jobs)]
            for index, j in enumerate(jobs[(page - 1) * 10:page * 10]):
                lines += ["Index = %d;" % index, 'JobKey[Index] = "%d";' % j["key"], 'JobUsername[Index] = "%s";' % j["user"],
                          "jobStatus = %d;" % j["status"], 'JobName[Index] = "%s";' % j["name"], 'JobTime[Index] = "%s";' % j["time"]]
            lines.append("var searchWord = decodeURIComponent(arrayToken[3]);")
            return self.reply("<html><head><script>\n%s\n</script></head></html>\n" % "\n".join(lines))
        if path == "/job/JobSts_PrnJobLog_PrnJob_WklyDtl.htm":
            key = int(self.query.get("arg3", ["0"])[0])
            for j in jobs:
                if j["key"] == key:
                    return self.reply('<html><head><script>\nJobDetail[6] = "%d";\nJobDetail[7] = "%d";\n</script></head></html>\n' % (j["pages"], j["sets"]))
        # The older KM-2810 pages: job keys ten a page (none past the end), details as rows.
        if path == "/start/LogPrintJob.htm":
            page = int(self.query.get("arg3", ["1"])[0])
            keys = "".join('Index = %d;\nJobKey[Index] = "%d";\n' % (i, j["key"]) for i, j in enumerate(jobs[(page - 1) * 10:page * 10]))
            return self.reply("<html><head><script>\n%s</script></head></html>\n" % keys)
        if path == "/start/LogPrintDetail.htm":
            key = int(self.query.get("arg3", ["0"])[0])
            for j in jobs:
                if j["key"] == key:
                    rows = ['RO2ColRow(Job[1],sJobType["%d"]);' % (2 if j["status"] == 2 else 1), 'RO2ColRow(Job[5],"%s");' % j["name"],
                            'RO2ColRow(Job[23],"%s");' % j["date"], 'RO2ColRow(Job[24],"%s");' % j["user"],
                            'RO2ColRow(Job[57],"%d");' % j["pages"], 'RO2ColRow(Dist[16],"%d/%d");' % (j["sets"], j["sets"])]
                    return self.reply("<html><head><script>\n%s\n</script></head></html>\n" % "\n".join(rows))
        self.reply("", 404)

    # Brother: the print log settings page (Basic auth) and the log itself as CSV, dates day first.
    def brother(self, method, path):
        if path == "/printer/post/perlset.html" and method == "POST":
            return self.reply("<html><body>Print Log</body></html>")
        if path == "/printer/viewper.csv":
            rows = ["%d,%s,%s,%s,%s,%s" % (j["id"], j["title"], j["user"], j["date"], j["done"], j["pages"]) for j in self.data["jobs"]]
            return self.reply("Id,Title,User,Date,Status,Pages\r\n" + "\r\n".join(rows) + "\r\n", ctype="text/csv")
        if path != "/admin/perfmt.html":
            return self.reply("", 404)
        if self.basic_auth():
            self.reply("<html><body>Print Log</body></html>")

    # Samsung: the completed jobs (SWS), the job list page and the PJL job list.
    def samsung(self, method, path):
        if path == "/sws/app/gnb/jobs/GetCompleteJobs.jsp" and method == "POST":
            rows = ['{name:"%s", status:"Completed", user:"%s", date: "%s", paperSize:"A4", pageCount: %d},'
                    % (j["name"], j["user"], j["date"], j["pages"]) for j in self.data["complete"]]
            return self.reply("{jobs: [\n%s\n]}\n" % "\n".join(rows), ctype="text/plain")
        if path == "/sws.application/gnb/jobsListView.sws":
            rows = ['{jobNumber: %d, jobName:"%s", jobStatus:"Completed", jobUser:"%s", jobSubmit: %s, jobPaperSize:"A4", jobPaperCount: %d, jobType:"%s"},'
                    % (j["number"], j["name"], j["user"], j["submit"], j["pages"], j["type"]) for j in self.data["list"]]
            return self.reply("<html><script>\nvar communitydata = [\n%s\n];\n</script></html>\n" % "\n".join(rows))
        if path == "/Maintenance/jms_cmd.cgi" and "FSCOMPJOBLIST" in self.body:
            rows = ['USERNAME="%s" JOBNAME="%s" DUPLEX=OFF DATE=%s TIME=%s PAGE=%d PAPER=A4' % (j["user"], j["name"], j["date"], j["time"], j["pages"])
                    for j in self.data["pjl"]]
            return self.reply("@PJL FSCOMPJOBLIST\r\n" + "\r\n".join(rows) + "\r\n", ctype="text/plain")
        self.reply("", 404)

    # Ricoh: language probe, login, job history and the fax journal (CSV behind a session body).
    def ricoh(self, method, path):
        session = [("Set-Cookie", "risessionid=%s; path=/" % RICOH_SESSION)]
        logged = "wimsesid=" + RICOH_WIMSESID in (self.headers.get("Cookie") or "")
        chrome = "<!-- " + "web image monitor " * 120 + "-->"
        if path == "/web/guest/en/websys/webArch/topPage.cgi":
            return self.reply("<html><head><title>Web Image Monitor</title></head><body>%s</body></html>" % chrome)
        if path == "/web/guest/en/websys/webArch/authForm.cgi":
            return self.reply("<html><body><form action=\"login.cgi\">login</form></body></html>", headers=session)
        if path == "/web/guest/en/websys/webArch/login.cgi" and method == "POST":
            form = self.form()
            decode = lambda value: base64.b64decode(value).decode("utf-8") if value else ""
            if decode(form.get("userid", "")) == self.data["login"] and decode(form.get("password", "")) == self.data["password"]:
                session.append(("Set-Cookie", "wimsesid=%s; path=/" % RICOH_WIMSESID))
            return self.reply("<html><body>login</body></html>", headers=session)
        if not logged:
            return self.reply("<html><body><a href=\"authForm.cgi\">login</a></body></html>")
        if path == "/web/entry/en/websys/jobList/jobListGetHistory.cgi":
            rows = "".join("<tr><td>%d</td><td>%s</td><td>%s</td><td>%s</td><td>%s</td><td>%d</td></tr>\n"
                           % (j["id"], j["function"], j["user"], j["document"], j["time"], j["pages"]) for j in self.data["jobs"])
            return self.reply("<html><body>%s<table><tr><th>No.</th><th>Function</th><th>User</th><th>Document</th>"
                              "<th>Date/Time</th><th>Pages</th></tr>\n%s</table></body></html>" % (chrome, rows), headers=session)
        if path == "/web/entry/en/weblog/comLog.cgi":
            body = base64.b64encode(("sid=%s&trx=%s" % (RICOH_WIMSESID, self.query.get("trx", [""])[0])).encode()).decode()
            return self.reply('<html><body><form><input type="hidden" name="body" value="%s"></form></body></html>' % body, headers=session)
        if path == "/web/entry/en/txrxSetting/gettxrxParamSetting.cgi":
            return self.reply('<html><body><form>\n<input type="radio" name="in_txrx_prttxmemrslt" value="fItem_On" onClick="" checked>\n</form></body></html>')
        if path in ("/LOG/fax/faxtcr_rx.csv", "/LOG/fax/faxtcr_tx.csv") and self.form().get("sid") == RICOH_WIMSESID:
            mode = "Reception" if path.endswith("rx.csv") else "Transmission"
            rows = ["%d,%s,%s,%s,%s,%d,%s" % (j["id"], j["time"], j["mode"], j["remote"], j["user"], j["pages"], j["result"])
                    for j in self.data["faxes"] if j["mode"] == mode]
            return self.reply("No.,Date/Time,Communication,Remote Party,User,Pages,Result\r\n" + "\r\n".join(rows) + "\r\n", ctype="text/csv")
        self.reply("", 404)

    # Toshiba: admin login, export list, export (CREATE) and clear (CLEAR) of the print log, the
    # CSV itself and log-off. Clearing empties the printer's log.
    def toshiba(self, method, path):
        state = self.server.state
        logged = "SESSID=" + TOSHIBA_SESSION in (self.headers.get("Cookie") or "")
        if path == "/ADMIN/Login" and method == "POST":
            form = self.form()
            if form.get("USERNAME") == self.data["login"] and form.get("PASS") == self.data["password"]:
                return self.reply("", 301, headers=[("Location", "/Default?MAIN=ADMIN&SUB=SETUP"),
                                                     ("Set-Cookie", "SESSID=%s; path=/" % TOSHIBA_SESSION)])
            return self.reply("<html><body>TopAccess login</body></html>")
        if path == "/TopAccess/Administrator/Maintenance/Export/List.htm" and logged:
            return self.reply('<html><body><script>\nvar exports = [["create","print","/TopAccess/Administrator/Maintenance/Export/PRINT_LOGCSV.csv"]];\n'
                              '</script><a href="/TopAccess/Administrator/Maintenance/Export/PRINT_LOGCSV.csv">Print</a></body></html>')
        if path == "/ADMIN/MAINT/ExportClear" and method == "POST" and logged:
            command = self.form()
            with self.server.lock:
                if command.get("CREATE") == "Print":
                    state["toshiba_csv"] = list(state["toshiba_log"])
                    return self.reply("<html><body>Export created</body></html>")
                if command.get("CLEAR") == "Print":
                    state["toshiba_log"] = []
                    return self.reply("", 301, headers=[("Location", "/TopAccess/Administrator/Maintenance/Export/List.htm")])
            return self.reply("<html><body>CGI parameter not found</body></html>")
        if path.upper() == "/TOPACCESS/ADMINISTRATOR/MAINTENANCE/EXPORT/PRINT_LOGCSV.CSV" and state["toshiba_csv"] is not None:
            header = "JobID,User Name,Document Name,Time,Type,Department Number,Pages,Size,Status,Sets,Login UserName,Domain Name"
            return self.reply("\r\n".join([header] + state["toshiba_csv"]) + "\r\n", ctype="text/csv")
        if path == "/ADMIN/LogOff":
            return self.reply("<html><body>TopAccess</body></html>")
        self.reply("<html><body>TopAccess Error Page</body></html>", 404)

    # Epson: the job history asks for a login first (a cookie afterwards).
    def epson(self, method, path):
        if path != "/PRESENTATION/ADVANCED/INFO_JOBHISTORY/TOP":
            return self.reply("", 404)
        headers = []
        logged = EPSON_COOKIE in (self.headers.get("Cookie") or "")
        if method == "POST":
            form = self.form()
            logged = form.get("USERNAME") == self.data["login"] and form.get("PASSWORD") == self.data["password"]
            headers = [("Set-Cookie", EPSON_COOKIE + "; path=/")] if logged else []
        if not logged:
            return self.reply('<html><body><form method="post" action="%s"><p>User <input id="INPUTT_USERNAME" name="USERNAME"></p>'
                              '<p>Password <input id="INPUTT_PASSWORD" name="PASSWORD" type="password"></p>'
                              '<p><input type="submit" class="button" value="OK"></p></form></body></html>' % path, headers=headers)
        records = ""
        for number, j in enumerate(self.data["jobs"], 1):
            fields = [("TYPE", j["type"]), ("FROM", j["from"]), ("RESULT", j["result"]), ("COMPLETED", j["completed"]),
                      ("PAGES", j["pages"]), ("FILENAME", j["file"]), ("SENDNO", str(number))]
            records += "<div>%s</div>\n" % "".join('<div><input id="J%d_%s" value="%s" readonly></div>' % (number, k, v) for k, v in fields)
        self.reply("<html><body><h1>Job History</h1>\n%s</body></html>" % records, headers=headers)

    # Konica: the job history table (read by the Windows web browser control).
    def konica(self, method, path):
        if path != "/wcd/job_history.xml":
            return self.reply("", 404)
        rows = "".join('<tr><td id="DJ_T_RE_%d">%s</td><td id="DJ_T_JT_%d">%s</td><td id="DJ_T_UN_%d">%s</td><td id="DJ_T_JN_%d">%s</td>'
                       '<td id="DJ_T_CT_%d">%s</td><td id="DJ_T_JM_%d">%d</td></tr>\n'
                       % (i, j["result"], i, j["type"], i, j["user"], i, j["name"], i, j["time"].replace(" ", "&nbsp;"), i, j["pages"])
                       for i, j in enumerate(self.data["jobs"], 1))
        self.reply('<html><body><table><tbody id="DoneJobListTableBody">\n%s</tbody></table></body></html>' % rows)

    # The HP Officejet Pro X476dw (.23) and the Xerox WorkCentre 5335 (.31), the models the HP and
    # Xerox collectors bill: the same pages, their own jobs.
    hpx476, xerox5335 = hp, xerox


# --- Printers read in a headless browser (the PuppeteerSharp rules of EVDEFEN/src) -------------
# Their pages are files under printer_web/<make>/, served by their path: a Canon iPF780 plotter
# (.30, the counter page) and a Honeywell PM43 (.25, system information and print statistics).
PRINTERS.update({"canon2": ("127.0.0.30", 80, False), "honeywell": ("127.0.0.25", 80, False)})


def page_file(self, method, path):
    folder = os.path.join(HERE, "printer_web", self.server.make)
    name = os.path.normpath(os.path.join(folder, path.lstrip("/")))
    if not name.startswith(folder + os.sep) or not os.path.isfile(name):
        return self.reply("", 404)
    with open(name, encoding="utf-8") as f:
        self.reply(f.read())


Handler.canon2 = Handler.honeywell = page_file
# --- end of the browser-read printers ----------------------------------------------------------


# Counter pages read by the model rules of the SNMP stand-in printers (EVDEFEN/src): the Toshiba TopAccess
# counters (e-STUDIO rules, :8080) and the Lexmark device statistics (X790 series rule, .16:80).
# The counts are made up, in printer_web/counters.json.
with open(os.path.join(HERE, "printer_web", "counters.json"), encoding="utf-8") as f:
    COUNTERS = json.load(f)
PRINTERS["lexmark"] = ("127.0.0.16", 80, False)


def toshiba_counters(data):
    # Two script arrays of cells, rows of [colour mode, copy, fax, printer, list] and [colour mode,
    # copy, fax, network, total]; "-" stands for an empty cell.
    table = lambda rows: "szTableData = new String(%s);" % ",".join('"%s"' % cell for row in rows for cell in row)
    return ("<HTML><HEAD><TITLE>TopAccess</TITLE></HEAD><BODY>\n<H2>Total Counter</H2>\n<SCRIPT>\n%s\n</SCRIPT>\n"
            "<H2>Scan Counter</H2>\n<SCRIPT>\n%s\n</SCRIPT>\n</BODY></HTML>\n" % (table(data["total"]), table(data["scan"])))


def lexmark_statistics(data):
    # Four heading tables, then the statistics: mono pages on row 31 and colour pages on row 32.
    headings = "".join("<table><tbody><tr><td><p>%s</p></td></tr></tbody></table>\n" % h for h in data["headings"])
    rows = [("Statistic %d" % n, 0) for n in range(1, 31)] + [("Total Mono Pages", data["mono"]), ("Total Color Pages", data["color"])]
    cells = "".join("<tr><td><p>%s</p></td><td><p>%s</p></td></tr>\n" % row for row in rows)
    return "<html><body>\n%s<table><tbody>\n%s</tbody></table>\n</body></html>\n" % (headings, cells)


COUNTER_PAGES = {
    ("toshiba", "/TopAccess/Counter/TotalCount/List.htm"): toshiba_counters,
    ("lexmark", "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html"): lexmark_statistics,
}


def certificate(folder):
    cert, key = os.path.join(folder, "printer_web.crt"), os.path.join(folder, "printer_web.key")
    if not os.path.exists(cert):
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650", "-subj", "/CN=127.0.0.24",
                        "-keyout", key, "-out", cert], check=True, capture_output=True)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    return context


def main():
    global JOBS_FILE
    run = sys.argv[1] if len(sys.argv) > 1 else HERE
    if len(sys.argv) > 1:  # jobs from a copy in the run folder, where a job can be added as it runs
        JOBS_FILE = shutil.copy(JOBS_FILE, run)
    servers = []
    for make, (address, port, https) in PRINTERS.items():
        server = Server(make)
        if https:
            server.socket = certificate(run).wrap_socket(server.socket, server_side=True)
        servers.append(server)
    for server in servers[1:]:
        threading.Thread(target=server.serve_forever, daemon=True).start()
    servers[0].serve_forever()


if __name__ == "__main__":
    main()
