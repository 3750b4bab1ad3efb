#!/usr/bin/env python3
"""Stand-in for the vendor's download server (www.vendor.example), used as an HTTP proxy.

Answers CONNECT with a tunnel in which it speaks TLS as www.vendor.example (stubs/vendor.pem), and serves the
files of a folder by the path of the requested URL: https://www.vendor.example/downloads/download/X.xml answers
FOLDER/downloads/download/X.xml.
Usage: python3 stubs/vendor_server.py PORT [FOLDER]  (FOLDER defaults to stubs/vendor)
Then point the updater at it: http_proxy=http://127.0.0.1:PORT, and trust stubs/vendor.pem (cert-sync --user).
"""
import http.server, os, ssl, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


class Proxy(http.server.BaseHTTPRequestHandler):
    def do_CONNECT(self):
        self.send_response(200)
        self.end_headers()
        Handler(context.wrap_socket(self.connection, server_side=True), self.client_address, self.server, directory=folder)
        self.close_connection = True


stubs = os.path.dirname(os.path.abspath(__file__))
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(os.path.join(stubs, "vendor.pem"))
folder = sys.argv[2] if len(sys.argv) > 2 else os.path.join(stubs, "vendor")
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Proxy).serve_forever()
