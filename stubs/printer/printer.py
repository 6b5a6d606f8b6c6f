#!/usr/bin/env python3
# Stand-in for a network printer (a device): a TCP listener on 127.0.0.1 that writes the bytes of
# each connection, as the engine's Print sends them, to a file of its own in the given folder
# (print-N.txt, N the first free number). A file appears under its name only once its connection
# has closed.
# Start: python3 stubs/printer/printer.py PORT FOLDER
import os
import socketserver
import sys
import threading


class Job(socketserver.StreamRequestHandler):
    def handle(self):
        folder = self.server.folder
        with self.server.lock:  # the first free number; the .part file reserves it
            n = 1
            while os.path.exists(os.path.join(folder, "print-%d.txt" % n)) or os.path.exists(os.path.join(folder, "print-%d.txt.part" % n)):
                n += 1
            path = os.path.join(folder, "print-%d.txt" % n)
            open(path + ".part", "wb").close()
        with open(path + ".part", "wb") as out:
            while True:
                data = self.request.recv(65536)
                if not data:
                    break
                out.write(data)
        os.replace(path + ".part", path)


def main():
    if len(sys.argv) != 3:
        sys.exit("usage: printer.py PORT FOLDER")
    port, folder = int(sys.argv[1]), sys.argv[2]
    os.makedirs(folder, exist_ok=True)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", port), Job)
    server.daemon_threads = True
    server.folder = folder
    server.lock = threading.Lock()
    print("printer listening on 127.0.0.1:%d, writing to %s" % (port, folder), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
