#!/usr/bin/env python3
"""Stand-in for the board that MelvoRix upgrades: a plain model of its serial bootloader and of
its display's message memory, not the real firmware. It opens a pseudo-terminal (optionally
linked under /dev with a name that Mono lists as a serial port), answers the protocol as
src/Programmer.cs speaks it, prints a line per command handled and, with --dump, keeps a file
with what it holds:
  P/E/C ADDRESS VALUE  a program, EEPROM or configuration byte, at its Intel HEX file address
                       (twice the device address, as in the firmware images)
  M ADDRESS VALUE      a display message byte
  L                    the message memory is locked
Only the faults the runs need are options: --no-init, --silent, --bad-readback, --id."""
import argparse, os, pty, re, signal, sys, tty

ACK, READ_PM, WRITE_PM, WRITE_EE, WRITE_CM, RESET, READ_ID, SAVE_CB, INIT = 1, 2, 3, 5, 7, 8, 9, 10, 15
RESET_VECTOR = bytes([0x00, 0x0C, 0x04, 0x00, 0x00, 0x00])   # GOTO 0xC00, as WRITE_PM sends it


def devices():
    src = open(os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'Programmer.cs')).read()
    found = re.findall(r'new sDevice\("(\w+)",\s*(0x[0-9A-Fa-f]+),\s*(\d+),\s*eFamily\.(\w+)\)', src)
    return {name: (int(dev_id, 16), int(proc), family) for name, dev_id, proc, family in found}


class Board:
    def __init__(self, args):
        self.args = args
        self.dev_id, self.proc_id, family = devices()[args.device]
        if args.id is not None:
            self.dev_id = int(args.id, 16)
        self.row_size = 32 if family == 'dsPIC30F' else 512
        self.code = bytes(int(c) for c in args.code)
        self.held = {('P', k): v for k, v in enumerate(RESET_VECTOR[:3] + b'\0' + RESET_VECTOR[3:]) if k % 4 != 3}
        self.written = set()
        self.messages = {}
        self.locked = False
        self.master, self.slave = pty.openpty()
        tty.setraw(self.slave)
        self.port = os.ttyname(self.slave)
        if args.link:
            if os.path.lexists(args.link):
                os.remove(args.link)
            os.symlink(self.port, args.link)
            self.port = args.link
        self.log('scheda %s (ID 0x%03X) sulla porta %s, codice boot %s' % (args.device, self.dev_id, self.port, args.code))
        self.dump()

    def log(self, text):
        print(text, flush=True)

    def read(self, n):
        data = b''
        while len(data) < n:
            data += os.read(self.master, n - len(data))
        return data

    def send(self, data):
        os.write(self.master, bytes(data))

    def address(self):
        a = self.read(3)
        return a[0] | a[1] << 8 | a[2] << 16

    def dump(self):
        if not self.args.dump:
            return
        lines = ['%s %07X %02X' % (k[0], k[1], v) for k, v in sorted(self.held.items())]
        lines += ['M %06X %02X' % (k, v) for k, v in sorted(self.messages.items())]
        lines += ['L'] if self.locked else []
        with open(self.args.dump + '.tmp', 'w') as f:
            f.write('\n'.join(lines) + '\n')
        os.replace(self.args.dump + '.tmp', self.args.dump)

    def handshake(self):
        while True:
            if self.read(1)[0] != INIT or self.args.no_init:
                continue
            self.send([ACK])
            code = b''
            while len(code) < 4:
                b = self.read(1)
                if b[0] == INIT and not code:
                    self.send([ACK])
                    continue
                code += b
            if code == self.code:
                self.log('INIT: codice boot %s accettato' % ''.join(map(str, code)))
                self.send([ACK])
                return
            self.log('INIT: codice boot %s rifiutato' % ''.join(map(str, code)))
            self.send([0])

    def commands(self):
        while True:
            c = self.read(1)[0]
            if c == READ_ID:
                self.log('READ_ID')
                self.send([self.dev_id & 0xFF, self.dev_id >> 8, 0, 0, 0, self.proc_id << 4, 0, 0])
            elif c == READ_PM:
                a = self.address()
                reply = bytearray()
                for i in range(self.row_size):
                    reply += bytes(self.held.get(('P', 2 * (a + 2 * i) + k), 0xFF) for k in (2, 1, 0))
                if self.args.bad_readback and a in self.written:
                    reply[0] ^= 0xFF
                self.log('READ_PM %06X, %d byte' % (a, len(reply)))
                self.send(reply)
            elif c == WRITE_PM:
                a = self.address()
                data = self.read(self.row_size * 3)
                for i in range(self.row_size):
                    for k in range(3):
                        self.held[('P', 2 * (a + 2 * i) + k)] = data[3 * i + k]
                self.written.add(a)
                self.log('WRITE_PM %06X, %d byte' % (a, len(data)))
                self.send([ACK])
            elif c == WRITE_EE:
                a = self.address()
                data = self.read(32)
                for k in range(32):   # 16 words of two bytes, each word two address units
                    self.held[('E', 2 * (a + 2 * (k // 2)) + k % 2)] = data[k]
                self.log('WRITE_EE %06X, %d byte' % (a, len(data)))
                self.send([ACK])
            elif c == WRITE_CM:
                for i in range(8):
                    flag, lo, hi = self.read(3)
                    if flag == 0:
                        self.held[('C', 2 * (0xF80000 + 2 * i))] = lo
                        self.held[('C', 2 * (0xF80000 + 2 * i) + 1)] = hi
                        self.log('WRITE_CM %06X = %02X%02X' % (0xF80000 + 2 * i, hi, lo))
                    self.send([ACK])
            elif c == SAVE_CB:
                self.log('SAVE_CB')
                self.send([ACK])
            elif c == RESET:
                self.log('RESET')
                self.send([ACK])
                return
            else:
                self.log('byte %02X ignorato' % c)
            self.dump()

    def message_frames(self):
        while True:
            if self.read(1) != b':':
                continue
            length = int(self.read(2), 16)
            frame = bytes([length]) + bytes.fromhex(self.read(2 * (length + 5)).decode())
            a = frame[1] << 16 | frame[2] << 8 | frame[3]
            if sum(frame) % 256:
                self.log('messaggio %06X: checksum errato' % a)
                continue
            kind = frame[4]
            if kind == 1:
                for k in range(length):
                    self.messages[a + k] = frame[5 + k]
                self.log('messaggio %06X, %d byte' % (a, length))
            elif kind == 3:
                self.messages.clear()
                self.locked = False
                self.log('messaggi cancellati')
            elif kind == 5:
                self.locked = True
                self.log('messaggi bloccati')
            self.send(b'.\r\n')
            self.dump()

    def run(self):
        self.handshake()
        if self.args.silent:
            self.log('muta dopo l\'inizializzazione')
            while True:
                self.read(1)
        self.commands()
        self.dump()
        self.message_frames()


def main():
    p = argparse.ArgumentParser(description=__doc__.split('\n')[0])
    p.add_argument('--link', help='symlink to create for the pty, e.g. /dev/ttyUSB0')
    p.add_argument('--device', default='dsPIC30F4011', help='a name from Programmer.Device')
    p.add_argument('--code', default='2503', help='the boot code the board accepts (four digits)')
    p.add_argument('--dump', help='file kept up to date with what the board holds')
    p.add_argument('--id', help='report this device ID (hex) instead of the device\'s')
    p.add_argument('--no-init', action='store_true', help='never answer INIT')
    p.add_argument('--silent', action='store_true', help='answer nothing after the handshake')
    p.add_argument('--bad-readback', action='store_true', help='read back written rows altered')
    board = Board(p.parse_args())
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        board.run()
    except KeyboardInterrupt:
        pass
    finally:
        if board.args.link and os.path.islink(board.args.link):
            os.remove(board.args.link)


if __name__ == '__main__':
    main()
