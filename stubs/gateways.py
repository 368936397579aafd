#!/usr/bin/env python3
"""Stand-in for the outside message services that FenveRen calls (TextMeBot, the gateway
portal and its date file, mshastra, Mora, the SMS provider), which cannot be reached here.

One HTTP proxy on 127.0.0.1: a plain-http request comes with its absolute URL; an https one
comes as CONNECT host:443, is answered 200, then spoken in TLS with the certificate given. It
answers for the hosts and paths that the code names, each on its own scheme (404 for any
other), does each service's work from the request and from accounts.json, keeps its state in
memory for the run, writes each message accepted as one line (service, sender, number, text)
to standard output, and closes each connection after its answer.

Usage: gateways.py PORT_FILE CERT_FILE KEY_FILE ACCOUNTS_FILE
It listens on a free port and writes that port to PORT_FILE once it listens."""
import datetime, http.server, json, os, ssl, sys, threading
from urllib.parse import parse_qs, urlsplit

port_file, cert_file, key_file, accounts_file = sys.argv[1:5]
with open(accounts_file, encoding="utf-8") as f:
    ACCOUNTS = json.load(f)
LOCK = threading.Lock()
TLS = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
TLS.load_cert_chain(cert_file, key_file)


def log(service, sender, number, text):
    print("\t".join((service, sender, number, text)), flush=True)


def numbers(text):
    return [n for n in text.split(",") if n]


def charge(service, account, sender, to, text):
    """Takes one from the balance for each number, the message logged to each; False if short."""
    if account["balance"] < len(to):
        return False
    account["balance"] -= len(to)
    for n in to:
        log(service, sender, n, text)
    return True


def textmebot(path, q):
    key = q.get("apikey", "")
    if key not in ACCOUNTS["textmebot"]:
        return {"status": "error", "message": "Invalid API key"}
    account = ACCOUNTS["textmebot"][key]
    if path == "/crud/phone_add.php":
        if not q.get("phone"):
            return {"status": "error", "message": "Phone missing"}
        account["phone"] = q["phone"]
        return {"status": "success", "message": "Phone " + q["phone"] + " added to the API key"}
    if path == "/whatsapp/apikey_check.php":
        if q.get("password") != account["password"]:
            return {"status": "error", "message": "API key and password do not match"}
        return {"status": "success", "message": "API key active", "phone": account.get("phone", "")}
    if not account.get("phone"):
        return {"status": "error", "message": "No phone added to this API key"}
    if not q.get("recipient") or not q.get("text"):
        return {"status": "error", "message": "Recipient or text missing"}
    log("textmebot", account["phone"], q["recipient"], q["text"])
    return {"status": "success", "message": "Sent to " + q["recipient"] + " from " + account["phone"]}


def portal(q):
    if any(not q.get(f) for f in ("username", "password", "mobile", "unicodetype", "message", "sender")):
        return "101,A field is missing"
    account = ACCOUNTS["portal"].get(q["username"])
    if account is None or account["password"] != q["password"]:
        return "104,Wrong username or password"
    if q["unicodetype"] not in ("E", "U"):
        return "106,unicodetype must be E or U"
    if q["sender"] not in account["senders"]:
        return "107,Sender not allowed for this account"
    to = numbers(q["mobile"])
    if not charge("portal", account, q["sender"], to, q["message"]):
        return "105,Balance too short"
    return "4,Sent to %d numbers, balance %d" % (len(to), account["balance"])


def mshastra(q):
    account = ACCOUNTS["mshastra"].get(q.get("user", ""))
    if account is None or account["password"] != q.get("pwd"):
        return "Invalid Username or Password"
    if q.get("senderid") not in account["senders"]:
        return "Invalid Sender ID"
    to = numbers(q.get("mobileno", ""))
    if not to or not q.get("msgtext"):
        return "Mobile number or message missing"
    if not charge("mshastra", account, q["senderid"], to, q["msgtext"]):
        return "No Balance"
    return "Send Successful to %d numbers" % len(to)


def mora_account(q):
    account = ACCOUNTS["mora"].get(q.get("username", ""))
    return account if account is not None and account["api_key"] == q.get("api_key") else None


def mora_send(q):
    account = mora_account(q)
    if account is None:
        return "Invalid username or api_key"
    to = numbers(q.get("numbers", ""))
    if not to or not q.get("message") or not q.get("sender"):
        return "Numbers, sender or message missing"
    if not charge("mora", account, q["sender"], to, q["message"]):
        return "Balance too short"
    return "Sent to %d numbers" % len(to)


def mora_balance(q):
    account = mora_account(q)
    if account is None:
        status = {"code": 401, "message": "Invalid username or api_key", "error": True, "validation_errors": []}
        return {"status": status, "data": None}
    status = {"code": 200, "message": "OK", "error": False, "validation_errors": []}
    return {"status": status, "data": {"balance": account["balance"]}}


def provider(q):
    account = ACCOUNTS["provider"].get(q.get("username", ""))
    if q.get("code") != "3" or account is None or account["password"] != q.get("password"):
        return "Wrong username or password"
    return ",".join(account["senders"])


ROUTES = {
    ("https", "api.textmebot.com", "/crud/phone_add.php"): textmebot,
    ("https", "api.textmebot.com", "/whatsapp/apikey_check.php"): textmebot,
    ("https", "api.textmebot.com", "/send.php"): textmebot,
    ("https", "www.gateway-portal.example", "/api/httpSchoolWhatsapp.aspx"): lambda p, q: portal(q),
    ("http", "www.gateway-portal.example", "/Date/date.txt"): lambda p, q: datetime.date.today().isoformat(),
    ("https", "mshastra.com", "/sendurlcomma.aspx"): lambda p, q: mshastra(q),
    ("https", "www.mora-sa.com", "/api/v1/sendsms"): lambda p, q: mora_send(q),
    ("https", "www.mora-sa.com", "/api/v1/balance"): lambda p, q: mora_balance(q),
    ("https", "www.sms-provider.example", "/api/users.aspx"): lambda p, q: provider(q),
}
TLS_HOSTS = {host for scheme, host, path in ROUTES if scheme == "https"}


class Proxy(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    tunnel_host = None

    def do_CONNECT(self):
        host, _, port = self.path.partition(":")
        if host not in TLS_HOSTS or port != "443":
            return self.answer(404, "Unknown host")
        self.send_response(200, "Connection established")
        self.end_headers()
        self.request = TLS.wrap_socket(self.connection, server_side=True)
        self.setup()
        self.tunnel_host = host
        self.handle_one_request()
        self.close_connection = True

    def do_GET(self):
        url = urlsplit(self.path)
        host = self.tunnel_host or url.hostname or ""
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("utf-8") if length else ""
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        query.update({k: v[0] for k, v in parse_qs(body).items()})
        route = ROUTES.get(("https" if self.tunnel_host else "http", host, url.path))
        if route is None:
            return self.answer(404, "Not found")
        with LOCK:
            result = route(url.path, query)
        self.answer(200, result if isinstance(result, str) else json.dumps(result, ensure_ascii=False))

    do_POST = do_GET

    def answer(self, code, text):
        data = text.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)
        self.wfile.flush()
        self.close_connection = True

    def log_message(self, *args):
        pass


server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), Proxy)
with open(port_file + ".new", "w") as f:
    f.write(str(server.server_address[1]))
os.replace(port_file + ".new", port_file)
server.serve_forever()
