#!/usr/bin/env python3
"""Stand-in for the vendor's download server (www.vendor.example), used as an HTTP proxy.

Serves the files of a folder by the path of the requested URL, whatever its host:
GET http://www.vendor.example/downloads/download/X.xml answers FOLDER/downloads/download/X.xml.
Usage: python3 stubs/vendor_server.py PORT [FOLDER]  (FOLDER defaults to stubs/vendor)
Then point the updater at it: http_proxy=http://127.0.0.1:PORT
"""
import functools, http.server, os, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


folder = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "vendor")
http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), functools.partial(Handler, directory=folder)).serve_forever()
