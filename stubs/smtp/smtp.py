#!/usr/bin/env python3
# Stand-in for a mail (SMTP) server: listens on 127.0.0.1 with TLS from the first byte (as the
# engine's EmailService connects), speaks EHLO/HELO, AUTH PLAIN and AUTH LOGIN (checked against the
# user and password given), MAIL, RCPT, DATA, RSET, NOOP and QUIT, and writes each accepted message
# as it came (headers and body) to mail-N.eml (N the first free number) in the given folder.
# At start it makes a key and a self-signed certificate for localhost and 127.0.0.1 with openssl,
# and trusts it on this machine: the PEM goes to /usr/local/share/ca-certificates/ and
# update-ca-certificates adds it to /etc/ssl/certs (needs root; otherwise it says so and goes on).
# Start: python3 stubs/smtp/smtp.py PORT FOLDER USER PASSWORD
import base64
import os
import shutil
import socketserver
import ssl
import subprocess
import sys
import tempfile
import threading

TRUSTED_CERT = "/usr/local/share/ca-certificates/tracerplus-smtp-standin.crt"


def make_tls_context():
    """Makes a fresh key and certificate, trusts the certificate and returns a server context."""
    folder = tempfile.mkdtemp(prefix="smtp-standin-")
    key, cert = os.path.join(folder, "key.pem"), os.path.join(folder, "cert.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "30",
                    "-keyout", key, "-out", cert, "-subj", "/CN=localhost",
                    "-addext", "subjectAltName=DNS:localhost,IP:127.0.0.1",
                    "-addext", "extendedKeyUsage=serverAuth"],
                   check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    try:
        shutil.copyfile(cert, TRUSTED_CERT)
        subprocess.run(["update-ca-certificates"], check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    except (OSError, subprocess.CalledProcessError) as err:
        print("could not trust the certificate (%s): clients must accept it themselves" % err, flush=True)
    context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
    context.load_cert_chain(cert, key)
    shutil.rmtree(folder)
    return context


class Session(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode())
        self.wfile.flush()

    def readline(self):
        line = self.rfile.readline(65536)
        if not line:
            raise ConnectionError("closed")
        return line.decode("utf-8", "replace").rstrip("\r\n")

    def check(self, user, password):
        self.authenticated = (user, password) == (self.server.user, self.server.password)
        self.reply("235 2.7.0 Authentication successful" if self.authenticated
                   else "535 5.7.8 Authentication credentials invalid")

    def auth(self, args):
        parts = args.split()
        mechanism = parts[0].upper() if parts else ""
        if mechanism == "PLAIN":
            if len(parts) > 1:
                answer = parts[1]
            else:
                self.reply("334 ")
                answer = self.readline()
            fields = base64.b64decode(answer).decode("utf-8", "replace").split("\0")
            if len(fields) != 3:
                return self.reply("501 5.5.2 Malformed PLAIN response")
            self.check(fields[1], fields[2])
        elif mechanism == "LOGIN":
            if len(parts) > 1:
                user = base64.b64decode(parts[1]).decode()
            else:
                self.reply("334 " + base64.b64encode(b"Username:").decode())
                user = base64.b64decode(self.readline()).decode()
            self.reply("334 " + base64.b64encode(b"Password:").decode())
            self.check(user, base64.b64decode(self.readline()).decode())
        else:
            self.reply("504 5.5.4 Unrecognized authentication type")

    def data(self):
        self.reply("354 End data with <CR><LF>.<CR><LF>")
        lines = []
        while True:
            line = self.rfile.readline(1 << 20)
            if not line:
                raise ConnectionError("closed")
            if line.rstrip(b"\r\n") == b".":
                break
            lines.append(line[1:] if line.startswith(b"..") else line)
        folder = self.server.folder
        with self.server.lock:  # the first free number; the .part file reserves it
            n = 1
            while os.path.exists(os.path.join(folder, "mail-%d.eml" % n)) or os.path.exists(os.path.join(folder, "mail-%d.eml.part" % n)):
                n += 1
            path = os.path.join(folder, "mail-%d.eml" % n)
            open(path + ".part", "wb").close()
        with open(path + ".part", "wb") as out:
            out.write(b"".join(lines))
        os.replace(path + ".part", path)
        self.reply("250 2.0.0 Ok: queued as mail-%d" % n)

    def handle(self):
        self.authenticated = False
        sender, recipients = None, []
        self.reply("220 localhost ESMTP stand-in")
        try:
            while True:
                line = self.readline()
                verb, _, args = line.partition(" ")
                verb = verb.upper()
                if verb == "EHLO":
                    self.reply("250-localhost")
                    self.reply("250-8BITMIME")
                    self.reply("250 AUTH PLAIN LOGIN")
                elif verb == "HELO":
                    self.reply("250 localhost")
                elif verb == "AUTH":
                    self.auth(args)
                elif verb == "MAIL":
                    if not self.authenticated:
                        self.reply("530 5.7.0 Authentication required")
                    else:
                        sender, recipients = args, []
                        self.reply("250 2.1.0 Ok")
                elif verb == "RCPT":
                    if sender is None:
                        self.reply("503 5.5.1 MAIL first")
                    else:
                        recipients.append(args)
                        self.reply("250 2.1.5 Ok")
                elif verb == "DATA":
                    if not recipients:
                        self.reply("503 5.5.1 RCPT first")
                    else:
                        self.data()
                        sender, recipients = None, []
                elif verb == "RSET":
                    sender, recipients = None, []
                    self.reply("250 2.0.0 Ok")
                elif verb == "NOOP":
                    self.reply("250 2.0.0 Ok")
                elif verb == "QUIT":
                    self.reply("221 2.0.0 Bye")
                    return
                else:
                    self.reply("502 5.5.2 Command not recognized")
        except (ConnectionError, ssl.SSLError, ValueError):
            return


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

    def finish_request(self, request, client_address):
        try:
            request = self.context.wrap_socket(request, server_side=True)
        except (ssl.SSLError, OSError):
            return
        self.RequestHandlerClass(request, client_address, self)


def main():
    if len(sys.argv) != 5:
        sys.exit("usage: smtp.py PORT FOLDER USER PASSWORD")
    port, folder = int(sys.argv[1]), sys.argv[2]
    os.makedirs(folder, exist_ok=True)
    context = make_tls_context()
    server = Server(("127.0.0.1", port), Session)
    server.context = context
    server.folder, server.user, server.password = folder, sys.argv[3], sys.argv[4]
    server.lock = threading.Lock()
    print("smtp listening on 127.0.0.1:%d (TLS), writing to %s" % (port, folder), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
