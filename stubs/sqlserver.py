#!/usr/bin/env python3
"""Stand-in for SQL Server, to run the site and its tests here: speaks the TDS that Mono's
SqlClient uses for this project's commands and hands each query to SQLite in memory.
Usage: python3 stubs/sqlserver.py PORT FILE.sql ..."""
import re, socketserver, sqlite3, struct, sys, threading

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
db = sqlite3.connect(":memory:", check_same_thread=False)
lock = threading.Lock()


def name(s):
    return bytes([len(s)]) + s.encode("utf-16le")


def token(t, body):
    return bytes([t]) + struct.pack("<H", len(body)) + body


def done(status, count=0):
    return b"\xfd" + struct.pack("<HHQ", status, 0xC1, count)


def result(cur):
    rows = cur.fetchall()
    cols = [c[0] for c in cur.description]
    ints = [all(r[j] is None or type(r[j]) is int for r in rows) for j in range(len(cols))]
    out = b"\x81" + struct.pack("<H", len(cols))
    for col, i in zip(cols, ints):
        out += struct.pack("<IH", 0, 1) + (b"\x26\x04" if i else b"\xe7\x40\x1f" + COLLATION) + name(col)
    for r in rows:
        out += b"\xd1"
        for v, i in zip(r, ints):
            if i:
                out += b"\x00" if v is None else b"\x04" + struct.pack("<i", v)
            elif v is None:
                out += b"\xff\xff"
            else:
                text = str(v).encode("utf-16le")
                out += struct.pack("<H", len(text)) + text
    return out + done(0x10, len(rows))


def execute(d):
    i = struct.unpack_from("<I", d)[0] + 6  # ALL_HEADERS, FF FF, proc id 10, option flags
    values = []
    while i < len(d):
        n = d[i]
        key = d[i + 1:i + 1 + 2 * n].decode("utf-16le")
        i += 2 + 2 * n
        if d[i] != 0xE7:
            raise ValueError("only nvarchar parameters are supported")
        size = struct.unpack_from("<H", d, i + 8)[0]
        i += 10
        values.append((key, None if size == 0xFFFF else d[i:i + size].decode("utf-16le")))
        i += 0 if size == 0xFFFF else size
    # T-SQL joins strings with +, SQLite with ||
    sql = re.sub(r"'\s*\+|\+\s*'", lambda m: m.group().replace("+", "||"), values[0][1])
    with lock:
        return result(db.execute(sql, {k.lstrip("@"): v for k, v in values[2:]}))


class Handler(socketserver.BaseRequestHandler):
    def read(self, n):
        data = b""
        while len(data) < n:
            part = self.request.recv(n - len(data))
            if not part:
                raise EOFError
            data += part
        return data

    def send(self, body, size=4000):
        for i in range(0, len(body), size):
            part = body[i:i + size]
            self.request.sendall(struct.pack(">BBHHBB", 4, i + size >= len(body), len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        try:
            while True:
                data = b""
                while True:
                    head = self.read(8)
                    kind = head[0]
                    data += self.read(struct.unpack(">H", head[2:4])[0] - 8)
                    if head[1] & 1:
                        break
                if kind == 0x12:  # PRELOGIN: VERSION, ENCRYPTION not supported
                    self.send(b"\x00\x00\x0b\x00\x06\x01\x00\x11\x00\x01\xff" + bytes(6) + b"\x02")
                elif kind == 0x10:  # LOGIN7
                    self.send(token(0xE3, b"\x07\x05" + COLLATION + b"\x00")
                              + token(0xAD, b"\x01\x74\x00\x00\x04" + name("sqlserver.py") + bytes(4)) + done(0))
                elif kind == 0x03:  # RPC: sp_executesql
                    try:
                        self.send(execute(data))
                    except Exception as e:
                        msg = str(e)
                        body = struct.pack("<IBBH", 50000, 1, 16, len(msg)) + msg.encode("utf-16le") + name("") + name("") + bytes(4)
                        self.send(token(0xAA, body) + done(0x02))
                else:
                    return
        except EOFError:
            pass


for path in sys.argv[2:]:
    with open(path, encoding="utf-8") as f:
        db.executescript(f.read())
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer.daemon_threads = True
socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
