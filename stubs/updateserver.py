#!/usr/bin/env python3
# Stand-in for the update server and its mirrors: an HTTP proxy on 127.0.0.1 that answers
# "GET http://host/path" with the file ROOT/host/path, or 404 where there is no such file.
# Usage: updateserver.py ROOT [PORT]   (PORT 0 or none: any free port; the first line printed names it)
import os
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        path = os.path.join(sys.argv[1], url.netloc, urllib.parse.unquote(url.path).lstrip('/'))
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, 'rb') as f:
            body = f.read()
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


class Server(ThreadingHTTPServer):
    request_queue_size = 128


server = Server(('127.0.0.1', int(sys.argv[2]) if len(sys.argv) > 2 else 0), Handler)
print('listening on %d' % server.server_address[1], flush=True)
server.serve_forever()
