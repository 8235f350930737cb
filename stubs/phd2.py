#!/usr/bin/env python3
"""Stand-in for PHD2's event server (the guider astroGodzilla drives over TCP).

Listens on localhost, port --port (4400 as PHD2), and speaks PHD2's socket protocol: one JSON
object per line, CR LF line ends. Events go to every connected client; JSON-RPC requests
(guide, dither, loop, stop_capture) are answered on the asking socket. A simulated guider behind
it loops exposures, calibrates for a moment, guides with small random star offsets, and settles
after guide and dither the way PHD2 does: the distance must stay under "pixels" for "time"
seconds, or SettleDone reports a failure once "timeout" has passed.
"""
import argparse
import json
import math
import random
import signal
import socket
import socketserver
import threading
import time

MOUNT = "Simulator"


class Guider:
    """The simulated PHD2: its state and the clients that receive its events."""

    def __init__(self):
        self.lock = threading.RLock()
        self.clients = []
        self.state = "Stopped"
        self.frame = 0
        self.guide_t0 = 0.0
        self.calibrated_at = 0.0
        self.offset = [0.0, 0.0]   # lock position error left by a dither, pixels
        self.avg_dist = 0.0
        self.settle = None         # {pixels, time, timeout, start, in_range_since, frames, dropped}

    # --- messages -------------------------------------------------------------------------
    @staticmethod
    def event(name, **attrs):
        ev = {"Event": name, "Timestamp": round(time.time(), 3), "Host": "localhost", "Inst": 1}
        ev.update(attrs)
        return ev

    def send(self, client, obj):
        try:
            client.sendall((json.dumps(obj, separators=(",", ":")) + "\r\n").encode())
        except OSError:
            pass

    def notify(self, name, **attrs):
        ev = self.event(name, **attrs)
        for c in list(self.clients):
            self.send(c, ev)

    def set_state(self, state):
        if state != self.state:
            self.state = state
            self.notify("AppState", State=state)

    def connect(self, client):
        with self.lock:
            self.clients.append(client)
            self.send(client, self.event("Version", PHDVersion="2.6.11", PHDSubver="", MsgVersion=1))
            self.send(client, self.event("AppState", State=self.state))

    def disconnect(self, client):
        with self.lock:
            if client in self.clients:
                self.clients.remove(client)

    # --- requests -------------------------------------------------------------------------
    def request(self, client, line):
        try:
            req = json.loads(line)
        except ValueError:
            self.send(client, {"jsonrpc": "2.0", "error": {"code": -32700, "message": "parse error"}, "id": None})
            return
        method, params, rid = req.get("method"), req.get("params", []), req.get("id")
        with self.lock:
            try:
                handler = getattr(self, "rpc_" + str(method), None)
                if handler is None:
                    raise RpcError("unknown method: " + str(method))
                handler(client, rid, params)
            except RpcError as e:
                self.send(client, {"jsonrpc": "2.0", "error": {"code": 1, "message": str(e)}, "id": rid})

    def answer(self, client, rid):
        self.send(client, {"jsonrpc": "2.0", "result": 0, "id": rid})

    @staticmethod
    def param(params, index, name, default=None):
        if isinstance(params, dict):
            return params.get(name, default)
        return params[index] if len(params) > index else default

    @staticmethod
    def check_settle(settle):
        if not isinstance(settle, dict):
            raise RpcError("settle parameter is required")
        return settle

    def start_settle(self, settle):
        if self.settle is not None:
            self.settle_done("cancelled by a new settle request")
        self.settle = {"pixels": float(settle.get("pixels", 1.5)), "time": float(settle.get("time", 10)),
                       "timeout": float(settle.get("timeout", 60)), "start": time.time(),
                       "in_range_since": None, "frames": 0, "dropped": 0}
        self.notify("SettleBegin")

    def settle_done(self, error=None):
        s = self.settle
        self.settle = None
        attrs = {"Status": 0 if error is None else 1}
        if error is not None:
            attrs["Error"] = error
        self.notify("SettleDone", TotalFrames=s["frames"], DroppedFrames=s["dropped"], **attrs)

    def rpc_guide(self, client, rid, params):
        settle = self.check_settle(self.param(params, 0, "settle"))
        recalibrate = bool(self.param(params, 1, "recalibrate", False))
        self.answer(client, rid)
        self.start_settle(settle)
        if self.state in ("Guiding", "LostLock", "Calibrating") and not recalibrate:
            return
        if self.state in ("Guiding", "LostLock"):
            self.notify("GuidingStopped")
        self.notify("StartCalibration", Mount=MOUNT)
        self.set_state("Calibrating")
        self.calibrated_at = time.time() + 1.5

    def rpc_dither(self, client, rid, params):
        amount = float(self.param(params, 0, "amount", 0))
        ra_only = bool(self.param(params, 1, "raOnly", False))
        settle = self.check_settle(self.param(params, 2, "settle"))
        if self.state not in ("Guiding", "LostLock"):
            raise RpcError("cannot dither if not guiding")
        self.answer(client, rid)
        ddx = random.uniform(-amount, amount)
        ddy = 0.0 if ra_only else random.uniform(-amount, amount)
        self.offset[0] += ddx
        self.offset[1] += ddy
        self.notify("GuidingDithered", dx=round(ddx, 3), dy=round(ddy, 3))
        self.start_settle(settle)

    def rpc_loop(self, client, rid, params):
        self.answer(client, rid)
        if self.state == "Looping":
            return
        self.stop_guiding("guiding stopped by loop")
        self.frame = 0
        self.set_state("Looping")

    def rpc_stop_capture(self, client, rid, params):
        self.answer(client, rid)
        was_looping = self.state == "Looping"
        self.stop_guiding("guiding stopped")
        if was_looping:
            self.notify("LoopingExposuresStopped")
        self.set_state("Stopped")

    def stop_guiding(self, reason):
        if self.settle is not None:
            self.settle_done(reason)
        if self.state in ("Guiding", "LostLock", "Calibrating"):
            self.notify("GuidingStopped")
        self.offset = [0.0, 0.0]

    # --- one camera frame a second -------------------------------------------------------
    def tick(self):
        with self.lock:
            now = time.time()
            if self.state == "Looping":
                self.frame += 1
                self.notify("LoopingExposures", Frame=self.frame)
            elif self.state == "Calibrating" and now >= self.calibrated_at:
                self.notify("CalibrationComplete", Mount=MOUNT)
                self.notify("StartGuiding")
                self.frame = 0
                self.guide_t0 = now
                self.avg_dist = 0.0
                self.set_state("Guiding")
            elif self.state in ("Guiding", "LostLock"):
                self.guide_step(now)
            if self.settle is not None and now - self.settle["start"] >= self.settle["timeout"]:
                self.settle_done("timed out")

    def guide_step(self, now):
        self.frame += 1
        t = round(now - self.guide_t0, 3)
        s = self.settle
        if s is not None:
            s["frames"] += 1
        if random.random() < 0.003:   # a passing cloud: the star is lost for one frame
            self.notify("StarLost", Frame=self.frame, Time=t, StarMass=0, SNR=0.0, HFD=0.0,
                        AvgDist=round(self.avg_dist, 2), ErrorCode=1, Status="Star lost - low mass")
            self.set_state("LostLock")
            if s is not None:
                s["dropped"] += 1
                s["in_range_since"] = None
                self.notify("Settling", Distance=0.0, Time=0.0, SettleTime=s["time"], StarLocked=False)
            return
        self.set_state("Guiding")
        # Seeing: gaussian jitter kept under half a pixel, on top of what is left of a dither.
        dx = self.offset[0] + max(-0.45, min(0.45, random.gauss(0, 0.15)))
        dy = self.offset[1] + max(-0.45, min(0.45, random.gauss(0, 0.15)))
        # The camera is turned 30 degrees against the RA/Dec axes.
        a = math.radians(30)
        ra = dx * math.cos(a) + dy * math.sin(a)
        dec = -dx * math.sin(a) + dy * math.cos(a)
        dist = math.hypot(dx, dy)
        self.avg_dist = 0.7 * self.avg_dist + 0.3 * dist
        step = {"Frame": self.frame, "Time": t, "Mount": MOUNT, "dx": round(dx, 3), "dy": round(dy, 3),
                "RADistanceRaw": round(ra, 3), "DECDistanceRaw": round(dec, 3),
                "RADistanceGuide": round(0.7 * ra, 3), "DECDistanceGuide": round(0.7 * dec, 3)}
        if abs(ra) > 0.1:
            step["RADuration"] = int(abs(0.7 * ra) * 200)
            step["RADirection"] = "West" if ra > 0 else "East"
        if abs(dec) > 0.1:
            step["DECDuration"] = int(abs(0.7 * dec) * 200)
            step["DECDirection"] = "South" if dec > 0 else "North"
        snr = random.gauss(40, 2)
        step.update({"StarMass": int(snr * 900), "SNR": round(snr, 2), "HFD": round(random.gauss(2.4, 0.1), 2),
                     "AvgDist": round(self.avg_dist, 2)})
        self.notify("GuideStep", **step)
        # The guide pulses take back 70% of a dither's offset each frame.
        self.offset = [self.offset[0] * 0.3, self.offset[1] * 0.3]
        if s is not None:
            if dist < s["pixels"]:
                if s["in_range_since"] is None:
                    s["in_range_since"] = now
            else:
                s["in_range_since"] = None
            in_range = 0.0 if s["in_range_since"] is None else now - s["in_range_since"]
            self.notify("Settling", Distance=round(dist, 2), Time=round(in_range, 1), SettleTime=s["time"],
                        StarLocked=True)
            if s["in_range_since"] is not None and in_range >= s["time"]:
                self.settle_done()


class RpcError(Exception):
    pass


guider = Guider()


class Client(socketserver.StreamRequestHandler):
    def handle(self):
        print("client connected: %s:%d" % self.client_address, flush=True)
        guider.connect(self.request)
        try:
            for raw in self.rfile:
                line = raw.decode("utf-8", "replace").strip()
                if line:
                    print("request: " + line, flush=True)
                    guider.request(self.request, line)
        except OSError:
            pass
        finally:
            guider.disconnect(self.request)
            print("client disconnected: %s:%d" % self.client_address, flush=True)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    ap = argparse.ArgumentParser(description="Stand-in for PHD2's event server")
    ap.add_argument("--port", type=int, default=4400)
    args = ap.parse_args()

    stop = threading.Event()
    signal.signal(signal.SIGTERM, lambda *_: stop.set())
    signal.signal(signal.SIGINT, lambda *_: stop.set())

    server = Server(("localhost", args.port), Client)
    threading.Thread(target=server.serve_forever, daemon=True).start()
    print("PHD2 stand-in listening on localhost:%d" % args.port, flush=True)
    while not stop.wait(1.0):
        guider.tick()
    server.shutdown()
    server.server_close()
    with guider.lock:
        for c in list(guider.clients):
            try:
                c.shutdown(socket.SHUT_RDWR)
            except OSError:
                pass
    print("PHD2 stand-in stopped", flush=True)


if __name__ == "__main__":
    main()
