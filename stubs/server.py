#!/usr/bin/env python3
# Stand-in for the media site www.trilulilu.ro, its stream hosts fs<N>.trilulilu.ro and the maker's
# template server (Settings' baseurl, mediagrab.example). The program reaches it as its HTTP proxy
# (http_proxy), so each request names its absolute URL; it answers from the small catalog below.
import hashlib, json, os, secrets, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, parse_qsl, urlsplit

CATALOG = {
    "ana": {"password": "ana-parola", "collections": ["Vara-2012", "favorite"],
            "items": {"a1b2c3d4e5": {"title": "Ana Song", "type": "mp3", "server": "12"}}},
    "dan": {"password": "dan-parola", "collections": [],
            "items": {"f6e5d4c3b2": {"title": "Dan Video", "type": "flv", "server": "7", "format": "mp4-360p"}}},
}
SECRET = secrets.token_hex(8)
NONCES = set()
HERE = os.path.dirname(os.path.abspath(__file__))


def md5(text):
    return hashlib.md5(text.encode()).hexdigest()


def item(user, hash_):
    return CATALOG.get(user, {}).get("items", {}).get(hash_)


def media_bytes(hash_, it):
    return ((hash_ + " " + it["title"] + "\n") * 200).encode()


def media_info(link):
    parts = urlsplit(link).path.strip("/").split("/")
    it = item(*parts) if len(parts) == 2 else None
    if it is None:
        return {}
    exp = str(int(time.time()) + 3600)
    return {"titlu": it["title"], "tip": it["type"], "server": it["server"], "exp": exp,
            "sig": md5(SECRET + parts[0] + parts[1] + exp), "key": "", "thumb": "",
            "format": it.get("format", "")}


def user_page(user):
    links = ['<a class="item_details" href="http://www.trilulilu.ro/colectie/%s/%s">%s</a>' % (user, c, c)
             for c in CATALOG[user]["collections"]]
    links += ['<a class="item_details" href="http://www.trilulilu.ro/%s/%s">%s</a>' % (user, h, it["title"])
              for h, it in CATALOG[user]["items"].items()]
    return ('<html><body><a href="http://www.trilulilu.ro/">Home</a><div class="list">%s</div>'
            '<a href="http://www.trilulilu.ro/login">Login</a><div class="footer">%s</div>'
            '<script type="text/javascript">var user = "%s";</script></body></html>'
            % ("\n".join(links), user, user))


def login(form):
    user, nonce = form.get("username", ""), form.get("PASSWORD", "")
    password = CATALOG.get(user, {}).get("password")
    if password is not None and nonce in NONCES \
            and form.get("PASSW0RD") == md5(md5(password) + " + " + nonce + " + " + user) \
            and form.get("PAS5WORD") == md5(password + md5(user) + " + " + nonce + " + "):
        NONCES.discard(nonce)
        return "Logged in as %s." % user
    return "Wrong user name or password."


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def answer(self, code, body, kind="text/html"):
        body = body if isinstance(body, bytes) else body.encode()
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        form = dict(parse_qsl(body))
        if self.url().path == "/login":
            return self.answer(200, login(form), "text/plain")
        self.answer(404, "not found")

    def url(self):
        url = urlsplit(self.path)
        return url if url.netloc else urlsplit("http://" + self.headers.get("Host", "") + self.path)

    def do_GET(self):
        url = self.url()
        host, path, query = url.hostname or "", url.path.strip("/"), parse_qs(url.query)
        arg = lambda name: query.get(name, [""])[0]
        if host == "mediagrab.example" and path == "template.tpl":
            with open(os.path.join(HERE, "template.tpl"), "rb") as f:
                return self.answer(200, f.read(), "text/plain")
        if host == "mediagrab.example" and path == "info":
            return self.answer(200, json.dumps(media_info(arg("link"))), "application/json")
        if host == "www.trilulilu.ro" and path == "login":
            nonce = secrets.token_hex(8)
            NONCES.add(nonce)
            return self.answer(200, '<form><input id="login_nonce" type="hidden" value="%s" /></form>' % nonce)
        if host == "www.trilulilu.ro" and path in CATALOG:
            return self.answer(200, user_page(path))
        if host == "www.trilulilu.ro" and path.count("/") == 1 and item(*path.split("/")):
            return self.answer(200, '<script>var song = {"userid":"%s","hash":"%s"};</script>' % tuple(path.split("/")))
        if host.startswith("fs") and host.endswith(".trilulilu.ro") and path == "stream.php":
            it = item(arg("username"), arg("hash"))
            ok = it is not None and host == "fs%s.trilulilu.ro" % it["server"]
            if ok and arg("type") == "audio":
                ok = arg("exp").isdigit() and int(arg("exp")) > time.time() \
                    and arg("sig") == md5(SECRET + arg("username") + arg("hash") + arg("exp"))
            elif ok:
                ok = arg("type") == "video" and arg("format") == it.get("format")
            if ok:
                return self.answer(200, media_bytes(arg("hash"), it), "application/octet-stream")
            return self.answer(403, "forbidden")
        self.answer(404, "not found")


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(os.environ.get("STUB_PORT", "8765"))), Handler).serve_forever()
