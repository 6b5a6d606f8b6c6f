#!/usr/bin/env python3
# Stand-in for the project host that the engine's Project download/refresh and Deploy ask. It
# serves a folder holding one subfolder per project; a project's file is project.json in its
# subfolder. GET / answers the JSON list of the projects it holds (the subfolders with a
# project.json), GET /Project?name=N that project's project.json, and GET /Deploy?project=P&file=F
# the file F of project P with a content type from its extension (image/png for .png, ...).
# Anything missing gives 404.
# Start: python3 stubs/projecthost/projecthost.py PORT FOLDER
import json
import mimetypes
import os
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, data, content_type):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def send_file(self, *parts):
        root = os.path.realpath(self.server.folder)
        path = os.path.realpath(os.path.join(root, *parts))
        if not path.startswith(root + os.sep) or not os.path.isfile(path):
            return self.answer(404, b"not found", "text/plain")
        with open(path, "rb") as f:
            data = f.read()
        self.answer(200, data, mimetypes.guess_type(path)[0] or "application/octet-stream")

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        query = {k: v[0] for k, v in urllib.parse.parse_qs(url.query).items()}
        folder = self.server.folder
        if url.path in ("", "/"):
            names = sorted(n for n in os.listdir(folder) if os.path.isfile(os.path.join(folder, n, "project.json")))
            self.answer(200, json.dumps(names).encode(), "application/json")
        elif url.path == "/Project" and query.get("name"):
            self.send_file(query["name"], "project.json")
        elif url.path == "/Deploy" and query.get("project") and query.get("file"):
            self.send_file(query["project"], query["file"])
        else:
            self.answer(404, b"not found", "text/plain")


def main():
    if len(sys.argv) != 3:
        sys.exit("usage: projecthost.py PORT FOLDER")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.folder = sys.argv[2]
    print("project host listening on 127.0.0.1:%s, serving %s" % (sys.argv[1], sys.argv[2]), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
