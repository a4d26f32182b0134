# Stand-in for the sign-in service that mdf_md5's logRes posts to; Python 3's standard library only.
# Usage: python3 stubs/login_server.py PORT USER:PASSWORD...   (listens on 127.0.0.1:PORT)
import json
import re
import secrets
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

users = dict(arg.split(":", 1) for arg in sys.argv[2:])


class LoginHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        # logRes writes JSON-like text with unquoted names: {loginId: "u", password: "p", ...}
        fields = {k: json.loads(v) for k, v in re.findall(r'(\w+)\s*:\s*("(?:[^"\\]|\\.)*")', body)}
        user = fields.get("loginId")
        ok = user in users and users[user] == fields.get("password")
        if ok:
            answer = {"success": True, "loginId": user, "macadress": fields.get("macadress")}
        else:
            answer = {"success": False, "msg": "wrong user name or password"}
        data = json.dumps(answer).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        if ok:
            self.send_header("Set-Cookie", "session=" + secrets.token_hex(16) + "; Path=/")
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), LoginHandler).serve_forever()
