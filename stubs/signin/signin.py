#!/usr/bin/env python3
# Stand-in for the cloud account sign-in service that the engine's Login posts to when
# logintotpcomaccount is true. It answers a form post (username, password, accountid, teamid,
# product, version, deviceid, os, osversion, loginwithdevid) on any path: for a user of the users
# file whose password matches (and, where the file gives them, whose account id, team id and -
# with loginwithdevid 1 - device id match) 200 with a JSON object for that user; otherwise 403 with
# a JSON reason. The users file is JSON: [{"username":..,"password":..,"accountid":..,"teamid":..,
# "devices":[..]}, ...]; it is read again for each request.
# Start: python3 stubs/signin/signin.py PORT USERSFILE
import json
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def sign_in(form, users):
    """Returns (status, answer) for the posted form."""
    name = form.get("username", "")
    user = next((u for u in users if u.get("username") == name), None)
    if user is None or user.get("password") != form.get("password", ""):
        return 403, {"result": "false", "reason": "unknown user or wrong password"}
    for key in ("accountid", "teamid"):
        if user.get(key) and form.get(key) and str(user[key]) != form[key]:
            return 403, {"result": "false", "reason": "%s does not match" % key}
    if form.get("loginwithdevid") == "1" and form.get("deviceid", "") not in user.get("devices", []):
        return 403, {"result": "false", "reason": "device not registered"}
    return 200, {"result": "success", "username": name, "accountid": str(user.get("accountid", "")),
                 "teamid": str(user.get("teamid", "")), "deviceid": form.get("deviceid", ""),
                 "product": form.get("product", ""), "version": form.get("version", "")}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        form = {k: v[0] for k, v in urllib.parse.parse_qs(body, keep_blank_values=True).items()}
        with open(self.server.users_file) as f:
            status, answer = sign_in(form, json.load(f))
        data = json.dumps(answer).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    if len(sys.argv) != 3:
        sys.exit("usage: signin.py PORT USERSFILE")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.users_file = sys.argv[2]
    print("sign-in listening on 127.0.0.1:%s, users from %s" % (sys.argv[1], sys.argv[2]), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
