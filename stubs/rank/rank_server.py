#!/usr/bin/env python3
"""Stand-in for the two rank services that the site asks (both long gone): Google's toolbar
query (/tbr?...&q=info:DOMAIN, answer "Rank_1:1:N") and Alexa's data service
(/data?...&url=DOMAIN, XML whose COUNTRY node carries RANK). A small HTTP server on loopback
that takes the ranks from a data file (each line "domain google-rank alexa-rank", read at every
query); a domain that the file lacks has no rank: an empty toolbar answer, XML with no COUNTRY.

    rank_server.py PORT [FILE]    (FILE: ranks.txt beside this script)
"""
import http.server, os, sys, urllib.parse
from xml.sax.saxutils import quoteattr

FILE = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "ranks.txt")


def ranks(domain):
    with open(FILE, encoding="utf-8") as f:
        for line in f:
            parts = line.split()
            if len(parts) == 3 and parts[0].lower() == domain.strip().lower():
                return parts[1], parts[2]
    return None


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        query = urllib.parse.parse_qs(url.query)
        if url.path == "/tbr":
            domain = query.get("q", [""])[0]
            domain = domain[5:] if domain.startswith("info:") else ""
            found = ranks(domain) if domain else None
            self.answer("text/html", "Rank_1:1:%s\n" % found[0] if found else "")
        elif url.path == "/data":
            domain = query.get("url", [""])[0]
            found = ranks(domain) if domain else None
            name = quoteattr(domain + "/")
            sd = ('<SD><POPULARITY URL=%s TEXT="%s" SOURCE="panel"/><REACH RANK="%s"/>'
                  '<COUNTRY CODE="VN" NAME="Vietnam" RANK="%s"/></SD>' % (name, found[1], found[1], found[1])) if found else ""
            self.answer("text/xml", '<?xml version="1.0" encoding="UTF-8"?>\n'
                        '<ALEXA VER="0.9" URL=%s HOME="0" AID="=" IDN=%s>%s</ALEXA>\n' % (name, name, sd))
        else:
            self.send_error(404)

    def answer(self, kind, text):
        body = text.encode()
        self.send_response(200)
        self.send_header("Content-Type", kind + "; charset=UTF-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    http.server.ThreadingHTTPServer.allow_reuse_address = True
    http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
