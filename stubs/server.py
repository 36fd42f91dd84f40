#!/usr/bin/env python3
# Stand-in for the payments download and telemetry servers. It serves the files under a data folder on
# 127.0.0.1 (the latest version, the selective-update lists, each version's installer, and the answers
# of the two telemetry addresses) and prints every request it receives with its headers.
# Usage: server.py PORT DATA_FOLDER
import functools
import sys
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer


class Handler(SimpleHTTPRequestHandler):
    def do_GET(self):
        print("GET " + self.path + "\n" + str(self.headers), flush=True)
        super().do_GET()

    def log_message(self, format, *args):
        pass


port, folder = int(sys.argv[1]), sys.argv[2]
ThreadingHTTPServer(("127.0.0.1", port), functools.partial(Handler, directory=folder)).serve_forever()
